/*
 * Exports the rows of one session table to a file in the project's exported-data folder and can
 * then delete that table's rows. Export reads its options from three posted elements: export
 * settings, field list and filter. It asks _getRowsForExport for the filtered rows as
 * string-valued dynamic objects and trims them to five when not registered. The rows then go to
 * one of three writers chosen by format: HTML, XML, or delimited text through CsvHelper. The row
 * reader and the writers log their own exceptions and report failure with null or false, which
 * Export turns into an empty-string response; success returns a small JSON object naming the file.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.Properties;
using TracerPlus_DotNetCore.TPCore;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class ExportDataController : Controller
    {
        /// <summary>
        /// Format names are matched case-insensitively against the posted fileformat value. Any
        /// other value, or no format, writes delimited text with the posted delimiter and a .txt
        /// extension.
        /// </summary>
        public static string TP_EXPORT_FILEFORMAT_TAB = "Tab";
        public static string TP_EXPORT_FILEFORMAT_COMMA = "Comma";
        public static string TP_EXPORT_FILEFORMAT_COMMANOQUOTES = "CommaNoQuotes";
        public static string TP_EXPORT_FILEFORMAT_FIXEDWIDTH = "FixedWidth";
        public static string TP_EXPORT_FILEFORMAT_XML = "Xml";
        public static string TP_EXPORT_FILEFORMAT_HTML = "Html";
        public static string TP_EXPORT_FILEEXT_TXT = "txt";
        public static string TP_EXPORT_FILEEXT_HTML = "html";
        public static string TP_EXPORT_FILEEXT_XML = "xml";
        /// <summary>
        /// Delimiters paired with the formats above; Xml, Html and FixedWidth use a single space.
        /// </summary>
        public static string TP_EXPORT_DELIMITER_TAB = "\t";
        public static string TP_EXPORT_DELIMITER_COMMA = ",";
        public static string TP_EXPORT_DELIMITER_SPACE = " ";

        private readonly TP_Configuration m_pTPConfig;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        /// <summary>
        /// Root folder from the "projectpath" configuration key; exports are written under its
        /// exported-data subfolder.
        /// </summary>
        private string m_sProjectPath = "";
        public ExportDataController(IConfiguration configuration, TPUserDataDbContext pDbContext, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            m_sProjectPath = configuration.GetValue<string>("projectpath");
            m_pDbContext = pDbContext;
            m_pEventLogger = pLogger;
            m_pTPConfig = pTPConfig;
        }

        public IActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Expects at least three elements: value[0].exportdata holds the options, value[1].fields
        /// the columns, and value[2].where and value[2].type the filter. A shorter array throws
        /// inside the try and yields an empty response.
        /// </summary>
        [HttpPost]
        public ActionResult<string> Export([FromBody] ExportDataJSON[] value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ExportDataController::Export: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                string sFilename = value[0].exportdata.filename;
                bool bAppendToExisting = value[0].exportdata.appendtoexisting;
                bool bDeleteAfterExport = value[0].exportdata.deleteafterexport;
                bool bRegistered = value[0].exportdata.registered;
                bool bRespectFilterForDelete = value[0].exportdata.respectfilterfordelete;
                // Only the FixedWidth format sets this; it makes _getRowsForExport pad each value.
                bool bFixedWidth = false;
                int nSessionIndex = value[0].exportdata.sessionindex;
                string sFmt = value[0].exportdata.fileformat;
                string sDelimiter = value[0].exportdata.delimiter;
                // The extension matters only when no filename is posted; a posted filename is used
                // as given.
                string sExt = TP_EXPORT_FILEEXT_TXT;
                if (!string.IsNullOrEmpty(sFmt))
                {
                    if (sFmt.Equals(TP_EXPORT_FILEFORMAT_TAB, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_TAB;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_COMMA, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_COMMA;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_COMMANOQUOTES, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_COMMA;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_FIXEDWIDTH, StringComparison.InvariantCultureIgnoreCase))
                    {
                        bFixedWidth = true;
                        sDelimiter = TP_EXPORT_DELIMITER_SPACE;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_XML, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_SPACE;
                        sExt = TP_EXPORT_FILEEXT_XML;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_HTML, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_SPACE;
                        sExt = TP_EXPORT_FILEEXT_HTML;
                    }
                }

                var pSessionHandle = m_pTPConfig.getSessionByIndex(nSessionIndex);

                if (string.IsNullOrEmpty(sFilename))
                {
                    // The default name comes from a resource pattern with the 1-based session
                    // number and the chosen extension; for example, session index 2 with Xml
                    // formats 3 and "xml".
                    sFilename = string.Format(TracerPlus_DotNetCore.Properties.Resources.FILENAME_FMT_SESSIONEXPORT, (nSessionIndex + 1), sExt);
                }
                string sPath = Path.Combine(m_sProjectPath, TracerPlus_DotNetCore.Properties.Resources.SUBDIR_DATA_EXPORTED);

                // Null comes back on a negative session index, missing field or filter arrays, or
                // any query error, and then nothing is written.
                List<object> aListOfRowsFromSql = _getRowsForExport(nSessionIndex, value[1].fields, value[2].where, value[2].type, bFixedWidth);
                List<object> aListOfRowsToWrite = aListOfRowsFromSql;

                if (!bRegistered && aListOfRowsFromSql != null)
                {
                    // Unregistered use keeps at most the first five rows: 12 rows become 5, and 3
                    // rows stay 3.
                    aListOfRowsToWrite = aListOfRowsFromSql.GetRange(0, Math.Min(5, aListOfRowsFromSql.Count));
                }

                // The file is written only when there is at least one row and the combined path
                // passes ProjectFileController.isInFolder against the export folder. Otherwise the
                // response is the empty string and no rows are deleted.
                if (aListOfRowsToWrite != null && aListOfRowsToWrite.Count > 0 && ProjectFileController.isInFolder(sPath, Path.Combine(sPath, sFilename)))
                {
                    // Creates the export folder if it does not yet exist.
                    _createDirectoryForExport(sPath);
                    sPath = Path.Combine(sPath, sFilename);
                    bool bWriteSuccess = false;
                    // Dispatch compares against sFmt itself, so a null or unknown format falls to
                    // the delimited writer.
                    if (TP_EXPORT_FILEFORMAT_HTML.Equals(sFmt, StringComparison.InvariantCultureIgnoreCase))
                    {
                        bWriteSuccess = _writeToHtml(aListOfRowsToWrite, value[1].fields, sPath);
                    }
                    else if (TP_EXPORT_FILEFORMAT_XML.Equals(sFmt, StringComparison.InvariantCultureIgnoreCase))
                    {
                        bWriteSuccess = _writeToXml(aListOfRowsToWrite, value[1].fields, sPath);
                    }
                    else
                    {
                        bWriteSuccess = _writeToDelimitedFile(value[0].exportdata, aListOfRowsToWrite, value[1].fields, sPath);
                    }
                    // A failed write returns before the delete step, so rows are removed only
                    // after their file was written.
                    if (!bWriteSuccess) { return sResult; }
                    if (bDeleteAfterExport)
                    {
                        // Deletion targets the session table itself (both flags false), the same
                        // table _getRowsForExport reads from.
                        var sTableNameToDeleteFrom = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                        var sWhere = "";
                        // Without respectfilterfordelete, sWhere stays empty and the DELETE
                        // removes every row of the table.
                        if (bRespectFilterForDelete)
                        {
                            // All three provider branches build the clause with the same call and
                            // the same arguments.
                            if (Microsoft.EntityFrameworkCore.SqliteDatabaseFacadeExtensions.IsSqlite(m_pDbContext.Database))
                            {
                                sWhere = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getWhereClause(value[2].where, nSessionIndex, value[2].type,m_pDbContext, true, (MIROLIX_Session_Core)pSessionHandle);
                            }else if (Microsoft.EntityFrameworkCore.SqlServerDatabaseFacadeExtensions.IsSqlServer(m_pDbContext.Database))
                            {
                                sWhere = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getWhereClause(value[2].where, nSessionIndex, value[2].type, m_pDbContext, true, (MIROLIX_Session_Core)pSessionHandle);
                            }
                            else
                            {
                                sWhere = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getWhereClause(value[2].where, nSessionIndex, value[2].type, m_pDbContext, true, (MIROLIX_Session_Core)pSessionHandle);
                            }
                        }
                        var sSql = string.Format("DELETE FROM {0} {1}", sTableNameToDeleteFrom, sWhere);
                        // The DELETE runs immediately through ExecuteSqlRaw, after the file has
                        // been closed and with no transaction opened here.
                        m_pDbContext.Database.ExecuteSqlRaw(sSql);
                    }

                    // Success answer such as {"filename":"out.csv"} for a posted name of out.csv.
                    sResult = "{\"filename\":\"" + sFilename + "\"}";
                }

            }
            catch (Exception eX)
            {
                // Exceptions here are logged and answered with the empty string and a success
                // status, unlike ExecuteSqlController, which returns 500.
                m_pEventLogger.logException(eX);
            }
            return sResult;
        }

        /// <summary>
        /// Reads all columns of the filtered session table and projects each entity into an
        /// ExpandoObject keyed by field name, holding only the requested fields as strings.
        /// </summary>
        private List<object> _getRowsForExport(int nSessionIndex, FieldProps[] aFields, FilterProps[] aFilters, int nFltType, bool bFixedWidth)
        {
            var aListOfRows = new List<object>();
            try
            {
                // These inputs return null rather than an empty list; Export treats both the same
                // and writes nothing.
                if (nSessionIndex < 0 || aFields == null || aFilters == null)
                {
                    return null;
                }

                string sQuery = "";
                var pSessionHandle = m_pTPConfig.getSessionByIndex(nSessionIndex);
                // Each provider branch builds the same SELECT * query from the mapped table name
                // and the helper's where clause.
                if (Microsoft.EntityFrameworkCore.SqliteDatabaseFacadeExtensions.IsSqlite(m_pDbContext.Database))
                {
                    var sTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                    var sField = "*";
                    var sWhere = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getWhereClause(aFilters, nSessionIndex, nFltType, m_pDbContext, true, (MIROLIX_Session_Core)pSessionHandle);
                    sQuery = "SELECT " + sField + " FROM " + sTableName + sWhere;

                }
                else if (Microsoft.EntityFrameworkCore.SqlServerDatabaseFacadeExtensions.IsSqlServer(m_pDbContext.Database))
                {
                    var sTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                    var sField = "*";
                    var sWhere = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getWhereClause(aFilters, nSessionIndex, nFltType, m_pDbContext, true, (MIROLIX_Session_Core)pSessionHandle);
                    sQuery = "SELECT " + sField + " FROM " + sTableName + sWhere;
                }
                else
                {
                    var sTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                    var sField = "*";
                    var sWhere = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getWhereClause(aFilters, nSessionIndex, nFltType, m_pDbContext, true, (MIROLIX_Session_Core)pSessionHandle);
                    sQuery = "SELECT " + sField + " FROM " + sTableName + sWhere;
                }

                // Rows are materialized as the entity type mapped to this session index, so the
                // reflection below sees that type's properties.
                var itemsSession = m_pDbContext.fromSqlRaw<Models.Session>(m_pDbContext.getSessionTypeByIndex(nSessionIndex),
                    sQuery);

                foreach (var item in itemsSession)
                {
                    dynamic eSession = new ExpandoObject();
                    foreach (var field in aFields)
                    {
                        // rec_id is left out of every exported row, whatever fields are posted.
                        if (!field.name.Equals("rec_id"))
                        {
                            // Field names are matched to entity property names case-sensitively. A
                            // field with no matching property is left out of the row entirely
                            // rather than written blank.
                            PropertyInfo pi = item.GetType().GetProperty(field.name);
                            if (pi != null)
                            {
                                string sVal = "";
                                if (pi.GetValue(item) != null)
                                {
                                    // Only Int32 and string values are carried; any other type,
                                    // such as dates, decimals or booleans, and null become the
                                    // empty string.
                                    if (pi.GetValue(item).GetType().Equals(typeof(System.Int32)))
                                    {
                                        sVal = pi.GetValue(item).ToString();
                                    }
                                    else if (pi.GetValue(item).GetType().Equals(typeof(string)))
                                    {
                                        sVal = (string)pi.GetValue(item);
                                    }
                                }
                                if (bFixedWidth)
                                {
                                    // Pads to one less than the declared width: width 10 turns
                                    // "abc" into "abc" plus six spaces, 9 characters. Longer
                                    // values are not cut. A width of 0 asks PadRight for -1, which
                                    // throws and makes the whole method return null.
                                    int nPadWidth = field.width - 1;
                                    sVal = sVal.PadRight(nPadWidth);
                                }
                                ((IDictionary<String, Object>)eSession).Add(field.name, sVal);
                            }
                        }
                    }
                    // Listing the same field twice makes the dictionary Add above throw, and the
                    // method then returns null.
                    aListOfRows.Add(eSession);
                } 
            }
            catch(Exception eX)
            {
                // Any failure discards the rows already built, so the caller never receives a
                // partial list.
                aListOfRows = null;
                m_pEventLogger.logException(eX);
            }
            return aListOfRows;
        }

        /// <summary>
        /// Creates the export folder when it does not exist. Returns false and logs on failure, and
        /// true otherwise, including when the folder already existed.
        /// </summary>
        private Boolean _createDirectoryForExport(string sExportPath)
        {
            bool bResult = false;
            try
            {
                if (!Directory.Exists(sExportPath))
                {
                    Directory.CreateDirectory(sExportPath);
                }
                bResult = true;
            }
            catch (Exception e)
            {
                bResult = false;
                m_pEventLogger.logException(e);
            }
            return bResult;
        }
        /// <summary>
        /// Writes a fresh HTML file (overwrite, never append) with a summary table and one data
        /// table whose columns follow the aFields order without rec_id.
        /// </summary>
        private Boolean _writeToHtml(List<Object> aRowsToWrite, FieldProps[] aFields, string sDirectoryWithFilename)
        {
            bool bResult = false;
            if(aRowsToWrite == null)
            {
                return bResult;
            }
            try
            {
                
                using (System.IO.TextWriter writer = new System.IO.StreamWriter(sDirectoryWithFilename, false))
                {
                    writer.WriteLine("<html>");
                    // The full file path, HTML-encoded, goes into the page title.
                    writer.WriteLine("<head><title>Fabrikam Mobile Datafile: " + System.Net.WebUtility.HtmlEncode(sDirectoryWithFilename) + "</title></head>");
                    writer.WriteLine("<body bgcolor=\"#FFFFFF\">");

                    writer.WriteLine("<table bgcolor=\"#000000\" width=\"100%\"  border=\"0\" cellspacing=\"1\" cellpadding=\"1\">");
                    writer.WriteLine("<tr bgcolor=\"#b0b0b0\">");
                    writer.WriteLine("<td  align=\"right\" width=\"10%\">Transfer Date&nbsp;</td>");
                    // The transfer date is the server's local time in current-culture format.
                    writer.WriteLine("<td bgcolor=\"#FFFFFF\">" + DateTime.Now + "</td></tr>");
                    writer.WriteLine("<tr bgcolor=\"b0b0b0\">");
                    writer.WriteLine("<td  align=\"right\" width=\"10%\">Total Records&nbsp;</td>");
                    // Total Records counts the rows passed in, that is, after the five-row cap for
                    // unregistered use.
                    writer.WriteLine("<td bgcolor=\"#FFFFFF\">" + aRowsToWrite.Count + "</td></tr></table>");

                    writer.WriteLine("<table width=\"100%\" bgcolor=\"#000000\" cellspacing=\"1\" cellpadding=\"1\">");
                    writer.WriteLine("<tr>");

                    for (int i = 0; i < aFields.Length; i++)
                    {
                        if (!aFields[i].name.Equals("rec_id"))
                        {
                            // Header cells use displayname, while row values are looked up by
                            // name.
                            writer.WriteLine("<td align=\"center\" bgcolor=\"#b0b0b0\">" + System.Net.WebUtility.HtmlEncode(aFields[i].displayname) + "</td>");
                        }
                    }
                    writer.WriteLine("</tr>");

                    foreach (var row in aRowsToWrite)
                    {
                        // Rows are the ExpandoObjects built by _getRowsForExport, which implement
                        // IDictionary<string, object>.
                        IDictionary<string, object> pFieldValues = (IDictionary<string, object>)row;
                        if (pFieldValues != null)
                        {
                            writer.WriteLine("<tr>");
                            for (int i = 0; i < aFields.Length; i++)
                            {
                                if (!aFields[i].name.Equals("rec_id"))
                                {
                                    string sVal = "";
                                    // A field missing from the row, such as one with no matching
                                    // entity property, still gets an empty cell, so the columns
                                    // stay aligned with the header.
                                    if (pFieldValues.TryGetValue(aFields[i].name, out object oVal) && !string.IsNullOrEmpty((string)oVal))
                                    {
                                        sVal = (string)oVal;
                                    }
                                    writer.WriteLine("<td bgcolor=\"#FFFFFF\">" + System.Net.WebUtility.HtmlEncode(sVal) + "</td>");
                                }
                            }
                            writer.WriteLine("</tr>");
                        }
                    }
                    writer.WriteLine("</table>");
                    writer.WriteLine("</body>");
                    writer.WriteLine("</html>");
                    bResult = true;
                }
            }
            catch( Exception eX)
            {
                bResult = false;
                m_pEventLogger.logException(eX);
            }
            return bResult;
        }
        /// <summary>
        /// Writes rows as delimited text with CsvHelper, following the append, header and quoting
        /// options. FixedWidth also comes here and gets space separators around its already-padded
        /// values.
        /// </summary>
        private Boolean _writeToDelimitedFile(ExportDataProps pProps, List<Object> aRowsToWrite, FieldProps[] aFields, string sDirectoryWithFilename)
        {
            bool bResult = false;
            try
            {
                bool bIncludeFieldNames = pProps.fieldnamesinheader;
                Boolean bAppendToExisting = pProps.appendtoexisting;
                Boolean bDeleteAfterExport = pProps.deleteafterexport;
                bool bWrapInQuotes = pProps.wrapinquotes;
                int nSessionIndex = pProps.sessionindex;
                string sFmt = pProps.fileformat;
                string sDelimiter = pProps.delimiter;
                // The delimiter is chosen again from the format; an unrecognized or empty format
                // keeps the posted delimiter.
                if (!string.IsNullOrEmpty(sFmt))
                {
                    if (sFmt.Equals(TP_EXPORT_FILEFORMAT_TAB, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_TAB;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_COMMA, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_COMMA;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_COMMANOQUOTES, StringComparison.InvariantCultureIgnoreCase))
                    {
                        sDelimiter = TP_EXPORT_DELIMITER_COMMA;
                    }
                    else if (sFmt.Equals(TP_EXPORT_FILEFORMAT_FIXEDWIDTH, StringComparison.InvariantCultureIgnoreCase))
                    {
                        //No fixed width for delimited
                        sDelimiter = TP_EXPORT_DELIMITER_SPACE;
                    }
                }

                // With appendtoexisting the file is extended; otherwise it is replaced.
                using (System.IO.TextWriter writer = new System.IO.StreamWriter(sDirectoryWithFilename, bAppendToExisting))
                {
                    using (var csv = new CsvWriter(writer))
                    {
                        csv.Configuration.Delimiter = sDelimiter;
                        // Header names come from the ExpandoObject keys, that is, the field names
                        // rather than the display names.
                        csv.Configuration.HasHeaderRecord = bIncludeFieldNames;
                        // Quoting follows only wrapinquotes, not the format: CommaNoQuotes with
                        // wrapinquotes true still quotes every field.
                        if (!bWrapInQuotes)
                        {
                            csv.Configuration.QuoteNoFields = true;
                        }
                        else
                        {
                            csv.Configuration.QuoteAllFields = true;
                        }

                        csv.WriteRecords(aRowsToWrite);
                    }
                }
                bResult = true;
            }
            catch (Exception eX)
            {
                bResult = false;
                m_pEventLogger.logException(eX);
            }
            return bResult;
        }
        /// <summary>
        /// Writes rows as XML: a Transfer root with a Date attribute and a TotalRecords element,
        /// then one Record per row with a child element per field except rec_id.
        /// </summary>
        private Boolean _writeToXml(List<Object> aRowsToWrite, FieldProps[] aFields, string sDirectoryWithFilename)
        {
            bool bResult = false;
            if (aRowsToWrite == null)
            {
                return bResult;
            }
            try
            {

                using (XmlTextWriter xWr = MIROLIX.Helpers.Core.MIROLIX_XmlHelper.createAndStartXMLFile_MIROLIX(sDirectoryWithFilename))
                {
                    xWr.WriteStartElement("Transfer");
                    // The date is the server's long date string in the current culture.
                    xWr.WriteAttributeString("Date", DateTime.Now.ToLongDateString());
                    xWr.WriteElementString("TotalRecords", aRowsToWrite.Count.ToString());

                    foreach (var row in aRowsToWrite)
                    {
                        IDictionary<string, object> pFieldValues = (IDictionary<string, object>)row;
                        if (pFieldValues != null)
                        {
                            xWr.WriteStartElement("Record");
                            for (int i = 0; i < aFields.Length; i++)
                            {
                                if (!aFields[i].name.Equals("rec_id"))
                                {
                                    pFieldValues.TryGetValue(aFields[i].name, out object oVal);
                                    // Display names become element names through
                                    // XmlConvert.EncodeLocalName, so characters not allowed in
                                    // names are escaped; for example, "Unit Price" becomes
                                    // "Unit_x0020_Price".
                                    xWr.WriteElementString(XmlConvert.EncodeLocalName(aFields[i].displayname), (string)oVal);
                                }
                            }
                            xWr.WriteEndElement();
                        }
                    }

                    xWr.WriteEndElement();

                    // Closing happens inside the try before bResult is set, so a failure while
                    // closing reports false.
                    MIROLIX.Helpers.Core.MIROLIX_XmlHelper.endAndCloseXMLFile_MIROLIX(xWr);
                    bResult = true;
                }
            }
            catch(Exception eX)
            {
                bResult = false;
                m_pEventLogger.logException(eX);
            }
            return bResult;
        }
    }
}
