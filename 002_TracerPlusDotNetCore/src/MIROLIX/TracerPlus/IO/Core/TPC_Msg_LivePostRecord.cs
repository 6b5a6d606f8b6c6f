/*
 * Writes a live sync post and parses it back. createMessage writes md/opts with profile, process,
 * session and record-edit values, then the sync filters, the field list with index and key
 * markers, and one rec per DataRow. processMessage walks every node of XMLReader and passes the
 * filters, flds and recs elements to their parsers, combining their results. A field's index comes
 * from the column's "fieldindex" extended property when present and from its ordinal otherwise;
 * _processFieldsElement stores each received f_idx in that same property. SyncFilters, DataRows
 * and AppendIfNotFound are the state shared by the writer and the parsers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using System.Net.Sockets;
using MIROLIX.Net.Core;
using MIROLIX.IO.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Data.Constants;

namespace MIROLIX.TracerPlus.IO.Core
{
    /// <summary>
    /// Encapsulates the live post record message, which carries the sync fields,
    /// filters and data records of a live synchronization.
    /// </summary>
    public class TPC_Msg_LivePostRecord : TPC_Msg_DataRecords
    {
        #region Data Members [Private]
        /// <summary>
        /// Sent as the flt_type attribute of the filters element; NOTSET until set, and AND when
        /// a received value does not parse.
        /// </summary>
        private eMIROLIX_DataSetFilterType m_eFilterType = eMIROLIX_DataSetFilterType.NOTSET;
        /// <summary>
        /// Created on first access through SyncFilters, so callers and the parser always get a
        /// list. Parsed filters are appended to it, not put in place of earlier ones.
        /// </summary>
        private List<MIROLIX_SyncProcessFilter> m_pSyncFilters;
        /// <summary>
        /// Both ids start at 1, but processMessage sets -1 when a received value does not parse.
        /// </summary>
        private int m_nProfileId = 1;
        private int m_nProcessId = 1;
        /// <summary>
        /// Sent as the re element through bool.ToString, giving "True" or "False", which
        /// Convert.ToBoolean reads back.
        /// </summary>
        private bool m_bIsRecordEdit = false;
        #endregion Data Members [Private]


        #region Constructor
        /// <summary>
        /// Fixes the message type and id; the owner goes to the base constructor.
        /// </summary>
        public TPC_Msg_LivePostRecord(ITPC_MsgHandler pOwner) : base(pOwner)
        {
            this.MessageType = eTPC_MsgType.Data;
            this.MessageID = eTPC_MsgID.PostData;
        }
        #endregion

        #region Public properties
        public int ProfileId
        {
            get { return this.m_nProfileId; }
            set { this.m_nProfileId = value; }
        }

        public int ProcessId
        {
            get { return this.m_nProcessId; }
            set { this.m_nProcessId = value; }
        }
        public bool IsRecordEdit
        {
            get { return this.m_bIsRecordEdit; }
            set { this.m_bIsRecordEdit = value; }
        }

        /// <summary>
        /// Its numeric value is sent only when at least one filter exists.
        /// </summary>
        public eMIROLIX_DataSetFilterType FilterType
        {
            get
            {
                return this.m_eFilterType;
            }
            set
            {
                this.m_eFilterType = value;
            }
        }

        /// <summary>
        /// Getter-only, but the returned list is mutable, and adding to it is how filters get into
        /// the message.
        /// </summary>
        public List<MIROLIX_SyncProcessFilter> SyncFilters
        {
            get
            {
                if (this.m_pSyncFilters == null)
                {
                    this.m_pSyncFilters = new List<MIROLIX_SyncProcessFilter>();
                }
                return this.m_pSyncFilters;
            }
        }
        #endregion Public properties

        #region Public methods
        /// <summary>
        /// Every SyncFields column must be found by name in DataRows. A missing one makes the
        /// column indexer return null, and the resulting exception is logged and gives false. The
        /// output nests md &gt; opts &gt; prof_id, proc_id, s_idx, re, filters, flds, recs.
        /// </summary>
        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                XmlWriter xmlMessage = this._openAndWriteMsgPrefix(false);

                xmlMessage.WriteStartElement("md");

                xmlMessage.WriteStartElement("opts");

                xmlMessage.WriteElementString("prof_id", this.ProfileId.ToString());
                xmlMessage.WriteElementString("proc_id", this.SessionIndex.ToString());
                xmlMessage.WriteElementString("s_idx", this.SessionIndex.ToString());
                xmlMessage.WriteElementString("re", this.IsRecordEdit.ToString());

                // Writes nothing when there are no filters, so on receipt FilterType and the
                // filter list keep their earlier state.
                this._addFiltersToMessage(xmlMessage);

                xmlMessage.WriteStartElement("flds");
                foreach (DataColumn fld in this.SyncFields)
                {
                    int nFldIndex = -1;
                    xmlMessage.WriteStartElement("fn");
                    // Example: a column Qty at ordinal 4 with fieldindex 7 goes out as <fn
                    // f_idx="7">Qty</fn>; without the property it would be f_idx="4".
                    if (this.DataRows.Columns[fld.ColumnName].ExtendedProperties != null
                        && this.DataRows.Columns[fld.ColumnName].ExtendedProperties.Contains("fieldindex"))
                    {
                        nFldIndex = (int)this.DataRows.Columns[fld.ColumnName].ExtendedProperties["fieldindex"];
                    }
                    else
                    {
                        nFldIndex = this.DataRows.Columns[fld.ColumnName].Ordinal;
                    }
                    xmlMessage.WriteAttributeString("f_idx", nFldIndex.ToString());
                    //if this is an update field, then mark it to the server doesn't have to figure it out
                    bool bIsUpdateKey = false;
                    // Linear scan by column name. Several matches still just leave the flag true.
                    foreach (DataColumn updFld in this.UpdateFields)
                    {
                        if (updFld.ColumnName.Equals(fld.ColumnName))
                        {
                            bIsUpdateKey = true;
                        }
                    }
                    if (bIsUpdateKey)
                    {
                        // An update field is flagged as either delkey or key, never both, with the
                        // value "True".
                        if (this.DeleteByUpdateFields)
                        {
                            xmlMessage.WriteAttributeString("delkey", bIsUpdateKey.ToString());
                        }
                        else
                        {
                            xmlMessage.WriteAttributeString("key", bIsUpdateKey.ToString());
                        }
                    }
                    xmlMessage.WriteString(fld.ColumnName);
                    xmlMessage.WriteEndElement();
                }
                xmlMessage.WriteEndElement();

                xmlMessage.WriteStartElement("recs");

                // AppendIfNotFound goes out here as "True"/"False" but in the filters element as 1
                // or 0. _processSyncFiltersElement accepts both "1" and "true" in any case.
                xmlMessage.WriteAttributeString("recsinmsg", this.RecordsInMessage.ToString());
                xmlMessage.WriteAttributeString("rc", this.TotalRecords.ToString());
                xmlMessage.WriteAttributeString("apndnotfnd", this.AppendIfNotFound.ToString());

                // One rec per row, holding an optional updatefields block and then one fld per
                // included sync field.
                foreach (DataRow row in this.DataRows.Rows)
                {
                    if (row == null)
                    {
                        continue;
                    }
                    xmlMessage.WriteStartElement("rec");
                    // WriteRaw inserts the line break verbatim, so each record and field starts on
                    // its own line; it adds only whitespace text.
                    xmlMessage.WriteRaw("\r\n");
                    DataColumn colFld = null;
                    int nFldOrdinal = 0;
                    string sValue = "";

                    //write out the update fields
                    if (this.UpdateFields.Count > 0)
                    {
                        // Written only when update fields exist. Each key gets a fld with its
                        // f_idx and the row's value for that column.
                        xmlMessage.WriteStartElement("updatefields");
                        foreach (DataColumn updFld in this.UpdateFields)
                        {
                            // Reset for every key so a key that is not a column sends no value of
                            // the previous one.
                            sValue = "";
                            // Example: a key column whose fieldindex is -1 also goes out as
                            // f_idx="-1" with an empty value, because the row value is read only
                            // for an index of 0 or more.
                            nFldOrdinal = -1;
                            colFld = this.DataRows.Columns[updFld.ColumnName];
                            if (colFld != null)
                            {
                                if (this.DataRows.Columns[colFld.ColumnName].ExtendedProperties.Contains("fieldindex"))
                                {
                                    nFldOrdinal = (int)this.DataRows.Columns[colFld.ColumnName].ExtendedProperties["fieldindex"];
                                }
                                else
                                {
                                    nFldOrdinal = colFld.Ordinal;
                                }
                            }
                            if (nFldOrdinal >= 0)
                            {
                                // The as cast yields null for DBNull or any non-string value.
                                // Unlike the sync-field branch below, null is not turned into an
                                // empty string here.
                                sValue = row[colFld] as string;
                            }
                            xmlMessage.WriteStartElement("fld");
                            xmlMessage.WriteAttributeString("f_idx", nFldOrdinal.ToString());
                            xmlMessage.WriteString(sValue);
                            xmlMessage.WriteEndElement();
                        }
                        xmlMessage.WriteEndElement();
                    }

                    // Fields lacking "includeinmerge" set to true are skipped; the comments
                    // below explain why they stay in the list.
                    foreach (DataColumn fld in this.SyncFields)
                    {
                        // Reset for each field, so a skipped field never carries the previous
                        // index or text.
                        sValue = "";
                        nFldOrdinal = -1;
                        colFld = this.DataRows.Columns[fld.ColumnName];
                        if (colFld != null)
                        {
                            //A bit of an odd case, but if this field isn't supposed to be in the merge, don't merge it!
                            //Some fields are in the sync fields just so we can continue to track them for purposes of sessioning
                            if (this.DataRows.Columns[fld.ColumnName].ExtendedProperties.Contains("fieldindex"))
                            {
                                nFldOrdinal = (int)this.DataRows.Columns[fld.ColumnName].ExtendedProperties["fieldindex"];
                            }
                            else
                            {
                                nFldOrdinal = colFld.Ordinal;
                            }
                            // Columns built by _processFieldsElement get only fieldindex, so in a
                            // table built from a received message no field has includeinmerge, and
                            // every field is skipped here.
                            if (!this.DataRows.Columns[fld.ColumnName].ExtendedProperties.Contains("includeinmerge")
                                || !((bool)this.DataRows.Columns[fld.ColumnName].ExtendedProperties["includeinmerge"]))
                            {
                                continue;
                            }
                        }

                        // Text is the default when the column has no datatype property.
                        eMIROLIX_ColExtendedProps_TPDataTypes eDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                        if (colFld.ExtendedProperties.Contains("datatype"))
                        {
                            eDataType = (eMIROLIX_ColExtendedProps_TPDataTypes)colFld.ExtendedProperties["datatype"];
                        }
                        // Signature and Image columns are written by _addBlobToMessage instead of
                        // as a plain fld.
                        if (eDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Signature
                            || eDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Image)
                        {
                            this._addBlobToMessage(xmlMessage, row, colFld);
                        }
                        else
                        {
                            // DBNull or a non-string value becomes an empty fld element.
                            sValue = row[colFld] as string;
                            if (sValue == null)
                            {
                                sValue = "";
                            }
                            xmlMessage.WriteStartElement("fld");
                            xmlMessage.WriteAttributeString("f_idx", nFldOrdinal.ToString());

                            // If the writer rejects the text, for example because of characters
                            // XML cannot carry, the literal "bad data" is sent in its place.
                            try
                            {
                                xmlMessage.WriteString(sValue);
                            }
                            catch
                            {
                                xmlMessage.WriteString("bad data");
                            }

                            xmlMessage.WriteEndElement();
                        }
                        xmlMessage.WriteRaw("\r\n");
                    }
                    xmlMessage.WriteEndElement();
                    xmlMessage.WriteRaw("\r\n");
                }
                // Closes recs, then opts and md below; these end calls must mirror the start calls
                // above.
                xmlMessage.WriteEndElement();
                xmlMessage.WriteRaw("\r\n");

                xmlMessage.WriteEndElement();

                xmlMessage.WriteEndElement();

                this._writeMsgSuffixAndClose(xmlMessage);
                resetStream();

                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes nothing for an empty list. flt_type and flt_op go out as the enums' numeric
        /// values through GetHashCode, and Enum.Parse on the receiving side accepts such number
        /// strings. AppendIfNotFound is sent as 1 or 0, the values Boolean.GetHashCode gives for
        /// true and false.
        /// </summary>
        protected void _addFiltersToMessage(XmlWriter xmlMessage)
        {
            //Add the filter options
            if (this.SyncFilters != null && this.SyncFilters.Count > 0)
            {
                xmlMessage.WriteStartElement("filters");
                xmlMessage.WriteAttributeString("flt_type", this.FilterType.GetHashCode().ToString());
                xmlMessage.WriteAttributeString("apndnotfnd", this.AppendIfNotFound.GetHashCode().ToString());
                foreach (MIROLIX_SyncProcessFilter fltr in this.SyncFilters)
                {
                    xmlMessage.WriteStartElement("filter");
                    xmlMessage.WriteAttributeString("prof_id", fltr.ProfileId.ToString());
                    xmlMessage.WriteAttributeString("proc_id", fltr.ProcessId.ToString());
                    xmlMessage.WriteAttributeString("flt_id", fltr.FilterId.ToString());
                    xmlMessage.WriteAttributeString("f_idx", fltr.FieldIndex.ToString());
                    xmlMessage.WriteAttributeString("flt_op", fltr.ComparisonOperator.GetHashCode().ToString());
                    // FilterValue is the element text; the ids, field index and operator travel as
                    // attributes.
                    xmlMessage.WriteString(fltr.FilterValue);
                    xmlMessage.WriteEndElement();
                }
                xmlMessage.WriteEndElement();
            }
        }
        /// <summary>
        /// Scans every node of XMLReader instead of following a fixed path, so the known elements
        /// may appear in any order and each is handled where it is met. Unknown elements are passed
        /// over.
        /// </summary>
        public override bool processMessage()
        {
            // True once the whole message is read and the filters, fields and records parsed.
            bool bSuccess = false;
            try
            {
                if (this.TPSyncClient != null)
                {
                    this.TPSyncClient.NextExpectedMessage = null;
                }
                // Starts true and is ANDed with each sub-parser's result, so one failing filters,
                // flds or recs section gives false. Bad scalar values only fall back and do not
                // affect it.
                bool bParsed = true;
                while (this.XMLReader.Read())
                {
                    switch (this.XMLReader.NodeType)
                    {
                        case XmlNodeType.Element:
                            {
                                if (this.XMLReader.Name.Equals("s_idx"))
                                {
                                    try
                                    {
                                        // ReadString returns the element's text. Convert.ToInt32
                                        // throws on empty or non-numeric text, and the session
                                        // index becomes -1.
                                        string sSessionIndex = this.XMLReader.ReadString();
                                        this.SessionIndex = Convert.ToInt32(sSessionIndex);
                                    }
                                    catch
                                    {
                                        this.SessionIndex = -1;
                                    }
                                }
                                else if (this.XMLReader.Name.Equals("re"))
                                {
                                    try
                                    {
                                        string sIsRecordEdit = this.XMLReader.ReadString();
                                        // Convert.ToBoolean accepts "True" or "false" in any case,
                                        // matching what createMessage writes; anything else falls
                                        // back to false.
                                        this.IsRecordEdit = Convert.ToBoolean(sIsRecordEdit);
                                    }
                                    catch
                                    {
                                        this.IsRecordEdit = false;
                                    }
                                }
                                else if (this.XMLReader.Name.Equals("filters"))
                                {
                                    // The sub-parsers advance this same reader, so the loop
                                    // resumes wherever they stop.
                                    bParsed &= this._processSyncFiltersElement(this.XMLReader);
                                }
                                else if (this.XMLReader.Name.Equals("flds"))
                                {
                                    bParsed &= this._processFieldsElement(this.XMLReader);
                                }
                                else if (this.XMLReader.Name.Equals("recs"))
                                {
                                    bParsed &= this._processRecordsElement(this.XMLReader);
                                }
                                else if (this.XMLReader.Name.Equals("prof_id"))
                                {
                                    try
                                    {
                                        string sProfileId = this.XMLReader.ReadString();
                                        // A parse failure gives -1, not the field default of 1;
                                        // proc_id below behaves the same way.
                                        this.ProfileId = Convert.ToInt32(sProfileId);
                                    }
                                    catch
                                    {
                                        this.ProfileId = -1;
                                    }
                                }
                                else if (this.XMLReader.Name.Equals("proc_id"))
                                {
                                    try
                                    {
                                        string sProcId = this.XMLReader.ReadString();
                                        this.ProcessId = Convert.ToInt32(sProcId);
                                    }
                                    catch
                                    {
                                        this.ProcessId = -1;
                                    }
                                }
                            }
                            break;
                    }
                }
                bSuccess = bParsed;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            // The raw message is logged at Verbose level whether or not parsing succeeded.
            this.writeToErrorLog(this.getRawMessageAsString(), eMIROLIX_SSLoggingLevel.Verbose);
            return bSuccess;
        }//End of method processMessage()

        /// <summary>
        /// The reader must stand on the flds element, otherwise the method returns false and
        /// changes nothing. processMessage passes this.XMLReader, so the attribute read below uses
        /// the same reader as xmlFields.
        /// </summary>
        private bool _processFieldsElement(XmlTextReader xmlFields)
        {
            bool bSuccess = false;
            try
            {
                if (xmlFields == null)
                {
                    return false;
                }
                if (!xmlFields.Name.Equals("flds"))
                {
                    return false;
                }

                // DataRows is replaced by a new empty table, which discards any columns and rows
                // it held; each fn then becomes one column.
                this.DataRows = new DataTable();
                string sFldName;
                bool bMoreFlds;
                // ReadToFollowing finds the first fn and ReadToNextSibling each next one at that
                // level. The loop ends when no further fn sibling exists.
                for (bMoreFlds = xmlFields.ReadToFollowing("fn"); bMoreFlds; bMoreFlds = xmlFields.ReadToNextSibling("fn"))
                {
                    if (!bMoreFlds)
                    {
                        break;
                    }
                    string sIndex = this.XMLReader.GetAttribute("f_idx");
                    int nFldIndex = -1;
                    try
                    {
                        // Int32.Parse throws on a missing attribute (null) or non-numeric text,
                        // and -1 is then stored as the fieldindex.
                        nFldIndex = Int32.Parse(sIndex);
                    }
                    catch (Exception)
                    {
                        nFldIndex = -1;
                    }

                    // Example: <fn f_idx="3">Qty</fn> adds column Qty with fieldindex 3. An empty
                    // name gets a generated default column name. A repeated name throws, which is
                    // logged and gives false.
                    sFldName = xmlFields.ReadString();
                    DataColumn fld = this.DataRows.Columns.Add(sFldName);
                    fld.ExtendedProperties.Add("fieldindex", nFldIndex);
                }

                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }

        /// <summary>
        /// Reads the attributes of the filters element the reader stands on, then builds one
        /// MIROLIX_SyncProcessFilter per filter element. Each filter is appended to SyncFilters
        /// without the list being cleared first.
        /// </summary>
        private bool _processSyncFiltersElement(XmlTextReader xmlFilters)
        {
            bool bSuccess = false;
            try
            {
                if (xmlFilters == null)
                {
                    return bSuccess;
                }

                string sValue;

                //filter type
                try
                {
                    // A missing attribute makes Enum.Parse throw on null, which gives AND. A
                    // number string such as "1" parses even if no named member has that value.
                    string sFilterType = this.XMLReader.GetAttribute("flt_type");
                    this.m_eFilterType = (eMIROLIX_DataSetFilterType)Enum.Parse(typeof(eMIROLIX_DataSetFilterType), sFilterType);
                }
                catch
                {
                    this.m_eFilterType = eMIROLIX_DataSetFilterType.AND;
                }

                //append if not found
                try
                {
                    // Only ever sets true, for "1" or "true" in any case. "0", "false" or a
                    // missing attribute leave AppendIfNotFound as it was.
                    string sAppendIfNotFound = this.XMLReader.GetAttribute("apndnotfnd");
                    if (sAppendIfNotFound != null)
                    {
                        if (sAppendIfNotFound.Equals("1")
                            || sAppendIfNotFound.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                        {
                            this.AppendIfNotFound = true;
                        }
                    }
                }
                catch
                {
                    this.AppendIfNotFound = false;
                }

                bool bMoreFilters;
                // Each pass reads the current filter's attributes before ReadString consumes its
                // text and the reader moves on to the next sibling filter.
                for (bMoreFilters = this.XMLReader.ReadToFollowing("filter"); bMoreFilters; bMoreFilters = this.XMLReader.ReadToNextSibling("filter"))
                {
                    if (!bMoreFilters)
                    {
                        break;
                    }

                    //profile id
                    string sProfileId = this.XMLReader.GetAttribute("prof_id");
                    int nProfileId = -1;
                    try
                    {
                        // Each id falls back to -1 when its attribute is missing or not an
                        // integer.
                        nProfileId = Int32.Parse(sProfileId);
                    }
                    catch (Exception)
                    {
                        nProfileId = -1;
                    }

                    //process id
                    string sProcessId = this.XMLReader.GetAttribute("proc_id");
                    int nProcessId = -1;
                    try
                    {
                        nProcessId = Int32.Parse(sProcessId);
                    }
                    catch (Exception)
                    {
                        nProcessId = -1;
                    }
                    //filter id
                    string sFilterId = this.XMLReader.GetAttribute("flt_id");
                    int nFilterId = -1;
                    try
                    {
                        nFilterId = Int32.Parse(sFilterId);
                    }
                    catch (Exception)
                    {
                        nFilterId = -1;
                    }
                    //comparison operator
                    sValue = this.XMLReader.GetAttribute("flt_op");
                    // Equal is the fallback when flt_op is missing or does not parse.
                    eMIROLIX_ComparisonOperator eCompare = eMIROLIX_ComparisonOperator.Equal;
                    try
                    {
                        eCompare = (eMIROLIX_ComparisonOperator)Enum.Parse(typeof(eMIROLIX_ComparisonOperator), sValue);
                    }
                    catch (Exception)
                    {
                        eCompare = eMIROLIX_ComparisonOperator.Equal;
                    }
                    //field index
                    string sFltOrdinal = this.XMLReader.GetAttribute("f_idx");
                    int nFltOrdinal = -1;
                    try
                    {
                        nFltOrdinal = Int32.Parse(sFltOrdinal);
                    }
                    catch (Exception)
                    {
                        nFltOrdinal = -1;
                    }

                    //value
                    sValue = this.XMLReader.ReadString();

                    MIROLIX_SyncProcessFilter fltCurrent = new MIROLIX_SyncProcessFilter();
                    fltCurrent.FilterValue = sValue;
                    fltCurrent.ProfileId = nProfileId;
                    fltCurrent.ProcessId = nProcessId;
                    fltCurrent.FilterId = nFilterId;
                    fltCurrent.FieldIndex = nFltOrdinal;
                    fltCurrent.ComparisonOperator = eCompare;
                    this.SyncFilters.Add(fltCurrent);
                }
                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                this.writeExceptionToLog(ex);
            }
            return bSuccess;
        }
        #endregion Public methods

        #region Protected methods
        #endregion Protected methods

        #region Private methods
        #endregion Private methods
    }//************ End of TPC_Msg_LivePostRecord class ************
}//****************** End of MIROLIX.TracerPlus.IO.Core namespace ******************
