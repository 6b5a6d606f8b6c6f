/*
 * Describes one drop-down option as a stored value, a display text, the field it belongs to and a
 * filter string, plus 32 numbered subtypes sharing that shape.
 */
using System.ComponentModel.DataAnnotations;

namespace TracerPlus_DotNetCore.Models
{
    public class DropDown
    {
        /// <summary>
        /// As in Blob, [Key] marks rec_id as the primary key, and the subtypes inherit it.
        /// </summary>
        [Key]
        public int rec_id { get; set; }
        /// <summary>
        /// DBValue and DisplayValue are independent strings; nothing here links them or requires
        /// either to be unique.
        /// </summary>
        public string DBValue { get; set; }
        public string DisplayValue { get; set; }
        /// <summary>
        /// FieldIndex is an int, while Blob uses a string field_index, so matching the two needs a
        /// conversion.
        /// </summary>
        public int FieldIndex { get; set; }
        public string FilterValue { get; set; }
    }

    /// <summary>
    /// Every numbered subtype is empty, so Session1_DD through Session32_DD differ only in type
    /// name, and a change to DropDown reaches all 32.
    /// </summary>
    public class Session1_DD : DropDown { }
    public class Session2_DD : DropDown { }
    public class Session3_DD : DropDown { }
    public class Session4_DD : DropDown { }
    public class Session5_DD : DropDown { }
    public class Session6_DD : DropDown { }
    public class Session7_DD : DropDown { }
    public class Session8_DD : DropDown { }
    public class Session9_DD : DropDown { }
    public class Session10_DD : DropDown { }
    public class Session11_DD : DropDown { }
    public class Session12_DD : DropDown { }
    public class Session13_DD : DropDown { }
    public class Session14_DD : DropDown { }
    public class Session15_DD : DropDown { }
    public class Session16_DD : DropDown { }
    public class Session17_DD : DropDown { }
    public class Session18_DD : DropDown { }
    public class Session19_DD : DropDown { }
    public class Session20_DD : DropDown { }
    public class Session21_DD : DropDown { }
    public class Session22_DD : DropDown { }
    public class Session23_DD : DropDown { }
    public class Session24_DD : DropDown { }
    public class Session25_DD : DropDown { }
    public class Session26_DD : DropDown { }
    public class Session27_DD : DropDown { }
    public class Session28_DD : DropDown { }
    public class Session29_DD : DropDown { }
    public class Session30_DD : DropDown { }
    public class Session31_DD : DropDown { }
    public class Session32_DD : DropDown { }
}
