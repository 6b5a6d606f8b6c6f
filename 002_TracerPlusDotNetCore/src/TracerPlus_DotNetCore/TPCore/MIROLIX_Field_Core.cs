/*
 * Copies field settings from two parsed JSON shapes onto a field. A full definition also sets the
 * field type and data type through string lookups, while the shorter form sets only the index and
 * name.
 */
using MimeKit;
using MIROLIX.Data;
using MIROLIX.Data.Core;

namespace TracerPlus_DotNetCore.TPCore
{
    public class MIROLIX_Field_Core : MIROLIX_Field
    {
        public void fromJSON(FieldDefinitionProps pJSON)
        {
            FieldIndex = pJSON.index;
            Name = pJSON.name;
            FieldType = FieldConfigHelpers.getFieldTypeEnumByString(pJSON.fieldtype);
            DataType = FieldConfigHelpers.getDataTypeEnumByString(pJSON.datatype);
        }
        public void fromJSON(FieldProps pJSON)
        {
            FieldIndex = pJSON.f_idx;
            Name = pJSON.name;
        }
    }
}
