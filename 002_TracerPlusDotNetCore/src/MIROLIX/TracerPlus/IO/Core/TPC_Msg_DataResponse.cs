
/*
 * Builds and parses a data-response message as XML: createMessage writes an md element holding an
 * opts block of six option values followed, still inside opts, by a flds list with one fn element
 * per SyncTable column, and processMessage reads that same layout back. Column metadata travels
 * through each DataColumn's ExtendedProperties under the keys fieldindex and datatype, which
 * addSyncField sets and createMessage reads. processMessage fills the properties and SyncTable
 * from the reader, so a received message leaves the column names, indexes and types in SyncTable
 * for the caller.
 */
namespace MIROLIX.TracerPlus.IO.Core
{
    using System;
    using System.Data;
    using System.Linq;
    using MIROLIX.Net.Core;
    using MIROLIX.Data.Constants;
    using MIROLIX.Helpers.Core;

    public class TPC_Msg_DataResponse : TPC_Msg_Base
    {
        private eTPC_TPDataTableType m_eTPDataTableType;
        private bool m_bRecordCountOnly;
        private int m_nRecordsPerMsg;
        private int m_nTotalRecords;
        private int m_nExpectedMsgs;
        private DataTable m_pDataTable;
        /// <summary>
        /// -1 is both the initial value and the fallback processMessage uses when s_idx cannot be
        /// read.
        /// </summary>
        private int m_nSessionIndex = -1;
        /// <summary>
        /// -1 is both the initial value and the fallback processMessage uses when dd_idx cannot be
        /// read.
        /// </summary>
        private int m_nDDFieldIndex = -1;

        public TPC_Msg_DataResponse(ITPC_MsgHandler pOwner)
            : base(pOwner)
        {
            MessageType = eTPC_MsgType.Data;
            MessageID = eTPC_MsgID.ResponseData;
        }

        public Boolean RecordCountOnly
        {
            get { return m_bRecordCountOnly; }
            set { m_bRecordCountOnly = value; }
        }

        public int TotalRecords
        {
            get { return m_nTotalRecords; }
            set { m_nTotalRecords = value; }
        }

        public int RecordsPerMsg
        {
            get { return m_nRecordsPerMsg; }
            set { m_nRecordsPerMsg = value; }
        }

        public eTPC_TPDataTableType TPDataTableType
        {
            get { return m_eTPDataTableType; }
            set { m_eTPDataTableType = value; }
        }

        public int SessionIndex
        {
            get { return m_nSessionIndex; }
            set { m_nSessionIndex = value; }
        }

        public int DropDownFieldIndex
        {
            get { return m_nDDFieldIndex; }
            set { m_nDDFieldIndex = value; }
        }

        /// <summary>
        /// The table is created on first access, so callers never get null; only its columns, not
        /// rows, are written or read by this message.
        /// </summary>
        public DataTable SyncTable
        {
            get
            {
                if (m_pDataTable == null)
                {
                    m_pDataTable = new DataTable();
                }
                return m_pDataTable;
            }
        }

        /// <summary>
        /// Adds a column only if no column of that name exists yet, so a repeated name keeps its
        /// first index and type; the two extended properties set here are what createMessage later
        /// writes as f_idx and dtype.
        /// </summary>
        public void addSyncField(string sFieldName, int nFieldIndex, eMIROLIX_ColExtendedProps_TPDataTypes eType)
        {
            if (SyncTable.Columns.Contains(sFieldName))
            {
                return;
            }
            DataColumn newColumn = new DataColumn();

            newColumn.ColumnName = sFieldName;
            newColumn.ExtendedProperties.Add("fieldindex", nFieldIndex);
            newColumn.ExtendedProperties.Add("datatype", eType);
            SyncTable.Columns.Add(newColumn);
        }

        public override bool createMessage()
        {
            bool bSuccess = false;
            try
            {
                var pioWriter = _openAndWriteMsgPrefix();
                pioWriter.WriteStartElement("md");

                //put options
                pioWriter.WriteStartElement("opts");
                // The enum goes out as an integer string; processMessage turns it back with
                // Convert.ToInt32 and a cast.
                pioWriter.WriteElementString("dttype", this.TPDataTableType.GetHashCode().ToString());
                pioWriter.WriteElementString("s_idx", this.SessionIndex.ToString());
                pioWriter.WriteElementString("dd_idx", this.DropDownFieldIndex.ToString());
                // bool.ToString writes True or False, which processMessage reads back through
                // StringToBool with false as the default.
                pioWriter.WriteElementString("rcnt_only", this.RecordCountOnly.ToString());
                pioWriter.WriteElementString("ttlrecs", TotalRecords.ToString());
                pioWriter.WriteElementString("recs_pmsg", RecordsPerMsg.ToString());

                // put all the fields out
                pioWriter.WriteStartElement("flds");

                foreach (DataColumn col in SyncTable.Columns)
                {
                    pioWriter.WriteStartElement("fn");
                    // Columns not added through addSyncField lack the extended properties, so
                    // their position in the table is used as the index, e.g. the third column gets
                    // f_idx 2.
                    if (col.ExtendedProperties.Contains("fieldindex"))
                    {
                        int nFieldIndex = (int)col.ExtendedProperties["fieldindex"];
                        pioWriter.WriteAttributeString("f_idx", nFieldIndex.ToString());
                    }
                    else
                    {
                        pioWriter.WriteAttributeString("f_idx", col.Ordinal.ToString());
                    }

                    eMIROLIX_ColExtendedProps_TPDataTypes eType;

                    eType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                    // Without a stored type, dtype is written as the literal 0 instead of
                    // converting the Text value assigned above.
                    if (col.ExtendedProperties.Contains("datatype"))
                    {
                        eType = (eMIROLIX_ColExtendedProps_TPDataTypes)col.ExtendedProperties["datatype"];
                        pioWriter.WriteAttributeString("dtype", eType.GetHashCode().ToString());
                    }
                    else
                    {
                        pioWriter.WriteAttributeString("dtype", "0");
                    }
                    pioWriter.WriteString(col.ColumnName);
                    pioWriter.WriteEndElement();
                }

                pioWriter.WriteEndElement();  // fields
                pioWriter.WriteEndElement();  // options
                pioWriter.WriteEndElement();  // message data
                _writeMsgSuffixAndClose(pioWriter);
                // base.createMessage runs only after the suffix is written and the writer closed;
                // any exception before that is logged and the method returns false.
                base.createMessage();
                bSuccess = true;
            }
            catch (Exception pEx)
            {
                bSuccess = false;
                writeExceptionToLog(pEx);
            }
            return bSuccess;
        }

