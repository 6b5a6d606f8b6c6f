/*
 * Builds and parses the XML request for synchronizing one data table. The request carries options
 * (direction, update type, table type, session and drop-down indices, records per message,
 * count-only flag and total), the columns to sync, and optional update or delete field names and
 * data filters. Callers fill the properties and lists, and createMessage writes them inside md and
 * opts between the base class's prefix and suffix helpers. processMessage walks an incoming
 * message with the shared XMLReader in that same element order and restores the same properties,
 * using defaults when optional values are missing or cannot be parsed. Both methods catch
 * exceptions, log them and return false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;


using MIROLIX.Net.Core;
using MIROLIX.Data.Constants;
using MIROLIX.Data.Core;

using System.Xml;
using System.Linq;

namespace MIROLIX.TracerPlus.IO.Core
{
    /// <summary>
    /// Encapsulates a request to synch a given data table.
    /// </summary>
	public class TPC_Msg_DataRequest : TPC_Msg_Base
    {
        #region MEMBER VARIABLES

        // To ensure no infinite loops occur
        private const int INT_MIN_RECORDS_PER_MSG = 1;

        /// <summary>
        /// Index of the session tied to this request; -1 means none, and processMessage also falls
        /// back to -1 when s_idx is missing or not a number.
        /// </summary>
        private int m_nSessionIndex = -1;

        /// <summary>
        /// Drop-down field index sent as dd_idx; -1 means none and is also the fallback when
        /// parsing fails.
        /// </summary>
        private int m_nDDFieldIndex = -1;

        private eTPC_SyncDirection m_eSyncDirection;

        private MIROLIX.Data.Constants.eMIROLIX_SyncUpdateType m_eSyncUpdateType;

        /// <summary>
        /// When true the request asks for the record count instead of the rows; it travels as the
        /// text True or False, which Convert.ToBoolean reads back.
        /// </summary>
        private bool m_bRecordCountOnly = false;

        /// <summary>
        /// Backing value for RecordsPerMsg; it starts at 0 and can hold values below the minimum
        /// because processMessage writes it directly, so reads go through the property getter,
        /// which raises it to 1.
        /// </summary>
        private int m_nRecordsPerMsg = 0;

        /// <summary>
        /// Total number of records being synchronized, written as ttlrecs.
        /// </summary>
        private int m_nRecordCount = 0;

        private eTPC_TPDataTableType m_eTPDataTableType;

        /// <summary>
        /// Columns to sync, created on demand by SyncFields; only ColumnName and the fieldindex
        /// extended property are sent.
        /// </summary>
        private List<DataColumn> m_aSyncFields;

        // General string lists are okay
        private List<string> m_aUpdateFields;

        /// <summary>
        /// Tells how the data filters combine. It is written by name in the filtertype attribute
        /// and read back as OR only for the exact text OR, and as AND for anything else.
        /// </summary>
        private MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType m_eFilterType;

        /// <summary>
        /// The setter may replace the list with null; the getter then creates a fresh empty one on
        /// the next read.
        /// </summary>
        private List<MIROLIX_DataSetFilter> m_aDataFilters;

        #endregion

        #region CONSTRUCTORS
        public TPC_Msg_DataRequest(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            MessageType = eTPC_MsgType.Data;
            MessageID = eTPC_MsgID.RequestData;
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// Get/Set whether to return only teh record count or the data
        /// itself
        /// </summary>
        public bool RecordCountOnly
        {
            get { return m_bRecordCountOnly; }
            set { m_bRecordCountOnly = value; }
        }

        /// <summary>
        /// Get/Set the number of records per message.  If the value is less than
        /// 1 the value will be set to 1.
        /// </summary>
        public int RecordsPerMsg
        {
            get 
            {
                // The getter also repairs the stored value. For example, after processMessage
                // stores 0 from recs_pmsg, this returns 1 and keeps 1 in the field.
                if (m_nRecordsPerMsg < INT_MIN_RECORDS_PER_MSG) { m_nRecordsPerMsg = INT_MIN_RECORDS_PER_MSG; }
                return m_nRecordsPerMsg; 
            }
            set 
            {
                // Clamps to the minimum, so setting 0 or -5 stores 1.
                if (value < INT_MIN_RECORDS_PER_MSG) 
                { 
                    value = INT_MIN_RECORDS_PER_MSG; 
                }

                m_nRecordsPerMsg = value; 
            }
        }

        /// <summary>
        /// Gets/Sets the direction of data synching.
        /// </summary>
        public eTPC_SyncDirection SyncDirection
        {
            get { return m_eSyncDirection; }
            set { m_eSyncDirection = value; }
        }
        /// <summary>
        /// Gets/Sets the TP data table type we are syncing
        /// </summary>
        public eTPC_TPDataTableType TPDataTableType
        {
            get { return m_eTPDataTableType; }
            set { m_eTPDataTableType = value; }
        }

        /// <summary>
        /// Gets/Sets the session index associated with
        /// a return message.
        /// </summary>
        public int SessionIndex
        {
            get { return m_nSessionIndex; }
            set { m_nSessionIndex = value; }
        }

        /// <summary>
        /// Gets/Sets the drop down field index associated with
        /// a return message
        /// </summary>
        public int DropDownFieldIndex
        {
            get { return m_nDDFieldIndex; }
            set { m_nDDFieldIndex = value; }
        }

        /// <summary>
        /// Gets/Sets the total number of records being synchronized.
        /// </summary>
        public int RecordCount
        {
            get { return m_nRecordCount; }
            set { m_nRecordCount = value; }
        }

        /// <summary>
        /// Gets/Sets the update type that should be used when updating the data.
        /// </summary>
        public MIROLIX.Data.Constants.eMIROLIX_SyncUpdateType SyncUpdateType
        {
            get { return m_eSyncUpdateType; }
            set { m_eSyncUpdateType = value; }
        }

        /// <summary>
        /// Returns the set of fields to be synched.
        /// </summary>
        public List<DataColumn> SyncFields
        {
            get
            {
                // Created on first access, so the getter never returns null and callers can add to
                // it directly.
                if (m_aSyncFields == null)
                {
                    m_aSyncFields = new List<DataColumn>();
                }
                return m_aSyncFields;
            }
        }
        /// <summary>
        /// Returns the set of Update fields.
        /// </summary>
        public List<string> UpdateFields
        {
            get
            {
                if (m_aUpdateFields == null)
                {
                    m_aUpdateFields = new List<string>();
                }
                return m_aUpdateFields;
            }
        }

        /// <summary>
        /// Filter type
        /// </summary>
        public MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType FilterType
        {
            get { return m_eFilterType; }
            set { m_eFilterType = value; }
        }

        /// <summary>
        /// Gets the data filters to be sent.
        /// </summary>
        public List<MIROLIX_DataSetFilter> DataFilters
        {
            get
            {
                if (m_aDataFilters == null)
                {
                    m_aDataFilters = new List<MIROLIX_DataSetFilter>();
                }
                return m_aDataFilters;
            }
            set
            {
                m_aDataFilters = value;
            }
        }
        
        #endregion

        #region METHODS

        /// <summary>
        /// Adds a column unless List.Contains already finds it. A duplicate trips Debug.Assert in
        /// debug builds and is otherwise ignored.
        /// </summary>
        public void addSyncField(DataColumn pColumn)
        {
            if (SyncFields.Contains(pColumn))
            {
                Debug.Assert(false);
                return;
            }
            SyncFields.Add(pColumn);
        }

        /// <summary>
        /// Same rule for update field names. The string comparison is ordinal and case-sensitive,
        /// so Qty and qty are both added.
        /// </summary>
        public void addUpdateField(string sFieldname)
        {
            if (UpdateFields.Contains(sFieldname))
            {
                Debug.Assert(false);
                return;
            }
            UpdateFields.Add(sFieldname);
        }

        #region MESSAGE CONSTRUCTION
        /// <summary>
        /// Writes md containing opts. Inside opts come the scalar options, then flds, then the
        /// optional update or delete block and the optional filter block. processMessage reads the
        /// scalar options by position, so their order here must match what it expects.
        /// </summary>
        public override bool createMessage()
        {
            bool bRetVal = false;
            try
            {
                XmlWriter xmlMessage = _openAndWriteMsgPrefix();
                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("opts");
                // GetHashCode on an enum yields its underlying integer, so the enums travel as
                // numbers, which processMessage casts back after Convert.ToInt32.
                xmlMessage.WriteElementString("syncdir", SyncDirection.GetHashCode().ToString());
                xmlMessage.WriteElementString("syncut", SyncUpdateType.GetHashCode().ToString());
                xmlMessage.WriteElementString("dttype", TPDataTableType.GetHashCode().ToString());
                xmlMessage.WriteElementString("s_idx", SessionIndex.ToString());
                xmlMessage.WriteElementString("dd_idx", DropDownFieldIndex.ToString());
                xmlMessage.WriteElementString("rcnt_only", RecordCountOnly.ToString());
                // Uses the clamped property, so at least 1 is sent even if the field holds 0.
                xmlMessage.WriteElementString("recs_pmsg", RecordsPerMsg.ToString());
                xmlMessage.WriteElementString("ttlrecs", RecordCount.ToString());

                // Iterate through the field names
                // in the select context and encapsulate
                // each one seperately.
                xmlMessage.WriteStartElement("flds");

                foreach (DataColumn dcField in SyncFields)
                {
                    xmlMessage.WriteStartElement("fn");
                    // f_idx is written only when the column carries a fieldindex extended
                    // property. On the receiving side a missing f_idx leaves the index at -1, and
                    // no fieldindex property is added.
                    if (dcField.ExtendedProperties.Contains("fieldindex"))
                    {
                        xmlMessage.WriteAttributeString("f_idx", dcField.ExtendedProperties["fieldindex"].ToString());
                    }
                    xmlMessage.WriteString(dcField.ColumnName);
                    xmlMessage.WriteEndElement();
                }

                xmlMessage.WriteEndElement();

                // This block is written only when names were added. The tag tells the receiver
                // what the names are for: deletefields when the update type is DeleteExisting, and
                // updatefields for every other type.
                if (UpdateFields != null && UpdateFields.Count > 0)
                {
                    string sFieldTag = "updatefields";

                    if( SyncUpdateType == MIROLIX.Data.Constants.eMIROLIX_SyncUpdateType.DeleteExisting )
                    {
                        sFieldTag = "deletefields";
                    }
                    xmlMessage.WriteStartElement(sFieldTag);

                    foreach (string sField in UpdateFields)
                    {
                        xmlMessage.WriteElementString("fn", sField);
                    }
                    xmlMessage.WriteEndElement();
                }

                // FilterType is written by name, for example OR. Null entries in the list are
                // skipped, and each filter writes its own XML through toXml.
                if (DataFilters != null && DataFilters.Count > 0)
                {
                    xmlMessage.WriteStartElement("filterfields");
                    xmlMessage.WriteAttributeString("filtertype", FilterType.ToString());
                    foreach (MIROLIX_DataSetFilter filter in DataFilters)
                    {
                        if (filter == null) continue;

                        filter.toXml(xmlMessage);
                    }
                    xmlMessage.WriteEndElement();
                }

                // Closes opts, and the next statement closes md, so the update and filter blocks
                // sit inside opts after flds.
                xmlMessage.WriteEndElement();

                xmlMessage.WriteEndElement();

                _writeMsgSuffixAndClose(xmlMessage);
                //Call inherited...
                base.createMessage();
                //Everything fine
                bRetVal = true;
            }
            catch (Exception pEx)
            {
                bRetVal = false;
                // Any writer error is logged and reported as false instead of being thrown to the
                // caller.
                writeExceptionToLog(pEx);
            }

            return bRetVal;
        }

        #endregion
        #region MESSAGE PROCESSING
        /// <summary>
        /// Restores the request from XMLReader. It returns true only when msg, md, opts, syncdir
        /// and flds are all found in turn. Values inside opts have defaults, but a non-numeric
        /// f_idx, or a filter that lacks its operator or value type, throws and makes the whole
        /// result false.
        /// </summary>
        public override bool processMessage()
        {
            bool bRetVal = false;

            try
            {
                // Stop the destination handler from waiting on a message other than the iScan.
                // This is because this client may have alreadt been primed to return a particular
                // message, but we do not wish it to reply with anything other than a begin scan.
                if (TPSyncClient != null)
                {
                    TPSyncClient.NextExpectedMessage = null;
                }

				// Without a reader nothing can be parsed, so the failure is logged and the method
				// returns before touching any property.
				if (XMLReader == null )
                {
                    // There's nothing here to process.
                    writeToErrorLog("XMLReader unassigned in message[MIROLIX_SSMessage_System_DataRequest.ProcessMessage]", MIROLIX.Logging.Core.eMIROLIX_SSLoggingLevel.Error);
                    return false;
                }

                // no elements at this level...
                bRetVal = XMLReader.ReadToFollowing("msg");
                // Each step runs only if the previous one succeeded. A missing msg, md, opts,
                // syncdir or flds leaves bRetVal false, the later reads are skipped and the
                // message is reported as not parsed.
                if (bRetVal)
                {
                    bRetVal = XMLReader.ReadToFollowing("md");
                }
                if (bRetVal)
                {
                    bRetVal = XMLReader.ReadToFollowing("opts");
                }
                if (bRetVal)
                {
                    bRetVal = XMLReader.ReadToFollowing("syncdir");
                }
                string sValue;
                if (bRetVal)
                {
                    try
                    {
                        // The default is set before the read, so a missing element or non-numeric
                        // text leaves FromServer in place. ReadElementString needs the reader on
                        // the named element and moves past it, so these elements must arrive in
                        // the order createMessage writes them.
                        SyncDirection = eTPC_SyncDirection.FromServer;
                        sValue = XMLReader.ReadElementString("syncdir");
                        SyncDirection = (eTPC_SyncDirection)Convert.ToInt32(sValue);
                    }
                    catch
                    {
                        SyncDirection = eTPC_SyncDirection.FromServer;
                    }
                }
                if (bRetVal)
                {
                    try
                    {
                        SyncUpdateType = MIROLIX.Data.Constants.eMIROLIX_SyncUpdateType.Append;
                        // If syncut is absent, ReadElementString throws while the reader stays on
                        // the following element, so the dttype read below can still succeed.
                        sValue = XMLReader.ReadElementString("syncut");
                        SyncUpdateType = (MIROLIX.Data.Constants.eMIROLIX_SyncUpdateType)Convert.ToInt32(sValue);
                    }
                    catch
                    {
                        SyncUpdateType = MIROLIX.Data.Constants.eMIROLIX_SyncUpdateType.Append;
                    }
                }
                if (bRetVal)
                {
                    try
                    {
                        TPDataTableType = eTPC_TPDataTableType.Session;
                        sValue = XMLReader.ReadElementString("dttype");
                        TPDataTableType = (eTPC_TPDataTableType)Convert.ToInt32(sValue);
                    }
                    catch
                    {
                        TPDataTableType = eTPC_TPDataTableType.Session;
                    }

                    // Optional elements
                    try
                    {
                        // A missing or non-numeric s_idx falls back to -1, the same value that
                        // means no session.
                        sValue = XMLReader.ReadElementString("s_idx");
                        SessionIndex = Convert.ToInt32(sValue);
                    }
                    catch
                    {
                        SessionIndex = -1;
                    }

                    // Optional elements
                    try
                    {
                        sValue = XMLReader.ReadElementString("dd_idx");
                        DropDownFieldIndex = Convert.ToInt32(sValue);
                    }
                    catch
                    {
                        DropDownFieldIndex = -1;
                    }

                    // Opitonal element
                    try
                    {
                        sValue = XMLReader.ReadElementString("rcnt_only");
                        // Accepts True or False in any letter case, as written by bool.ToString.
                        // Other text, such as 1, falls back to false.
                        RecordCountOnly = Convert.ToBoolean(sValue);
                    }
                    catch
                    {
                        RecordCountOnly = false;
                    }

                    // Opitonal element
                    try
                    {
                        sValue = XMLReader.ReadElementString("recs_pmsg");
                        // Stored straight into the field, bypassing the setter's clamp. A missing
                        // or bad value gives 10, and a stored 0 is raised to 1 when RecordsPerMsg
                        // is read.
                        m_nRecordsPerMsg = Convert.ToInt32(sValue);
                    }
                    catch
                    {
                        m_nRecordsPerMsg = 10;// appropriate for Scan
                    }
                    // Opitonal element
                    try
                    {
                        // The ttlrecs value is consumed only to move the reader on toward flds;
                        // RecordCount is not assigned here.
                        sValue = XMLReader.ReadElementString("ttlrecs");
                    }
                    catch
                    {
                    }

                    bRetVal = true;
                }

                if (bRetVal)
                {
                    // Should now be at field names element
                    // so the element name should be "flds"
                    // if not exit
                    bRetVal = XMLReader.Name.Equals("flds");
                }
                if (bRetVal)
                {
                    // Only fn elements inside flds are sync fields; an empty flds has none, and
                    // the update or delete field names after it are not taken.
                    for (bool bFieldRead = XMLReader.ReadToDescendant("fn"); bFieldRead; bFieldRead = XMLReader.ReadToNextSibling("fn"))
                    {
                        if (!bFieldRead) break;

                        string sIndex = "-1";
                        int nFieldIndex = -1;

                        if (XMLReader.AttributeCount > 0)
                        {
                            sIndex = XMLReader.GetAttribute("f_idx");
                            if (sIndex != null)
                            {
                                // int.Parse throws on a non-numeric f_idx, and the outer catch
                                // turns that into a false result for the whole message.
                                nFieldIndex = int.Parse(sIndex);
                            }
                        }
                        // ReadString returns the column name and leaves the reader at the end of
                        // fn, so ReadToNextSibling can find the next one.
                        string sColName = XMLReader.ReadString();
                        DataColumn dcField = new DataColumn(sColName);
                        if (nFieldIndex >= 0)
                        {
                            // The index is kept as a fieldindex extended property so createMessage
                            // can send it again; displayname starts as the column name.
                            dcField.ExtendedProperties.Add("fieldindex", nFieldIndex);
                        }
                        dcField.ExtendedProperties.Add("displayname", sColName);
                        addSyncField(dcField);
                    }
                }

                if (bRetVal)
                {
                    // filterfields is optional; without it the filter list stays empty.
                    if (XMLReader.ReadToFollowing("filterfields"))
                    {
                        // If filterfields has no attributes, FilterType keeps its current value
                        // and no filters are read at all.
                        string sFilterType = "AND";
                        if (XMLReader.AttributeCount > 0)
                        {
                            sFilterType = XMLReader.GetAttribute("filtertype");

                            if ((!string.IsNullOrWhiteSpace(sFilterType)) && sFilterType.Equals("OR"))
                            {
                                FilterType = MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType.OR;
                            }
                            else
                            {
                                FilterType = MIROLIX.Data.Constants.eMIROLIX_DataSetFilterType.AND;
                            }

                            // Finds the first filterfield with ReadToFollowing and then moves by
                            // sibling, so only filterfield elements that are siblings of the first
                            // one are collected.
                            for (bool bParamRead = XMLReader.ReadToFollowing("filterfield"); bParamRead; bParamRead = XMLReader.ReadToNextSibling("filterfield"))
                            {
                                //Keep going until we can't find anymore
                                if (!bParamRead)
                                {
                                    break;//skip out if we can't find any
                                }

                                MIROLIX_DataSetFilter paramFilter = null;
                                string sOperator = "Equal";
                                string sFieldName = "";
                                string sValueType = "General";
                                string sStaticDynamic = "Static";
                                string sFieldIndex = "-1";
                                // A filterfield without attributes produces no filter. Enum.Parse
                                // on a missing compareoperator or valuetype throws and fails the
                                // whole message.
                                if( XMLReader.AttributeCount > 0 )
                                {
                                    paramFilter = new MIROLIX_DataSetFilter();
                                    sFieldIndex = XMLReader.GetAttribute("f_idx");
                                    if(sFieldIndex != null)
                                    {
                                        paramFilter.FieldIndex = int.Parse(sFieldIndex);
                                    }
                                    paramFilter.FilterValue = XMLReader.GetAttribute("filtervalue");
                                    sFieldName = XMLReader.GetAttribute("columnname");
                                    sOperator = XMLReader.GetAttribute("compareoperator");
                                    paramFilter.ComparisonOperator = (MIROLIX.Data.Constants.eMIROLIX_ComparisonOperator)(Enum.Parse(typeof(MIROLIX.Data.Constants.eMIROLIX_ComparisonOperator), sOperator));
                                    sValueType = XMLReader.GetAttribute("valuetype");
                                    paramFilter.FilterValueType = (MIROLIX.Data.Constants.eMIROLIX_FilterValueType)(Enum.Parse(typeof(MIROLIX.Data.Constants.eMIROLIX_FilterValueType), sValueType));
                                    sStaticDynamic = XMLReader.GetAttribute("staticdynamic");
                                    // A field index replaces the column name with a one-based
                                    // generated name; for example, f_idx 2 gives Field3.
                                    if (paramFilter.FieldIndex >= 0)
                                    {
                                        sFieldName = string.Format("Field{0}", (paramFilter.FieldIndex + 1));
                                    }
                                    paramFilter.FilterField = new DataColumn(sFieldName);
                                }
                                
                                if (paramFilter != null)
                                {
                                    DataFilters.Add(paramFilter);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception pEx)
            {
                bRetVal = false;
                // Exceptions from any step, including int.Parse and Enum.Parse on attributes, are
                // logged and reported as false.
                writeExceptionToLog(pEx);
            }

            return bRetVal;
        }

        #endregion

        #endregion
    }
}
