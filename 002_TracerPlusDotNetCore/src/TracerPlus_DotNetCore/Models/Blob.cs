/*
 * Describes a stored text blob tied to a field index and an integer key, plus 32 numbered subtypes
 * that share exactly that shape.
 */
using System.ComponentModel.DataAnnotations;

namespace TracerPlus_DotNetCore.Models
{
    public class Blob
    {
        /// <summary>
        /// [Key] makes rec_id the primary key, and the subtypes inherit both the property and that
        /// role.
        /// </summary>
        [Key]
        public int rec_id { get; set; }
        public string blob { get; set; }
        public string field_index { get; set; }
        /// <summary>
        /// key_id is a plain int, so an unset value reads as 0 rather than null, unlike the string
        /// fields.
        /// </summary>
        public int key_id { get; set; }
    }

    /// <summary>
    /// Each numbered subtype declares no members, so Session1_Blob through Session32_Blob differ
    /// only in type name; a property added to Blob appears in all 32 at once.
    /// </summary>
    public class Session1_Blob : Blob { }
    public class Session2_Blob : Blob { }
    public class Session3_Blob : Blob { }
    public class Session4_Blob : Blob { }
    public class Session5_Blob : Blob { }
    public class Session6_Blob : Blob { }
    public class Session7_Blob : Blob { }
    public class Session8_Blob : Blob { }
    public class Session9_Blob : Blob { }
    public class Session10_Blob : Blob { }
    public class Session11_Blob : Blob { }
    public class Session12_Blob : Blob { }
    public class Session13_Blob : Blob { }
    public class Session14_Blob : Blob { }
    public class Session15_Blob : Blob { }
    public class Session16_Blob : Blob { }
    public class Session17_Blob : Blob { }
    public class Session18_Blob : Blob { }
    public class Session19_Blob : Blob { }
    public class Session20_Blob : Blob { }
    public class Session21_Blob : Blob { }
    public class Session22_Blob : Blob { }
    public class Session23_Blob : Blob { }
    public class Session24_Blob : Blob { }
    public class Session25_Blob : Blob { }
    public class Session26_Blob : Blob { }
    public class Session27_Blob : Blob { }
    public class Session28_Blob : Blob { }
    public class Session29_Blob : Blob { }
    public class Session30_Blob : Blob { }
    public class Session31_Blob : Blob { }
    public class Session32_Blob : Blob { }
}