        public override bool processMessage()
        {
            bool bSuccess = false;
            try
            {

                // Clearing the expected message first means the client expects nothing further
                // even if parsing fails below.
                if (this.TPSyncClient != null)
                {
                    TPSyncClient.NextExpectedMessage = null;
                }
                // Each ReadToFollowing only runs while the previous one succeeded, so a missing
                // msg, md or opts leaves bSuccess false and skips option and field parsing.
                bSuccess = XMLReader.ReadToFollowing("msg");
                if (bSuccess)
                {
                    bSuccess = XMLReader.ReadToFollowing("md");
                }

                if (bSuccess)
                {
                    bSuccess = XMLReader.ReadToFollowing("opts");
                }

                //Extract options
                if (bSuccess)
                {
                    bSuccess = XMLReader.ReadToFollowing("dttype");
                }
                if (bSuccess)
                {
                    // ReadElementString consumes the element and leaves the reader on the next
                    // node, which is why each following option is read directly by name without a
                    // search.
                    string sType = XMLReader.ReadElementString("dttype");
                    // Each option is parsed in its own try, so one missing or malformed value
                    // falls back to its default (Session, -1, -1, false, 0, 0) without failing the
                    // message; ReadElementString throws when the current element has a different
                    // name, which lands in the same catch.
                    try
                    {
                        TPDataTableType = (eTPC_TPDataTableType)Convert.ToInt32(sType);
                    }
                    catch
                    {
                        TPDataTableType = eTPC_TPDataTableType.Session;
                    }
                    try
                    {
                        string sSessionIdx = XMLReader.ReadElementString("s_idx");
                        SessionIndex = Convert.ToInt32(sSessionIdx);
                    }
                    catch
                    {
                        SessionIndex = -1;
                    }
                    try
                    {
                        string sDDFieldIndex = XMLReader.ReadElementString("dd_idx");
                        DropDownFieldIndex = Convert.ToInt32(sDDFieldIndex);
                    }
                    catch
                    {
                        DropDownFieldIndex = -1;
                    }
                    try
                    {
                        string sRecordCountOnly = XMLReader.ReadElementString("rcnt_only");
                        RecordCountOnly = MIROLIX_GenHelper_Core.StringToBool(sRecordCountOnly, false);
                    }
                    catch
                    {
                        RecordCountOnly = false;
                    }
                    try
                    {
                        string sTotalRecords = XMLReader.ReadElementString("ttlrecs");
                        TotalRecords = Convert.ToInt32(sTotalRecords);
                    }
                    catch
                    {
                        TotalRecords = 0;
                    }

                    try
                    {
                        string sRecordsPerMsg = XMLReader.ReadElementString("recs_pmsg");
                        RecordsPerMsg = Convert.ToInt32(sRecordsPerMsg);
                    }
                    catch
                    {
                        RecordsPerMsg = 0;
                    }
                }

                // After the last option the reader may already sit on flds; searching again in
                // that case would move past it to a later flds or fail.
                if (bSuccess && !XMLReader.Name.Equals("flds"))
                {
                    bSuccess = XMLReader.ReadToFollowing("flds");
                }

                // now get the fields out
                string sValue;
                string sIndex;
                string sTypeValue;
                // nIndex is declared once outside the loop, so a fn element without f_idx is added
                // with the index of the previous field, or -1 for the first one.
                int nIndex = -1;
                eMIROLIX_ColExtendedProps_TPDataTypes eType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                if (bSuccess)
                {
                    // ReadToNextSibling steps across the fn elements inside flds; the loop ends
                    // when no further sibling fn exists.
                    for (bool bLoop = XMLReader.ReadToFollowing("fn"); bLoop; bLoop = XMLReader.ReadToNextSibling("fn"))
                    {
                        eType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                        if (XMLReader.AttributeCount > 0)
                        {
                            sTypeValue 	= XMLReader.GetAttribute("dtype");
                            if (sTypeValue != null)
                            {
                                // Unlike the options, a non-numeric dtype or f_idx throws out to
                                // the outer catch, so the whole message returns false while the
                                // fields already added stay in SyncTable.
                                int nTypeValue 		= int.Parse(sTypeValue);
                                eType	= (eMIROLIX_ColExtendedProps_TPDataTypes)nTypeValue;
                            }
                            else
                            {
                                eType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                            }
                            sIndex = XMLReader.GetAttribute("f_idx");
						    if (sIndex != null)
						    {
						        nIndex = int.Parse(sIndex);
						    }
						}
                        // ReadString returns the element's text, the column name, which
                        // addSyncField ignores if a column of that name is already present.
                        sValue = XMLReader.ReadString();
                        addSyncField(sValue,nIndex,eType);
                    }
                }
            }
            catch (Exception pEx)
            {
                bSuccess = false;
                writeExceptionToLog(pEx);
            }
            return bSuccess;
        }
    }
}
