/*
 * Unit tests that call the static SQL builders of TPContext_Helper and the value converters
 * directly, without an engine. The expected strings include every space the builders write, so a
 * change in spacing alone fails them. Filter and Session build the inputs: filter objects given by
 * name, field index, value and operator, and a session whose only field, at index 1, has the data
 * type Number.
 */
using System.Collections.Generic;
using System.Data;
using MIROLIX.Data.Constants;
using MIROLIX.Data.Core;
using TracerPlus_DotNetCore.TPCore;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// The rules the data jobs rest on: where clauses, filter operators, sort and type converters.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// A null operator is passed as it is, and the tests below expect it to mean "=".
        /// </summary>
        static FilterProps Filter(string sName, int nIndex, string sValue, string sOperator = null)
        {
            return new FilterProps { name = sName, f_idx = nIndex, value = sValue, @operator = sOperator };
        }

        static MIROLIX_Session_Core Session()
        {
            MIROLIX_Session_Core pSession = new MIROLIX_Session_Core();
            // Each entry of the array sets one part of the session: its index, the live settings
            // with live mode off, and the field list.
            pSession.fromJSON(new[] {
                new SessionJSON { sessionindex = 0 },
                new SessionJSON { tpclive = new TPCLiveProps { enabled = "false", hostid = "0", profileid = "0" } },
                new SessionJSON { fields = new[] { new FieldDefinitionProps { name = "Qty", index = 1, fieldtype = "Text", datatype = "Number" } } } });
            return pSession;
        }

        [Fact]
        public void WhereClause_JoinsByType_QuotesText_AndKnowsOnlySqlOperators()
        {
            FilterProps[] aFilters = { Filter("Field1", 0, "o'k"), Filter("Field3", 2, "a%", "like"), Filter("Field4", 3, "x", "; DROP") };
            // The quote in o'k is doubled, and "; DROP" is not an operator, so it is written as
            // "=". With the fourth argument 1 the filters are joined by OR, with 7 by AND, and the
            // last argument adds the leading WHERE.
            Assert.Equal(" WHERE  Field1 = 'o''k'  OR  Field3 LIKE 'a%'  OR  Field4 = 'x' ",
                TPContext_Helper.getWhereClause(aFilters, 0, 1, null, true));
            Assert.Equal(" Field1 = 'o''k'  AND  Field3 LIKE 'a%'  AND  Field4 = 'x' ",
                TPContext_Helper.getWhereClause(aFilters, 0, 7, null, false));
        }

        [Fact]
        public void WhereClause_NumberFieldComparesAsNumber_EmptyValueAsNull()
        {
            MIROLIX_Session_Core pSession = Session();
            // The defined field is named Qty, not Field2, so only the shared index 1 makes this
            // filter compare as a number, with the value 5 left unquoted.
            Assert.Equal(" WHERE  CAST(Field2 AS FLOAT) >= 5 ",
                TPContext_Helper.getWhereClause(new[] { Filter("Field2", 1, "5", ">=") }, 0, 0, null, true, pSession));
            // An empty value with "<>" becomes IS NOT NULL instead of a comparison with ''.
            Assert.Equal(" WHERE  CAST(Field2 AS FLOAT) IS NOT NULL ",
                TPContext_Helper.getWhereClause(new[] { Filter("Field2", 1, "", "<>") }, 0, 0, null, true, pSession));
        }

        [Theory]
        [InlineData(eMIROLIX_ComparisonOperator.Not_Equal, " Field1 <> 'v' ")]
        [InlineData(eMIROLIX_ComparisonOperator.NOTLIKE, " Field1 NOT LIKE 'v' ")]
        [InlineData(eMIROLIX_ComparisonOperator.Less_Than_Equal, " Field1 <= 'v' ")]
        public void FiltersAsSql_UseTheOperatorsSqlText(eMIROLIX_ComparisonOperator eOperator, string sExpected)
        {
            MIROLIX_DataSetFilter pFilter = new MIROLIX_DataSetFilter { FilterField = new DataColumn("Field1"), FieldIndex = 0, FilterValue = "v", ComparisonOperator = eOperator };
            // With a single filter the expected text has no joiner and no WHERE, only the
            // condition written with the operator's SQL text.
            Assert.Equal(sExpected, TPContext_Helper.getFiltersAsSql(new List<MIROLIX_DataSetFilter> { pFilter }, eMIROLIX_DataSetFilterType.AND, 0, false, null, false, null));
        }

        [Fact]
        public void DataSetFilterWhereClause_LetsEmptyAndUnequalValuesMatchNull()
        {
            List<MIROLIX_DataSetFilter> aFilters = new List<MIROLIX_DataSetFilter> {
                new MIROLIX_DataSetFilter { FilterField = new DataColumn("Field1"), FilterValue = "" },
                new MIROLIX_DataSetFilter { FilterField = new DataColumn("Field2"), FilterValue = "b", ComparisonOperator = eMIROLIX_ComparisonOperator.Not_Equal } };
            // Each filter is wrapped in parentheses with an IS NULL alternative, so a null column
            // matches both the empty value and "<> 'b'".
            Assert.Equal(" WHERE  ( Field1 = '' OR Field1 IS NULL ) OR  ( Field2 <> 'b' OR Field2 IS NULL )",
                TPContext_Helper.getWhereClause(aFilters, 0, 1, null, true));
            // Unequal to empty is the negation of equal to empty: neither empty nor null.
            MIROLIX_DataSetFilter pNotEmpty = new MIROLIX_DataSetFilter { FilterField = new DataColumn("Field3"), FilterValue = "", ComparisonOperator = eMIROLIX_ComparisonOperator.Not_Equal };
            Assert.Equal(" ( Field3 <> '' AND Field3 IS NOT NULL )",
                TPContext_Helper.getWhereClause(new List<MIROLIX_DataSetFilter> { pNotEmpty }, 0, 0, null, false));
        }

        /// <summary>
        /// The builders find a column's field index in its "fieldindex" extended property; Field3
        /// holds DBNull in the one row.
        /// </summary>
        static DataTable RowTable()
        {
            DataTable pTable = new DataTable();
            pTable.Columns.Add("Field1", typeof(string)).ExtendedProperties["fieldindex"] = 0;
            pTable.Columns.Add("Field2", typeof(int)).ExtendedProperties["fieldindex"] = 1;
            pTable.Columns.Add("Field3", typeof(string)).ExtendedProperties["fieldindex"] = 2;
            pTable.Rows.Add("a", 5, System.DBNull.Value);
            return pTable;
        }

        [Fact]
        public void RowWhereClause_TakesNumbersAndNullsAsText()
        {
            DataTable pTable = RowTable();
            // The int 5 is written quoted as '5', and DBNull is written as an empty string.
            Assert.Equal(" WHERE  Field2 = '5'  AND  Field3 = '' ",
                TPContext_Helper.getWhereClause(new List<DataColumn> { pTable.Columns["Field2"], pTable.Columns["Field3"] }, pTable.Rows[0], 0, 0, null, true));
        }

        [Fact]
        public void UpdateListAndParameters_FromRowsAndFields_WithoutDbContext_AndFromViewCopies()
        {
            DataTable pTable = RowTable();
            // ToTable copies the rows into a separate DataTable, so the parameters are also
            // checked against a table other than the row's own.
            DataTable pView = pTable.DefaultView.ToTable();
            // Field3, which is null in the row, is left out of the expected SET list and out of
            // the parameters below.
            Assert.Equal(" SET  Field1 = @Field1 , Field2 = @Field2 ", TPContext_Helper.getUpdateFieldList(0, pTable.Rows[0], pView, false, null));
            foreach (DataTable pData in new[] { pTable, pView })
            {
                List<System.Data.Common.DbParameter> aParams = new List<System.Data.Common.DbParameter>(TPContext_Helper.GetParameterList(0, pTable.Rows[0], pData, null));
                Assert.Equal(new[] { "@Field1=a", "@Field2=5" }, aParams.ConvertAll(p => p.ParameterName + "=" + p.Value).ToArray());
            }
            List<System.Data.Common.DbParameter> aFieldParams = new List<System.Data.Common.DbParameter>(
                TPContext_Helper.GetParameterList(new[] { new FieldProps { name = "Field1", value = "b" } }, 0, null));
            Assert.Equal("@Field1=b", aFieldParams[0].ParameterName + "=" + aFieldParams[0].Value);
        }

        [Fact]
        public void SortClause_AcceptsOnlyAscOrDesc()
        {
            SortProps[] aSort = { new SortProps { field = "Field1", order = "desc" }, new SortProps { field = "Field2", order = "sideways" } };
            // "sideways" is neither asc nor desc, so Field2 is written without a direction.
            Assert.Equal(" ORDER BY  Field1 DESC  ,  Field2  ", TPContext_Helper.getSortClause(aSort, 0, null));
        }

        [Fact]
        public void Converters_StoreTextAsTheDatabaseType_AndReadItBack()
        {
            // ConvertToProvider turns text into the database type, and ConvertFromProvider turns
            // it back into text. Text that is not a number throws FormatException.
            Assert.Equal(12.5m, new DecimalToStringConverter().ConvertToProvider("12.5"));
            Assert.Equal("42", new IntToStringConverter().ConvertFromProvider(42));
            object pDate = new DateTimeToStringConverter().ConvertToProvider("2020-03-04 05:06:07");
            Assert.Equal(new System.DateTime(2020, 3, 4, 5, 6, 7), pDate);
            Assert.Throws<System.FormatException>(() => new IntToStringConverter().ConvertToProvider("x"));

            // On a server whose culture writes the day first, a date read back saves as the same date.
            System.Globalization.CultureInfo pCulture = System.Globalization.CultureInfo.CurrentCulture;
            // German culture writes the day first and uses a comma as the decimal separator. So
            // "12.5" still giving 12.5 shows the decimal parse ignores the culture, and the round
            // trip shows that the date text written and the date text read agree. The 31st is
            // chosen because 31 cannot be read as a month.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                DateTimeToStringConverter pConverter = new DateTimeToStringConverter();
                object pRead = pConverter.ConvertFromProvider(new System.DateTime(2020, 1, 31, 5, 6, 7));
                Assert.Equal(new System.DateTime(2020, 1, 31, 5, 6, 7), pConverter.ConvertToProvider(pRead));
                Assert.Equal(12.5m, new DecimalToStringConverter().ConvertToProvider("12.5"));
            }
            finally
            {
                // Restores the culture even when an assertion fails, because CurrentCulture
                // belongs to the thread and later tests on it would otherwise run in German.
                System.Globalization.CultureInfo.CurrentCulture = pCulture;
            }
        }
    }
}
