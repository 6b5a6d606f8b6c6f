using System.Data;
using System.Xml;
using MIROLIX.Data.Constants;

namespace MIROLIX.Data.Core
{
    /// <summary>
    /// One filter on a data set: a column, a comparison operator and a value.
    /// </summary>
    public class MIROLIX_DataSetFilter
    {
        public DataColumn FilterField { get; set; }
        public int FieldIndex { get; set; } = -1;
        public string FilterValue { get; set; }
        public eMIROLIX_FilterValueType FilterValueType { get; set; } = eMIROLIX_FilterValueType.General;
        public eMIROLIX_DataSetFilterStaticDynamic FilterType { get; set; } = eMIROLIX_DataSetFilterStaticDynamic.Static;
        public eMIROLIX_ComparisonOperator ComparisonOperator { get; set; } = eMIROLIX_ComparisonOperator.Equal;
        public string TableFieldOpenQualifier { get; set; } = "";
        public string TableFieldCloseQualifier { get; set; } = "";

        /// <summary>
        /// The SQL operator of a comparison, taken from its Description attribute.
        /// </summary>
        public static string getOperatorText(eMIROLIX_ComparisonOperator eOperator)
        {
            var pAttribs = typeof(eMIROLIX_ComparisonOperator).GetField(eOperator.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
            return ((System.ComponentModel.DescriptionAttribute)pAttribs[0]).Description;
        }

        /// <summary>
        /// The filter as an expression, e.g. [Field1] = 'abc'; quotes in the value are doubled.
        /// </summary>
        public string getFilterExpression()
        {
            return string.Format("{0}{1}{2} {3} '{4}'", TableFieldOpenQualifier, FilterField.ColumnName,
                TableFieldCloseQualifier, getOperatorText(ComparisonOperator), (FilterValue ?? "").Replace("'", "''"));
        }

        /// <summary>
        /// Writes the filter as the "filterfield" element that the data request and delete
        /// messages read back.
        /// </summary>
        public void toXml(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement("filterfield");
            xmlWriter.WriteAttributeString("f_idx", FieldIndex.ToString());
            xmlWriter.WriteAttributeString("columnname", FilterField != null ? FilterField.ColumnName : "");
            xmlWriter.WriteAttributeString("filtervalue", FilterValue ?? "");
            xmlWriter.WriteAttributeString("compareoperator", ComparisonOperator.ToString());
            xmlWriter.WriteAttributeString("valuetype", FilterValueType.ToString());
            xmlWriter.WriteAttributeString("staticdynamic", FilterType.ToString());
            xmlWriter.WriteEndElement();
        }
    }
}
