namespace MIROLIX.Data.Core
{
    /// <summary>
    /// One field of a session: its zero-based index, its name and its field and data types.
    /// </summary>
    public class MIROLIX_Field
    {
        public int FieldIndex { get; set; } = -1;
        public string Name { get; set; }
        public eMIROLIX_FieldType FieldType { get; set; } = eMIROLIX_FieldType.Text;
        public MIROLIX.Data.Constants.eMIROLIX_DataType DataType { get; set; } = MIROLIX.Data.Constants.eMIROLIX_DataType.General;
    }
}
