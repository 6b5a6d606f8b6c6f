/*
 * Answers data-select requests as hand-built JSON or as a DataTable, and reloads the Users table
 * from an XML file. selectSessionData picks its source from the requested table name and session
 * index. AppState rows come from the core database, and dropdown and blob rows come from the user
 * database. Any other table is a session table: it is queried live through a remote host found in
 * TP_Configuration when possible, and otherwise read from disk with raw SQL assembled by
 * TPContext_Helper. _getNotFoundRowset supplies a placeholder record when a session query yields
 * no rows, and selectSessionDataAsTable follows the same live-then-disk order without building
 * JSON. All methods share the injected contexts, the configuration and the event logger, which
 * their catch blocks use.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using TracerPlus_DotNetCore.Models;

using MIROLIX.Data;
using MIROLIX.Data.Constants;
using MIROLIX.Helpers.Core;
using MIROLIX.Logging.Core;
using MIROLIX.TracerPlus.Connect.Core;

namespace TracerPlus_DotNetCore.TPCore
{
    /// <summary>
    /// Keeps no per-request state; each public call builds its SQL text or live client afresh from
    /// the injected contexts and configuration.
    /// </summary>
    public class MIROLIX_TPDB
    {
        // query the TPCoreData database
        private readonly TPCoreDataDbContext m_pCoreDataContext;
        // query the TPUserData database
        private readonly TPUserDataDbContext m_pDbContext;

        // used for connections to other TPServers
        private readonly TP_Configuration m_pTPConfig;

        private static String STR_USERS_FILENAME = "users.tac";

        /// <summary>
        /// Element and attribute names for the users XML file; initUsers compares child element
        /// names against XML_NODE_USER with String.Equals, which is ordinal and case-sensitive.
        /// </summary>
        private static String XML_NODE_USERS = "users";
        private static String XML_NODE_USER = "user";
        private static String XML_ATTRIB_NAME = "name";
        private static String XML_ATTRIB_PASSWORD = "password";
        private static String XML_ATTRIB_SESSIONMASK = "sessionmask";

        /// <summary>
        /// Starts out null and is assigned only through the EventLogger setter, yet every catch
        /// block in this class calls logException on it, so it should be set before any request
        /// runs.
        /// </summary>
        private MIROLIX_EventLogger m_pEventLogger;

        public MIROLIX_EventLogger EventLogger
        {
            // The getter is private, so callers can assign the logger but cannot read it back.
            private get
            {
                return this.m_pEventLogger;
            }
            set
            {
                this.m_pEventLogger = value;
            }
        }

        /// <summary>
        /// Construct a MIROLIX_TPDB object with the TPCoreData
        /// </summary>
        /// <param name="pCoreDb">the TPCoreData database</param>
        /// <param name="pDbContext">the TPUserData database</param>
        public MIROLIX_TPDB(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, TP_Configuration pTPConfig)
        {
            // No argument is checked; with a null configuration, selectSessionData skips the
            // session branch and returns the default header with an empty rowset.
            this.m_pCoreDataContext = pCoreDb;
            this.m_pDbContext = pDbContext;
            this.m_pTPConfig = pTPConfig;
        }

        /// <summary>
        /// Returns the json string of a SQL selection from the app state table
        /// of the TPCoreData database
        /// </summary>
        /// <param name="value">The HTTP request values.</param>
        /// <returns>A JSON string of the app state</returns>
        public string selectSessionData(RequestJSON[] value)
        {
            // The request array is read by position: element 0 names the table and session index,
            // 1 lists the fields, 2 holds the filters and filter type, 3 the limits and 4 the
            // sort. Elements 0 to 2 are always read, so a shorter array raises an exception that
            // the catch turns into its message; elements 3 and 4 are read only for session tables.
            string json = "";
            try
            {
                // Default header, kept for AppState, dropdown and blob requests and for a negative
                // session index; only the session branch replaces it.
                string table = "\"table\": { \"istpclive\":false, \"currentoffset\": 0, \"keydata\": false }";
                // Receives a rowcount member only after a live query returns at least one row; it
                // is appended inside the table header.
                string add = "";
                int nSessionIndex = value[0].table.sessionindex;
                int numOfSelectFields = value[1].fields.Length;
                int numOfWherePairs = value[2].where.Length;
                // bRecordAdded puts a comma before every record after the first; bIsEmbeddedBlobs
                // turns true only when a live query returns a table; bHasKeyFields stays true
                // unless a live select reports otherwise.
                bool bRecordAdded = false;
                bool bIsEmbeddedBlobs = false;
                bool bHasKeyFields = true;

                // The rowset array opened here is closed after the branches and then wrapped with
                // the header, giving
                // {"table":{...},"isembeddedblobs":false,"rowset":[[...],[...]]}.
                json += "\"rowset\":[";

                // Check if we are getting the AppState
                if (value[0].table.name == "AppState")
                {
                    // query the app state
                    string strWhere = TPContext_Helper.getWhereClause(value[2].where, nSessionIndex, value[2].type, null, true);

                    // Passing true keeps the WHERE keyword in the helper's output, so it can
                    // follow the table name directly; unlike the blob and session branches, no
                    // context is passed here.
                    IQueryable<AppState> lResult = m_pCoreDataContext.AppState.FromSqlRaw("SELECT * FROM AppState" + strWhere);

                    // Every AppState row becomes one array of five name/value objects whatever
                    // fields were requested; rec_id is written as is, while text columns go
                    // through JavaScriptStringEncode so quotes and backslashes cannot end the JSON
                    // string early.
                    foreach (AppState appstate in lResult)
                    {
                        if (bRecordAdded)
                        {
                            json += ",";
                        }

                        json += "[";
                        json += "{\"name\":\"rec_id\", \"value\":\"" + appstate.rec_id + "\"}";
                        json += ",{\"name\":\"variable\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(appstate.variable) + "\"}";
                        json += ",{\"name\":\"sessionindex\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(appstate.sessionindex) + "\"}";
                        json += ",{\"name\":\"fieldindex\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(appstate.fieldindex) + "\"}";
                        json += ",{\"name\":\"value\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(appstate.value) + "\"}";
                        json += "]";
                        bRecordAdded = true;
                    }
                }
                else if (!String.IsNullOrEmpty(value[0].table.name) && value[0].table.name.Contains("_DD"))
                {
                    // The flag pair true,false is used only for dropdown tables here; blobs pass
                    // false,true and sessions false,false.
                    string table_name = m_pDbContext.getMappedTableName(nSessionIndex, true, false);
                    // The trailing digits are a 1-based field number turned into the 0-based
                    // FieldIndex column value: "Orders_DD3" gives "3" and fieldIndex 2. A name
                    // without trailing digits yields an empty match, Int32.Parse throws, and the
                    // response becomes the exception message.
                    string dropdown_field_number = Regex.Match(value[0].table.name, @"\d+$").Value;
                    int fieldIndex = Int32.Parse(dropdown_field_number) - 1;
                    string where = TPContext_Helper.getWhereClause(value[2].where, nSessionIndex, value[2].type, null, false); // false = take out the WHERE since we append it to the sql statement
                    // Wrapping the caller's condition in parentheses keeps any OR inside it from
                    // escaping the FieldIndex test: "a=1 OR b=2" becomes " WHERE (a=1 OR b=2) AND
                    // FieldIndex=2"; with no filters it is " WHERE  FieldIndex=2".
                    if (!String.IsNullOrWhiteSpace(where))
                    {
                        where = "(" + where + ") AND ";
                    }
                    string strWhere = " WHERE " + where + " FieldIndex=" + fieldIndex;

                    IQueryable<DropDown> lResult = m_pDbContext.fromSqlRaw<DropDown>(m_pDbContext.getDropDownTypeByIndex(nSessionIndex),
                                                                "SELECT * FROM " + table_name + strWhere);

                    // All four dropdown columns are written for every row; the requested field
                    // list is not consulted in this branch.
                    foreach (DropDown dropdownvalue in lResult)
                    {
                        if (bRecordAdded)
                        {
                            json += ",";
                        }
                        json += "[";
                        json += "{\"name\":\"rec_id\", \"value\":\"" + dropdownvalue.rec_id + "\"}";
                        json += ",{\"name\":\"DisplayValue\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(dropdownvalue.DisplayValue) + "\"}";
                        json += ",{\"name\":\"DBValue\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(dropdownvalue.DBValue) + "\"}";
                        json += ",{\"name\":\"FilterValue\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(dropdownvalue.FilterValue) + "\"}";
                        json += "]";
                        bRecordAdded = true;
                    }
                }
                else if (!String.IsNullOrEmpty(value[0].table.name) && value[0].table.name.Contains("_Blob"))
                {
                    // the where clause
                    string whereBlob = TPContext_Helper.getWhereClause(value[2].where,
                                                nSessionIndex,
                                                value[2].type,
                                                m_pDbContext,
                                                true);
                    // Yields "SELECT * FROM <mapped blob table>" followed by the helper's clause,
                    // which includes its own WHERE because true is passed.
                    string sqlBlob = "SELECT * FROM " + m_pDbContext.getMappedTableName(nSessionIndex, false, true) + whereBlob;

                    IQueryable<Blob> lResult = m_pDbContext.fromSqlRaw<Blob>(m_pDbContext.getBlobTypeByIndex(nSessionIndex),
                                                              sqlBlob);

                    // Blob records contain only requested fields: rec_id first if requested, then
                    // each other requested name that matches a public property on the row's
                    // runtime type, in request order. Names with no matching property are dropped
                    // without a placeholder.
                    foreach (Blob blobValue in lResult)
                    {
                        if (bRecordAdded)
                        {
                            json += ",";
                        }
                        json += "[";

                        // we do this to handle the "," checking
                        bool bFieldAdded = false;

                        // did they request the rec_id field?
                        if (JsonHelpers.IsFieldRequested(value[1].fields, MIROLIX_Session_Consts.FIELDNAME_RECID))
                        {
                            json += "{\"name\":\"rec_id\", \"value\":\"" + blobValue.rec_id + "\"}";
                            bFieldAdded = true;
                        }

                        // iterate through all the blob properties
                        // and see which ones were requested
                        foreach (FieldProps fieldProp in value[1].fields)
                        {
                            // need to skip past the rec_id field, since we manually looked that up
                            if (!fieldProp.name.Equals(MIROLIX_Session_Consts.FIELDNAME_RECID))
                            {
                                PropertyInfo propInfo = blobValue.GetType().GetProperty(fieldProp.name);

                                if (propInfo != null) // the property was found
                                {
                                    // get the value
                                    string theValue = "";

                                    // Only Int32 and String values are converted; a null or a
                                    // value of any other type is written as an empty string.
                                    if (propInfo.GetValue(blobValue) != null)
                                    {
                                        // integers
                                        if (propInfo.GetValue(blobValue).GetType().Equals(typeof(System.Int32)))
                                        {
                                            theValue = propInfo.GetValue(blobValue).ToString();
                                        }
                                        // strings
                                        else if (propInfo.GetValue(blobValue).GetType().Equals(typeof(System.String)))
                                        {
                                            theValue = (string)propInfo.GetValue(blobValue);
                                        }
                                    }

                                    if (bFieldAdded) { json += ","; }
                                    // returnfield is copied from the request into the output
                                    // unquoted.
                                    json += "{\"name\":\"" + fieldProp.name + "\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(theValue) + "\", \"returnfield\":" + fieldProp.returnfield + "}";
                                    bFieldAdded = true;
                                }
                            }
                        }

                        json += "]";
                        bRecordAdded = true;
                    }
                }
                else if (nSessionIndex >= 0)
                {
                    // bReadFromDisk turns false only when the live call returns a table, even one
                    // with no rows; bLiveRowAdded is set by both the live and disk paths whenever
                    // a record is written and decides whether the not-found record is appended.
                    bool bReadFromDisk = true;
                    bool bLiveRowAdded = false;

                    // get the live session information
                    if (m_pTPConfig != null)
                    {
                        // The live path runs only when the session exists, is marked live and its
                        // host id resolves; each miss falls through to the disk read.
                        MIROLIX_Session session = m_pTPConfig.getSessionByIndex(nSessionIndex);

                        // query the live session
                        if (session != null && session.IsLive)
                        {
                            TPCHost sessionHost = m_pTPConfig.getHostById(session.HostId);
                            if (sessionHost != null)
                            {
                                // A new client is configured for every request from the host's
                                // address and port and the session's live profile, and receives
                                // this object's logger.
                                MIROLIX_TPConnect_Client client = new MIROLIX_TPConnect_Client();
                                client.EventLogger = m_pEventLogger;
                                client.HostAddressAsString = sessionHost.HostAddress;
                                client.HostPort = sessionHost.HostPort;
                                client.ProfileID = session.LiveProfileId;
                                client.ClientConfig = m_pTPConfig;
                                // The sort in element 4 is not passed to the live select; fields,
                                // filters, the converted filter type and limits are.
                                DataTable result = client.doLiveModeSelect(nSessionIndex, value[1].fields, value[2].where, TPContext_Helper.getFilterTypeFromJson(value[2].type), value[3].limits);
                                // A non-null table counts as a successful live query even with
                                // zero rows: the disk read is skipped and the response is flagged
                                // as istpclive and isembeddedblobs.
                                if (result != null)
                                {
                                    bReadFromDisk = false;
                                    bIsEmbeddedBlobs = true;
                                }
                                if (result != null && result.Rows != null && result.Rows.Count > 0)
                                {
                                    bLiveRowAdded = true;
                                    // Rows lacking a string rec_id get _livemode_recid_0,
                                    // _livemode_recid_1 and so on; the counter advances only for
                                    // such rows, so numbering skips rows that carry their own id.
                                    int tempRecID = 0;
                                    foreach (DataRow dr in result.Rows)
                                    {
                                        if (bRecordAdded)
                                        {
                                            json += ",";
                                        }

                                        json += "[";

                                        // Check if we need to see if the recid is requested: we break up the fields here to
                                        // cut down on iterating through our entire dataset, and we didn't add rec_id
                                        // to our non-livemode queries
                                        bool bFieldAdded = false;
                                        if (JsonHelpers.IsFieldRequested(value[1].fields, MIROLIX_Session_Consts.FIELDNAME_RECID))
                                        {
                                            string theValue = "";

                                            // make sure we have a rec_id
                                            if (dr.Table.Columns.Contains(MIROLIX_Session_Consts.FIELDNAME_RECID)
                                                && dr[MIROLIX_Session_Consts.FIELDNAME_RECID] != DBNull.Value
                                                && dr[MIROLIX_Session_Consts.FIELDNAME_RECID] is string)
                                            {
                                                theValue = (string)dr[MIROLIX_Session_Consts.FIELDNAME_RECID];
                                            }
                                            else
                                            {
                                                // add a default rec_id, so the scaffolding can function
                                                theValue = String.Format("_livemode_recid_{0}", tempRecID++);
                                            }

                                            string encodedValue = HttpUtility.JavaScriptStringEncode(theValue);
                                            json += "{\"name\":\"rec_id\", \"value\":\"" + encodedValue + "\", \"datatype\":\"string\"}";
                                            bFieldAdded = true;
                                        }

                                        // now add the session data
                                        foreach (DataColumn dc in dr.Table.Columns)
                                        {
                                            // need to skip past the rec_id field, since we manually looked that up
                                            string columnName = dc.ColumnName;
                                            if (!columnName.Equals(MIROLIX_Session_Consts.FIELDNAME_RECID))
                                            {
                                                // get the value
                                                string theValue = "";

                                                // DBNull becomes an empty string; any other cell is
                                                // cast to String, so live columns are expected to
                                                // hold text or the cast throws and the whole
                                                // response becomes the error message.
                                                if (dr[columnName] != DBNull.Value && dr.Table.Columns.Contains(columnName))
                                                {
                                                    theValue = (String)dr[columnName];
                                                }

                                                // A column tagged with a 0-based fieldindex is
                                                // renamed to the 1-based FieldN form used by the
                                                // Session properties: fieldindex 0 becomes Field1.
                                                if (dc.ExtendedProperties.Contains("fieldindex"))
                                                {
                                                    int fieldIndex = (int)dc.ExtendedProperties["fieldindex"];
                                                    columnName = String.Format("Field{0}", fieldIndex + 1);
                                                }

                                                // see if we should add the data
                                                FieldProps fieldProp = JsonHelpers.getFieldProp(value[1].fields, columnName);
                                                if (fieldProp != null)
                                                {
                                                    if (bFieldAdded) { json += ","; }

                                                    // A non-empty staticfound from the request replaces
                                                    // whatever the row held for that field.
                                                    if (!String.IsNullOrEmpty(fieldProp.staticfound))
                                                    {
                                                        theValue = fieldProp.staticfound;
                                                    }

                                                    json += "{\"name\":\"" + columnName + "\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(theValue) + "\", \"returnfield\":" + fieldProp.returnfield + "}";
                                                    bFieldAdded = true;
                                                }
                                            }
                                        }

                                        json += "]";
                                        bRecordAdded = true;
                                    }

                                    // The reported rowcount is the client's total count for the
                                    // query, not the number of records written here, and it is
                                    // added only when at least one live row came back.
                                    add = ",\"rowcount\": " + client.LastTotalRecCount.ToString();

                                    // only update this to be false
                                    // so that the default can sit at "true"
                                    if (!(client.LastSelectHasKeyfields))
                                    {
                                        bHasKeyFields = client.LastSelectHasKeyfields;
                                    }
                                }
                            }
                        }

                        // if we couldn't query the live session, get it the disk
                        if (bReadFromDisk)
                        {
                            string sessionSQL = "";
                            // -1 means no rows are skipped on the client; only the SQL Server
                            // branch sets a cutoff.
                            int nOffsetCutoff = -1;
                            // The SQLite and fallback branches build the same statement: SELECT *,
                            // the table, then where, sort and limit clauses in that order.
                            if (this.m_pDbContext.Database.IsSqlite())
                            {
                                // see which sql terms to select
                                string strLookupTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                                string strTermsToLookup = "*";

                                // add the wheres
                                string strWhere = TPContext_Helper.getWhereClause(value[2].where,
                                                                                        nSessionIndex,
                                                                                        value[2].type,
                                                                                        m_pDbContext,
                                                                                        true,
                                                                                        (MIROLIX_Session_Core)session);

                                // limit
                                string strLimit = TPContext_Helper.getLimitClause(value[3].limits, m_pDbContext);

                                // sort
                                string strSort = TPContext_Helper.getSortClause(value[4].sort, nSessionIndex, m_pDbContext);

                                sessionSQL = "SELECT " + strTermsToLookup + " FROM " + strLookupTableName + strWhere + strSort + strLimit;
                            }
                            else if (this.m_pDbContext.Database.IsSqlServer())
                            {
                                // see which sql terms to select
                                string strLookupTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                                string strTermsToLookup = "*";

                                // add the wheres
                                string strWhere = TPContext_Helper.getWhereClause(value[2].where,
                                                                                        nSessionIndex,
                                                                                        value[2].type,
                                                                                        m_pDbContext,
                                                                                        true,
                                                                                        (MIROLIX_Session_Core)session);

                                // sort
                                string strSort = TPContext_Helper.getSortClause(value[4].sort, nSessionIndex, m_pDbContext);

                                // limit
                                string strLimit = TPContext_Helper.getLimitClause(value[3].limits, m_pDbContext);
                                string strOffsetFetch = "";
                                // add the limit
                                if ((value[3].limits.offset >= 0) && (value[3].limits.limit >= 0))
                                {
                                    int topIndex = value[3].limits.offset + value[3].limits.limit;
                                    nOffsetCutoff = value[3].limits.offset;
                                    strOffsetFetch = String.Format("TOP {0}", topIndex);
                                }

                                // TOP is placed right after SELECT, and the sort goes before the
                                // limit clause, as in the other dialects.
                                sessionSQL = "SELECT " + strOffsetFetch + strTermsToLookup + " FROM " + strLookupTableName + strWhere + strSort + strLimit;
                            }
                            else
                            {
                                // see which sql terms to select
                                string strLookupTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                                string strTermsToLookup = "*";

                                // add the wheres
                                string strWhere = TPContext_Helper.getWhereClause(value[2].where,
                                                                                        nSessionIndex,
                                                                                        value[2].type,
                                                                                        m_pDbContext,
                                                                                        true,
                                                                                        (MIROLIX_Session_Core)session);

                                // limit
                                string strLimit = TPContext_Helper.getLimitClause(value[3].limits, m_pDbContext);

                                // sort
                                string strSort = TPContext_Helper.getSortClause(value[4].sort, nSessionIndex, m_pDbContext);

                                sessionSQL = "SELECT " + strTermsToLookup + " FROM " + strLookupTableName + strWhere + strSort + strLimit;
                            }

                            // run the sql query
                            IQueryable<Models.Session> lResult = m_pDbContext.fromSqlRaw<Models.Session>(m_pDbContext.getSessionTypeByIndex(nSessionIndex),
                                                                            sessionSQL);

                            // add the records
                            int nSkippedRows = 0;
                            // Skipped rows are counted before any JSON is written, so commas and
                            // bRecordAdded reflect only the rows that are actually emitted.
                            foreach (Session sessionValue in lResult)
                            {
                                if (nOffsetCutoff >= 0 && nSkippedRows < nOffsetCutoff)
                                {
                                    nSkippedRows++;
                                    continue;
                                }

                                // Set for disk rows as well, so a disk hit also suppresses the
                                // not-found record.
                                bLiveRowAdded = true;

                                if (bRecordAdded)
                                {
                                    json += ",";
                                }

                                json += "[";

                                // we do this to handle the "," checking
                                bool bFieldAdded = false;

                                // did they request the rec_id field?
                                if (JsonHelpers.IsFieldRequested(value[1].fields, MIROLIX_Session_Consts.FIELDNAME_RECID))
                                {
                                    // The disk rec_id is written without encoding and without a
                                    // returnfield member, unlike the live rec_id, which carries a
                                    // datatype.
                                    json += "{\"name\":\"rec_id\", \"value\":\"" + sessionValue.rec_id + "\"}";
                                    bFieldAdded = true;
                                }

                                // iterate through all the session properties
                                // and see which ones were requested
                                foreach (FieldProps fieldProp in value[1].fields)
                                {
                                    // need to skip past the rec_id field, since we manually looked that up
                                    if (!fieldProp.name.Equals(MIROLIX_Session_Consts.FIELDNAME_RECID))
                                    {
                                        PropertyInfo propInfo = sessionValue.GetType().GetProperty(fieldProp.name);

                                        if (propInfo != null) // the property was found
                                        {
                                            // get the value
                                            string theValue = "";

                                            if (propInfo.GetValue(sessionValue) != null)
                                            {
                                                // integers
                                                if (propInfo.GetValue(sessionValue).GetType().Equals(typeof(System.Int32)))
                                                {
                                                    theValue = propInfo.GetValue(sessionValue).ToString();
                                                }
                                                // strings
                                                else if (propInfo.GetValue(sessionValue).GetType().Equals(typeof(System.String)))
                                                {
                                                    theValue = (string)propInfo.GetValue(sessionValue);
                                                }
                                            }

                                            if (!String.IsNullOrEmpty(fieldProp.staticfound))
                                            {
                                                theValue = fieldProp.staticfound;
                                            }

                                            if (bFieldAdded) { json += ","; }
                                            json += "{\"name\":\"" + fieldProp.name + "\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(theValue) + "\", \"returnfield\":" + fieldProp.returnfield + "}";
                                            bFieldAdded = true;
                                        }
                                    }
                                }

                                json += "]";
                                bRecordAdded = true;
                            }
                        }

                        // Appends the placeholder record when neither path produced a row; it may
                        // be an empty string, which leaves the rowset as [].
                        if (!bLiveRowAdded)
                        {
                            json += _getNotFoundRowset(value[1].fields);
                        }

                        // The rebuilt header echoes the requested offset, reports istpclive from
                        // bIsEmbeddedBlobs and appends any rowcount: {"istpclive":true,
                        // "currentoffset":0, "keydata":true,"rowcount":42}.
                        table = "\"table\": { \"istpclive\":" + (bIsEmbeddedBlobs).ToString().ToLower()
                            + ", \"currentoffset\": " + value[3].limits.offset
                            + ", \"keydata\": " + (bHasKeyFields).ToString().ToLower() + add + "}";
                    }
                }
                json += "]";

                string isembeddedblobs = "\"isembeddedblobs\":" + bIsEmbeddedBlobs.ToString().ToLower();

                // The header and flag are prepended only here, after the rowset is complete,
                // because the header depends on what the branches found.
                json = "{" + table + "," + isembeddedblobs + "," + json + "}";
            }
            catch (Exception e)
            {
                // On any exception the return value is the bare exception message rather than
                // JSON, so callers cannot parse failures the same way as results.
                m_pEventLogger.logException(e);
                json = e.Message;
            }

            return json;
        }

        /// <summary>
        /// Return selected fields and data
        /// </summary>
        /// <param name="nSessionIndex">The internal session index</param>
        /// <param name="aFields">The array of field names</param>
        /// <param name="aFilters">The filters request</param>
        /// <param name="eFilterType">The type of filter being requested</param>
        /// <returns>The resulting data.</returns>
        public DataTable selectSessionDataAsTable(int nSessionIndex, FieldProps[] aFields, FilterProps[] aFilters, eMIROLIX_DataSetFilterType eFilterType, LimitProps pLimits)
        {
            // Returns null for a negative index, an unknown session or any exception. Unlike
            // selectSessionData, it applies no sort, no client-side offset skipping, and no
            // staticfound or notfound values.
            DataTable result = null;
            try
            {
                if (nSessionIndex >= 0)
                {
                    // get the live session information
                    MIROLIX_Session_Core session = (MIROLIX_Session_Core)m_pTPConfig.getSessionByIndex(nSessionIndex);
                    if (session != null)
                    {
                        // query the live session
                        if (session.IsLive)
                        {
                            TPCHost sessionHost = m_pTPConfig.getHostById(session.HostId);
                            if (sessionHost != null)
                            {
                                MIROLIX_TPConnect_Client client = new MIROLIX_TPConnect_Client();
                                client.HostAddressAsString = sessionHost.HostAddress;
                                client.HostPort = sessionHost.HostPort;
                                client.ProfileID = session.LiveProfileId;
                                client.ClientConfig = m_pTPConfig;
                                result = client.doLiveModeSelect(nSessionIndex, aFields, aFilters, eFilterType, pLimits);
                            }
                        }

                        // if we couldn't query the live session, get it the disk
                        if (result == null)
                        {
                            string strLookupTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                            // The enum is cast to int so the same helper serves both methods;
                            // selectSessionData passes the JSON request's type value in this
                            // position.
                            string strWhere = TPContext_Helper.getWhereClause(aFilters,
                                                                            nSessionIndex,
                                                                            (int)eFilterType,
                                                                            m_pDbContext,
                                                                            true,
                                                                            session);

                            string strLimit = TPContext_Helper.getLimitClause(pLimits, m_pDbContext);

                            // The limit clause is appended straight after the where clause, and no
                            // sort clause is added.
                            IQueryable<Models.Session> lResult = m_pDbContext.fromSqlRaw<Models.Session>(m_pDbContext.getSessionTypeByIndex(nSessionIndex),
                                                                            "SELECT * FROM " + strLookupTableName + strWhere + strLimit);

                            if (lResult != null)
                            {
                                // The queried Session rows are converted into a DataTable by
                                // TPContext_Helper.LINQToDataTable.
                                result = TPContext_Helper.LINQToDataTable(lResult);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_pEventLogger.logException(e);
                // Failure is logged and signalled to the caller only by a null return.
                result = null;
            }
            return result;
        }

        private string _getNotFoundRowset(FieldProps[] aFields)
        {
            // With no requested fields, "[]" is returned, and the caller appends it as one empty
            // record inside the rowset.
            string json = "[]";

            if (null == aFields || 0 == aFields.Length)
            {
                return json;
            }

            try
            {
                json = "[";
                bool bFieldAdded = false;
                bool bHasNotFoundValue = false;
                // Probes Session for Field1, Field2 and so on until a property is missing; the
                // numbering must be contiguous because the first gap ends the loop.
                int fieldIndex = 1;
                bool bLoop = true;
                while (bLoop)
                {
                    string fieldTag = String.Format("Field{0}", fieldIndex);
                    Type oType = typeof(Session);
                    PropertyInfo propInfo = oType.GetProperty(fieldTag);
                    if (propInfo != null)
                    {
                        // Only requested fields are written, in FieldN order. If Session has
                        // Field1 to Field3 and the request asks for Field2 with notfound "none"
                        // and Field3 without one, the result is [{Field2:"none"},{Field3:""}].
                        FieldProps fieldProp = JsonHelpers.getFieldProp(aFields, fieldTag);
                        if (fieldProp != null)
                        {
                            string theValue = "";
                            // A field without a notfound value is still written, with an empty
                            // value, but does not by itself make the record worth returning.
                            if (null != fieldProp.notfound)
                            {
                                bHasNotFoundValue = true;
                                theValue = fieldProp.notfound;
                            }

                            if (bFieldAdded) { json += ","; }
                            json += "{\"name\":\"" + fieldTag + "\", \"value\":\"" + HttpUtility.JavaScriptStringEncode(theValue) + "\", \"returnfield\":" + fieldProp.returnfield + "}";
                            bFieldAdded = true;
                        }

                        fieldIndex++;
                    }
                    else
                    {
                        bLoop = false;
                    }
                }
                json += "]";

                // This prevents "notfound" items from being returned when nothing was found.
                if (!bHasNotFoundValue)
                {
                    json = "";
                }
            }
            catch (Exception e)
            {
                m_pEventLogger.logException(e);
                // An error yields "[]", which the caller appends as a single empty record.
                json = "[]";
            }

            return json;
        }

        /// <summary>
        /// initUsers.
        /// </summary>
        public void initUsers()
        {
            // Replaces the Users table with the entries of the configured XML file. A load failure
            // is caught before anything is deleted, so the existing users remain in that case.
            try
            {
                // init the user file
                String strFilePath = m_pTPConfig.UserFileWithPath;

                XmlDocument filedoc = new XmlDocument();
                // A null XmlResolver stops Load from fetching external resources such as DTDs or
                // entities referenced by the file.
                filedoc.XmlResolver = null;
                filedoc.Load(strFilePath);

                XmlElement filerootnode = filedoc.DocumentElement;

                // DocumentElement is null only for a document without a root element; the delete
                // happens only once a root exists.
                if (null != filerootnode)
                {
                    // first delete the user database
                    m_pDbContext.Database.ExecuteSqlRaw("DELETE FROM Users");

                    // Only direct children of the root are examined, and the root's own name is
                    // not checked; children with any other name are skipped.
                    foreach (XmlNode childnode in filerootnode.ChildNodes)
                    {
                        if (childnode.Name.Equals(XML_NODE_USER))
                        {
                            // add to the database
                            TracerPlus_DotNetCore.Models.Users pUser = new TracerPlus_DotNetCore.Models.Users();
                            // The user's name, password and session mask attributes are copied as
                            // strings onto a new Users entity.
                            pUser.username = MIROLIX_XmlHelper.AttributeAsString(childnode, XML_ATTRIB_NAME, "");
                            pUser.password = MIROLIX_XmlHelper.AttributeAsString(childnode, XML_ATTRIB_PASSWORD, "");
                            pUser.sessionmask = MIROLIX_XmlHelper.AttributeAsString(childnode, XML_ATTRIB_SESSIONMASK, "");
                            m_pDbContext.Users.Add(pUser);
                            // Each user is saved on its own, so an exception partway through
                            // leaves the table holding only the users saved before it. Repeated
                            // names in the file are added as separate rows.
                            m_pDbContext.SaveChanges();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_pEventLogger.logException(e);
            }
        }
    }
}
