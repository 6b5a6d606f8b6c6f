/*
 * Maps a field's type to the matching extended-properties data type. Each listed field type pairs
 * one-to-one with a same-named data type. Any field type without a case falls back to Text, so
 * callers always get a defined value.
 */
using MIROLIX.Data.Core;

namespace MIROLIX.Data.Constants
{
    public static class MIROLIX_DataType_Helper
    {
        public static eMIROLIX_ColExtendedProps_TPDataTypes getExtendedDTFromFieldType(eMIROLIX_FieldType eFieldType)
        {
            // Text is preset so that a field type with no case below still returns a value; for
            // example, a field type that no case names returns Text.
            eMIROLIX_ColExtendedProps_TPDataTypes eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.Text;

            // Each case only assigns and breaks, so at most one case runs, and nothing is thrown
            // for unknown input.
            switch (eFieldType)
            {
                case eMIROLIX_FieldType.Text:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                    break;
                case eMIROLIX_FieldType.DropDown:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.DropDown;
                    break;
                case eMIROLIX_FieldType.CheckBox:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.Checkbox;
                    break;
                case eMIROLIX_FieldType.Calculated:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.Calculated;
                    break;
                case eMIROLIX_FieldType.Image:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.Image;
                    break;
                case eMIROLIX_FieldType.RadioButton:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.RadioButton;
                    break;
                case eMIROLIX_FieldType.Signature:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.Signature;
                    break;
                case eMIROLIX_FieldType.Variable:
                    eExDt = eMIROLIX_ColExtendedProps_TPDataTypes.Variable;
                    break;
            }
            // Reached for every input, whether a case matched or the Text default still holds.
            return eExDt;
        }
    }
}
