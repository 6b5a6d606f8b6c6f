/*
 * Talks to the sync host over TCP, both for one-shot live requests and for a full profile sync.
 * Every public call goes through _connect, which opens the socket within a timeout and logs in,
 * and ends in _disconnect, which logs out and drops the socket. An instance therefore holds at
 * most one connection in m_pTcpClient and m_pStream, and its calls must not overlap. Messages go
 * out through _send, which writes a header and then the body; they come in through
 * getNextMessageFromStream, where the header fills NextExpectedMessage with the body it announces.
 * The sync also reads and writes local session rows through the database context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

using MIROLIX.Data;
using MIROLIX.Data.Constants;
using MIROLIX.Data.Core;
using MIROLIX.IO.Core;
using MIROLIX.Logging.Core;
using MIROLIX.Net.Core;
using MIROLIX.TracerPlus.IO.Core;
using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.TPCore;

namespace MIROLIX.TracerPlus.Connect.Core
{
    /// <summary>
    /// Client side of the sync host protocol, used for live mode requests and for a profile sync.
    /// Every message goes out as a fixed-length header followed by the message it announces, and
    /// comes back the same way. Each call opens its own connection and logs in first; when the
    /// host cannot be reached the live calls return null, false or -1 so that callers fall back to
    /// the local data.
    ///
    /// Live calls (proc_id carries the session index, as the post message does):
    ///     post / update   TPC_Msg_LivePostRecord    -> TPC_Msg_OK
    ///     delete          TPC_Msg_LiveDeleteRecord  -> TPC_Msg_OK
    ///     record count    TPC_Msg_LiveRecordCount   -> TPC_Msg_LiveRecordCount (ttlrecs)
    ///     select          TPC_Msg_LiveSelectRecord  -> TPC_Msg_DataRecords
    /// Sync: TPC_Msg_SyncRequest -> TPC_Msg_BeginSyncResponse, then the host sends one
    /// TPC_Msg_DataRequest per process. For ToServer the device answers with a TPC_Msg_DataResponse
    /// and its records in TPC_Msg_DataRecords, each acknowledged with TPC_Msg_OK; for FromServer the
    /// host sends its records and the device acknowledges each TPC_Msg_DataRecords with TPC_Msg_OK.
    /// The host ends with TPC_Msg_SyncComplete, which the device answers with its own.
    /// </summary>
    public class MIROLIX_TPConnect_Client : ITPC_MsgHandler
    {
        #region Constants
        /// <summary>
        /// This limit applies only to the TCP connect in _connect; the login and every later read
        /// and write use INT_READ_TIMEOUT_MS.
        /// </summary>
        private const int INT_CONNECT_TIMEOUT_MS = 3000;
        /// <summary>
        /// Applied to both receive and send on the socket. A read that waits longer throws, and
        /// getNextMessageFromStream turns that into a null message.
        /// </summary>
        private const int INT_READ_TIMEOUT_MS = 5000;
        /// <summary>
        /// Session model properties are named Field1, Field2 and so on. These are one-based names
        /// for zero-based field indexes, so index 0 maps to Field1.
        /// </summary>
        private const string STR_FIELDNAME_PREFIX = "Field";
        #endregion Constants

        #region Member Variables
        /// <summary>
        /// Null when the parameterless constructor is used. _doSync then returns false at once,
        /// while the live calls never touch the context.
        /// </summary>
        private readonly TPUserDataDbContext m_pDbContext;
        private TcpClient m_pTcpClient;
        private NetworkStream m_pStream;
        /// <summary>
        /// Set only after an approved login, so _disconnect sends a logout only when the host
        /// accepted the login.
        /// </summary>
        private bool m_bLoggedIn = false;
        /// <summary>
        /// The header's processMessage fills this with the empty message its bytes announce.
        /// getNextMessageFromStream clears it before each read, so an old message is never filled
        /// again.
        /// </summary>
        private TPC_Msg_Base m_pNextExpectedMsg;
        #endregion Member Variables

        #region Constructors
        public MIROLIX_TPConnect_Client()
        {
        }

        public MIROLIX_TPConnect_Client(TPUserDataDbContext pDbContext)
        {
            m_pDbContext = pDbContext;
        }
        #endregion Constructors

        #region Properties
        public MIROLIX_EventLogger EventLogger { get; set; }
        public string HostAddressAsString { get; set; }
        public int HostPort { get; set; }
        public int ProfileID { get; set; } = -1;
        public TP_Configuration ClientConfig { get; set; }
        public SyncFilterProps[] DynamicFilterProps { get; set; }
        public bool BlobsBase64PresetFromDb { get; set; }

        /// <summary>
        /// Total count of records matching the last live select, as reported by the host.
        /// </summary>
        public int LastTotalRecCount { get; private set; } = -1;

        /// <summary>
        /// Whether the records of the last live select came with key (update) fields.
        /// </summary>
        public bool LastSelectHasKeyfields { get; private set; } = false;
        #endregion Properties

        #region ITPC_MsgHandler
        public TPC_Msg_Base NextExpectedMessage
        {
            get
            {
                return m_pNextExpectedMsg;
            }
            set
            {
                m_pNextExpectedMsg = value;
            }
        }

        /// <summary>
        /// A client runs no socket server.
        /// </summary>
        public MIROLIX_SocketServer SocketServer
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Sends an already created message, preceded by the header announcing it.
        /// </summary>
        public bool sendData(TPC_Msg_Base pMsg)
        {
            bool bSent = false;
            try
            {
                // _send runs createMessage before calling this, so the body bytes written below
                // already exist when the header for them is built.
                TPC_Msg_Header pHeader = pMsg.createHeaderMessage();
                // With no open stream, either before _connect or after _disconnect, nothing is
                // written and false is returned.
                if (pHeader != null && m_pStream != null)
                {
                    // The header goes first and the body second, flushed together; the receiver
                    // reads the header to learn which message follows.
                    m_pStream.Write(pHeader.RawStreamData.ToArray());
                    m_pStream.Write(pMsg.RawStreamData.ToArray());
                    m_pStream.Flush();
                    bSent = true;
                }
            }
            catch (Exception e)
            {
                _logException(e);
            }
            return bSent;
        }

        /// <summary>
        /// Reads a header, lets it create the message it announces, then reads and parses exactly
        /// that many bytes into it. Returns null on timeout, a closed connection or an unknown
        /// header.
        /// </summary>
        public TPC_Msg_Base getNextMessageFromStream()
        {
            TPC_Msg_Base pMsg = null;
            try
            {
                TPC_Msg_Header pHeader = new TPC_Msg_Header(this);
                pHeader.EventLogger = EventLogger;
                // Cleared so that a header which creates no message leaves this null, and reading
                // stops here instead of reusing the previous message.
                NextExpectedMessage = null;

                // pHeader.Length is the fixed header size. ReadExactly blocks until that many
                // bytes arrive, and throws at end of stream or when the read timeout passes.
                byte[] aHeader = new byte[pHeader.Length];
                m_pStream.ReadExactly(aHeader, 0, aHeader.Length);

                // Processing the header sets NextExpectedMessage through this handler. Loading,
                // processing and a non-null message must all succeed before any body bytes are
                // read.
                if (pHeader.load(aHeader, aHeader.Length) && pHeader.processMessage() && NextExpectedMessage != null)
                {
                    pMsg = NextExpectedMessage;
                    // The message's Length sizes the body read; reading any other count would put
                    // every later message on the stream out of step.
                    byte[] aBody = new byte[pMsg.Length];
                    m_pStream.ReadExactly(aBody, 0, aBody.Length);
                    pMsg.load(aBody, aBody.Length);
                    // The caller judges the message by its type and content.
                    pMsg.processMessage();
                }
            }
            catch (Exception e)
            {
                _logException(e);
                // Any failure, including a timeout in the middle of a body, gives null. Null ends
                // the sync loop, and live callers then have no reply.
                pMsg = null;
            }
            return pMsg;
        }
        #endregion ITPC_MsgHandler

        #region Live Mode
        /// <summary>
        /// Posts one record to the host. Returns true only when the host answers with an OK
        /// message; any other reply, no reply or an exception gives false.
        /// </summary>
        public bool doLiveModePost(int nSessionIndex, Session pRecord, List<Blob> aBlobs)
        {
            bool bPosted = false;
            try
            {
                TPC_Msg_LivePostRecord pMsg = _createPostMessage(nSessionIndex, pRecord, aBlobs);
                bPosted = _doLiveRequest(pMsg) is TPC_Msg_OK;
            }
            catch (Exception e)
            {
                _logException(e);
                bPosted = false;
            }
            return bPosted;
        }

        /// <summary>
        /// Sends the same one-record post message, marked as an edit. The filters choose the host's
        /// records, and the filter type and bAppendIfNotFound are passed on for the host to apply.
        /// Only an OK reply counts as success.
        /// </summary>
        public bool doLiveModeUpdate(int nSessionIndex, Session pRecord, List<Blob> aBlobs, FilterProps[] aFilters,
                                     eMIROLIX_DataSetFilterType eFilterType, bool bAppendIfNotFound)
        {
            bool bUpdated = false;
            try
            {
                TPC_Msg_LivePostRecord pMsg = _createPostMessage(nSessionIndex, pRecord, aBlobs);
                pMsg.IsRecordEdit = true;
                pMsg.AppendIfNotFound = bAppendIfNotFound;
                pMsg.FilterType = eFilterType;
                _addFilters(pMsg.SyncFilters, aFilters, nSessionIndex);
                bUpdated = _doLiveRequest(pMsg) is TPC_Msg_OK;
            }
            catch (Exception e)
            {
                _logException(e);
                bUpdated = false;
            }
            return bUpdated;
        }

        /// <summary>
        /// Asks the host to delete the records matching the filters. The message carries only the
        /// profile, the session and the filters, with no record data.
        /// </summary>
        public bool doLiveModeDelete(int nSessionIndex, FilterProps[] aFilters, eMIROLIX_DataSetFilterType eFilterType)
        {
            bool bDeleted = false;
            try
            {
                TPC_Msg_LiveDeleteRecord pMsg = new TPC_Msg_LiveDeleteRecord(this);
                pMsg.ProfileID = ProfileID;
                pMsg.ProcessID = nSessionIndex;
                pMsg.SessionIndex = nSessionIndex;
                pMsg.FilterType = eFilterType;
                _addFilters(pMsg.SyncFilters, aFilters, nSessionIndex);
                bDeleted = _doLiveRequest(pMsg) is TPC_Msg_OK;
            }
            catch (Exception e)
            {
                _logException(e);
                bDeleted = false;
            }
            return bDeleted;
        }

        /// <summary>
        /// Returns the host's count of records matching the filters. Gives -1 when the host cannot
        /// be reached, answers with another message type, or an exception is thrown.
        /// </summary>
        public int doLiveModeRecordCount(int nSessionIndex, FilterProps[] aFilters, eMIROLIX_DataSetFilterType eFilterType)
        {
            int nCount = -1;
            try
            {
                TPC_Msg_LiveRecordCount pMsg = new TPC_Msg_LiveRecordCount(this);
                pMsg.ProfileID = ProfileID;
                pMsg.ProcessID = nSessionIndex;
                pMsg.SessionIndex = nSessionIndex;
                // Sent as -1 in the request. The count is then read from TotalRecords on the
                // reply, which is a new message read from the stream and not pMsg.
                pMsg.TotalRecords = -1;
                pMsg.FilterType = eFilterType;
                _addFilters(pMsg.SyncFilters, aFilters, nSessionIndex);
                TPC_Msg_LiveRecordCount pReply = _doLiveRequest(pMsg) as TPC_Msg_LiveRecordCount;
                if (pReply != null)
                {
                    nCount = pReply.TotalRecords;
                }
            }
            catch (Exception e)
            {
                _logException(e);
                nCount = -1;
            }
            return nCount;
        }

        /// <summary>
        /// Returns the host's records, with one column per field carrying its "fieldindex", plus
        /// a rec_id column when the host sent key fields; null when the host could not be asked.
        /// </summary>
        public DataTable doLiveModeSelect(int nSessionIndex, FieldProps[] aFields, FilterProps[] aFilters,
                                          eMIROLIX_DataSetFilterType eFilterType, LimitProps pLimits)
        {
            DataTable pResult = null;
            try
            {
                TPC_Msg_LiveSelectRecord pMsg = new TPC_Msg_LiveSelectRecord(this);
                pMsg.ProfileID = ProfileID;
                pMsg.ProcessID = nSessionIndex;
                pMsg.SessionIndex = nSessionIndex;
                pMsg.ReturnRecordCount = true;
                pMsg.FilterType = eFilterType;
                _addFilters(pMsg.SyncFilters, aFilters, nSessionIndex);

                // A limit of zero or less adds no limit, so the host is asked for every matching
                // record. Otherwise offset and limit pass through unchanged as StartRow and Limit.
                if (pLimits != null && pLimits.limit > 0)
                {
                    MIROLIX_SyncProcessLimit pLimit = new MIROLIX_SyncProcessLimit();
                    pLimit.ProfileId = ProfileID;
                    pLimit.ProcessId = nSessionIndex;
                    pLimit.StartRow = pLimits.offset;
                    pLimit.Limit = pLimits.limit;
                    pMsg.SyncLimits.Add(pLimit);
                }

                // Ask only for the requested fields.
                if (aFields != null)
                {
                    foreach (FieldProps pField in aFields)
                    {
                        // Names not of the form FieldN map to -1 and are left out. For example,
                        // "Field3" requests field index 2, while "Name" adds no override.
                        int nFieldIndex = _getFieldIndex(pField.name, -1);
                        if (nFieldIndex >= 0)
                        {
                            MIROLIX_SyncOverrideField pOverride = new MIROLIX_SyncOverrideField();
                            pOverride.SyncProfileId = ProfileID;
                            pOverride.SyncProcessId = nSessionIndex;
                            pOverride.SyncField.FieldIndex = nFieldIndex;
                            pOverride.SyncField.Name = pField.name;
                            pMsg.SyncFieldOverrides.Add(pOverride);
                        }
                    }
                }

                TPC_Msg_DataRecords pRecords = _doLiveRequest(pMsg) as TPC_Msg_DataRecords;
                if (pRecords != null)
                {
                    pResult = pRecords.DataRows;
                    // A negative total from the host falls back to the number of rows received;
                    // for example, 25 rows with a total of -1 gives 25.
                    LastTotalRecCount = pRecords.TotalRecords >= 0 ? pRecords.TotalRecords : pResult.Rows.Count;
                    // Callers read this together with LastTotalRecCount after the call. Both keep
                    // their earlier values when the request fails or the reply is not a records
                    // message.
                    LastSelectHasKeyfields = pRecords.UpdateFields.Count > 0;
                }
            }
            catch (Exception e)
            {
                _logException(e);
                pResult = null;
            }
            return pResult;
        }
        #endregion Live Mode

        #region Sync
        /// <summary>
        /// Syncs the profile with the host: the host's records are written into the local session
        /// tables and the device's records are sent up, process by process as the host asks.
        /// </summary>
        public async Task<bool> doSync()
        {
            // Runs the blocking socket and database work on a pool thread, so the caller's thread
            // is free while the sync runs.
            return await Task.Run(() => _doSync());
        }

        private bool _doSync()
        {
            bool bSuccess = false;
            try
            {
                // With no database context there is nowhere to read or write session rows. The
                // finally block below still runs on this early return.
                if (m_pDbContext == null || !_connect())
                {
                    return false;
                }

                TPC_Msg_SyncRequest pRequest = new TPC_Msg_SyncRequest(this);
                pRequest.ProfileID = ProfileID;
                if (DynamicFilterProps != null)
                {
                    // Each dynamic filter keeps the profile and process ids the caller gave, not
                    // ProfileID, and is always marked Dynamic.
                    foreach (SyncFilterProps pProps in DynamicFilterProps)
                    {
                        MIROLIX_SyncProcessFilter pFilter = new MIROLIX_SyncProcessFilter();
                        pFilter.ProfileId = pProps.profileid;
                        pFilter.ProcessId = pProps.processid;
                        pFilter.FilterId = pProps.filterid;
                        pFilter.FilterValue = pProps.value;
                        pFilter.FilterType = eMIROLIX_DataSetFilterStaticDynamic.Dynamic;
                        pRequest.SyncFilters.Add(pFilter);
                    }
                }
                // Any reply other than a begin-sync response, including null, ends the sync as
                // failed.
                if (!(_sendAndReceive(pRequest) is TPC_Msg_BeginSyncResponse))
                {
                    return false;
                }

                // Holds the latest data request. The records messages that follow are written by
                // its session, table type and update type; records arriving before any request are
                // skipped by _writeSessionRecords.
                TPC_Msg_DataRequest pProcess = null;
                // Set by any local write failure. The sync keeps going, but it reports errors to
                // the host and returns false.
                bool bLocalErrors = false;
                bool bDone = false;
                while (!bDone)
                {
                    TPC_Msg_Base pMsg = getNextMessageFromStream();
                    if (pMsg is TPC_Msg_DataRequest)
                    {
                        pProcess = (TPC_Msg_DataRequest)pMsg;
                        if (pProcess.SyncDirection == eTPC_SyncDirection.ToServer)
                        {
                            // A failed send or a missing acknowledgement ends the loop. bSuccess
                            // then stays false, because no sync complete message was handled.
                            bDone = !_sendSessionRecords(pProcess);
                        }
                        else if (pProcess.SyncUpdateType == eMIROLIX_SyncUpdateType.Overwrite
                                 && pProcess.TPDataTableType == eTPC_TPDataTableType.Session)
                        {
                            // An Overwrite of a session table empties both tables mapped for this
                            // session before the host's records arrive, so only the host's records
                            // remain. The second table is the one getMappedTableName returns when
                            // given false and true.
                            m_pDbContext.Database.ExecuteSqlRaw("DELETE FROM " + m_pDbContext.getMappedTableName(pProcess.SessionIndex));
                            m_pDbContext.Database.ExecuteSqlRaw("DELETE FROM " + m_pDbContext.getMappedTableName(pProcess.SessionIndex, false, true));
                        }
                    }
                    else if (pMsg is TPC_Msg_DataRecords)
                    {
                        // A local write failure is only recorded here. The host is still
                        // acknowledged, so it goes on with its next message.
                        if (!_writeSessionRecords((TPC_Msg_DataRecords)pMsg, pProcess))
                        {
                            bLocalErrors = true;
                        }
                        bDone = !_send(new TPC_Msg_OK(this));
                    }
                    else if (pMsg is TPC_Msg_SyncComplete)
                    {
                        TPC_Msg_SyncComplete pReply = new TPC_Msg_SyncComplete(this);
                        // Both reply flags depend only on local errors. The returned result also
                        // needs the host's verdict; for example, host success with one failed
                        // local row gives false.
                        pReply.SyncSuccessful = !bLocalErrors;
                        pReply.SyncWithErrors = bLocalErrors;
                        pReply.SyncResultMsg = "";
                        _send(pReply);
                        bSuccess = ((TPC_Msg_SyncComplete)pMsg).SyncSuccessful && !bLocalErrors;
                        bDone = true;
                    }
                    else if (pMsg == null || pMsg is TPC_Msg_Error)
                    {
                        bDone = true;
                    }
                    // OK, heart beat and data response messages need no answer.
                }
            }
            catch (Exception e)
            {
                _logException(e);
                bSuccess = false;
            }
            finally
            {
                // Runs on every path, including the early returns above, so the socket does not
                // outlive the call.
                _disconnect();
            }
            return bSuccess;
        }

        /// <summary>
        /// Answers a ToServer data request with the local records of its session: a data response
        /// announcing the count and fields, then the records in messages of RecordsPerMsg rows,
        /// each of which the host acknowledges.
        /// </summary>
        private bool _sendSessionRecords(TPC_Msg_DataRequest pRequest)
        {
            int nSessionIndex = pRequest.SessionIndex;
            List<Session> aRows = new List<Session>();
            List<Blob> aBlobs = new List<Blob>();
            // Any table type other than Session, or a session the context returns null for, is
            // answered with zero records. The response and its field list are still sent.
            if (pRequest.TPDataTableType == eTPC_TPDataTableType.Session && m_pDbContext.getSessionByIndex(nSessionIndex) != null)
            {
                aRows = m_pDbContext.getSessionByIndex(nSessionIndex).ToList();
                aBlobs = m_pDbContext.getBlobByIndex(nSessionIndex).ToList();
            }

            TPC_Msg_DataResponse pResponse = new TPC_Msg_DataResponse(this);
            pResponse.TPDataTableType = pRequest.TPDataTableType;
            pResponse.SessionIndex = nSessionIndex;
            pResponse.DropDownFieldIndex = pRequest.DropDownFieldIndex;
            pResponse.RecordCountOnly = pRequest.RecordCountOnly;
            pResponse.TotalRecords = aRows.Count;
            pResponse.RecordsPerMsg = pRequest.RecordsPerMsg;
            // The field list comes from _createSyncTable, as the tables of the records messages
            // below do, so the announced fields match the columns sent.
            foreach (DataColumn pCol in _createSyncTable(nSessionIndex, pRequest.SyncFields).Columns)
            {
                pResponse.addSyncField(pCol.ColumnName, (int)pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_FIELDINDEX],
                                       (eMIROLIX_ColExtendedProps_TPDataTypes)pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_DATATYPE]);
            }
            if (!_send(pResponse))
            {
                return false;
            }
            // A count-only request ends after the response, and no records follow.
            if (pRequest.RecordCountOnly)
            {
                return true;
            }

            // Pages the rows by RecordsPerMsg, and each message waits for the host's OK. For
            // example, 250 rows at 100 per message go as 100, 100 and 50 rows. With no rows, no
            // records message is sent.
            for (int nStart = 0; nStart < aRows.Count; nStart += pRequest.RecordsPerMsg)
            {
                TPC_Msg_DataRecords pRecords = new TPC_Msg_DataRecords(this);
                pRecords.EventLogger = EventLogger;
                pRecords.TPDataTableType = pRequest.TPDataTableType;
                pRecords.SessionIndex = nSessionIndex;
                pRecords.DropDownFieldIndex = pRequest.DropDownFieldIndex;
                pRecords.BlobsBase64PresetFromDb = BlobsBase64PresetFromDb;
                // A new table for each message, so each page carries only its own rows.
                pRecords.DataRows = _createSyncTable(nSessionIndex, pRequest.SyncFields);
                foreach (DataColumn pCol in pRecords.DataRows.Columns)
                {
                    pRecords.addSyncField(pCol);
                }

                foreach (Session pRow in aRows.Skip(nStart).Take(pRequest.RecordsPerMsg))
                {
                    DataRow pNewRow = pRecords.DataRows.NewRow();
                    foreach (DataColumn pCol in pRecords.DataRows.Columns)
                    {
                        int nFieldIndex = (int)pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_FIELDINDEX];
                        if ((eMIROLIX_ColExtendedProps_TPDataTypes)pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_DATATYPE] == eMIROLIX_ColExtendedProps_TPDataTypes.Text)
                        {
                            // Text fields are read from the record's FieldN property; a null value
                            // is sent as an empty string.
                            pNewRow[pCol] = _getFieldValue(pRow, nFieldIndex) ?? "";
                        }
                        else
                        {
                            // A non-text field takes its value from the blob whose key_id equals
                            // the record's rec_id and whose field_index is the field index as
                            // text. When no such blob or no blob data exists, an empty string is
                            // sent.
                            Blob pBlob = aBlobs.FirstOrDefault(b => b.key_id == pRow.rec_id && b.field_index == nFieldIndex.ToString());
                            pNewRow[pCol] = pBlob != null && pBlob.blob != null ? pBlob.blob : "";
                        }
                    }
                    pRecords.DataRows.Rows.Add(pNewRow);
                }
                // RecordsInMessage counts this page, while TotalRecords counts the whole session;
                // for the last page above these are 50 and 250.
                pRecords.RecordsInMessage = pRecords.DataRows.Rows.Count;
                pRecords.TotalRecords = aRows.Count;

                // _receive skips heart beats, so only a real reply is judged. Anything other than
                // OK stops the upload.
                if (!_send(pRecords) || !(_receive() is TPC_Msg_OK))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the host's records into the local session table, applying the update type of
        /// the data request that announced them. The session and table type are taken from that
        /// request. Drop down tables are not kept locally.
        /// </summary>
        private bool _writeSessionRecords(TPC_Msg_DataRecords pRecords, TPC_Msg_DataRequest pProcess)
        {
            bool bWritten = true;
            // Records with no request before them, or for a table type other than Session, are
            // accepted without writing. They therefore do not count as local errors.
            if (pProcess == null || pProcess.TPDataTableType != eTPC_TPDataTableType.Session)
            {
                return true;
            }
            int nSessionIndex = pProcess.SessionIndex;
            eMIROLIX_SyncUpdateType eUpdateType = pProcess.SyncUpdateType;
            // Keys are used only when the host sent update fields and the update type is neither
            // Append nor Overwrite. Under those two types every row goes straight to the insert
            // below.
            bool bUseKeys = pRecords.UpdateFields.Count > 0
                            && eUpdateType != eMIROLIX_SyncUpdateType.Append
                            && eUpdateType != eMIROLIX_SyncUpdateType.Overwrite;
            string sTableName = m_pDbContext.getMappedTableName(nSessionIndex);

            foreach (DataRow pRow in pRecords.DataRows.Rows)
            {
                try
                {
                    // Blobs are taken from the row before any branch, so that an inserted row can
                    // link them to its new rec_id.
                    List<Blob> aBlobs = TPContext_Helper.getSessionBlobs(nSessionIndex, pRow);
                    if (bUseKeys)
                    {
                        // The where clause is built from the host's update fields and this row's
                        // values.
                        string sWhere = TPContext_Helper.getWhereClause(pRecords.UpdateFields, pRow, nSessionIndex, 0, m_pDbContext, true);
                        if (eUpdateType == eMIROLIX_SyncUpdateType.DeleteExisting)
                        {
                            // DeleteExisting removes the matching local records and inserts
                            // nothing for this row.
                            m_pDbContext.Database.ExecuteSqlRaw("DELETE FROM " + sTableName + sWhere);
                            continue;
                        }
                        int nUpdated = m_pDbContext.Database.ExecuteSqlRaw("UPDATE " + sTableName
                                            + TPContext_Helper.getUpdateFieldList(nSessionIndex, pRow, pRecords.DataRows, false, m_pDbContext) + sWhere,
                                            TPContext_Helper.GetParameterList(nSessionIndex, pRow, pRecords.DataRows, m_pDbContext));
                        // A matched update finishes the row. UpdateExisting also stops here when
                        // nothing matched, while the other key-based update types fall through and
                        // insert the row.
                        if (nUpdated > 0 || eUpdateType == eMIROLIX_SyncUpdateType.UpdateExisting)
                        {
                            continue;
                        }
                    }

                    // Reached by every row of Append and Overwrite, by rows without usable keys,
                    // and by key-based rows that matched nothing under update types other than
                    // UpdateExisting and DeleteExisting.
                    Session pRecord = _getSessionModel(nSessionIndex, pRow);
                    if (pRecord != null)
                    {
                        int nRecId = m_pDbContext.addRowToSession(nSessionIndex, pRecord);
                        foreach (Blob pBlob in aBlobs)
                        {
                            // Each blob is linked to the rec_id that addRowToSession returned
                            // before the blob is stored.
                            pBlob.key_id = nRecId;
                            m_pDbContext.addRowToBlob(nSessionIndex, pBlob);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failing row is logged and flagged, and the loop goes on with the next row.
                    _logException(e);
                    bWritten = false;
                }
            }
            return bWritten;
        }
        #endregion Sync

        #region Private Methods
        /// <summary>
        /// Connects to the host within the connect timeout and logs in.
        /// </summary>
        private bool _connect()
        {
            bool bConnected = false;
            try
            {
                // A new client on each call; _disconnect clears it again afterwards.
                m_pTcpClient = new TcpClient();
                using (CancellationTokenSource pTimeout = new CancellationTokenSource(INT_CONNECT_TIMEOUT_MS))
                {
                    // The token cancels the connect after INT_CONNECT_TIMEOUT_MS (3000 ms). Wait
                    // then throws an AggregateException, which the catch logs as "not reachable"
                    // using its base exception's message.
                    m_pTcpClient.ConnectAsync(HostAddressAsString, HostPort, pTimeout.Token).AsTask().Wait();
                }
                m_pTcpClient.ReceiveTimeout = INT_READ_TIMEOUT_MS;
                m_pTcpClient.SendTimeout = INT_READ_TIMEOUT_MS;
                m_pStream = m_pTcpClient.GetStream();

                TPC_Msg_LoginRequest pLogin = new TPC_Msg_LoginRequest(this);
                // Without a configured device, the login goes out with the message's own default
                // values.
                if (ClientConfig != null && ClientConfig.Device != null)
                {
                    DeviceInfo pDevice = ClientConfig.Device;
                    pLogin.DeviceManuf = pDevice.Manufacturer ?? "";
                    pLogin.DeviceModel = pDevice.Model ?? "";
                    pLogin.DeviceOSType = pDevice.OSType ?? "";
                    pLogin.DeviceOSVersion = pDevice.OSVersion ?? "";
                    pLogin.DeviceTPVersion = pDevice.TPVersion ?? "";
                    pLogin.DeviceID = pDevice.DeviceID ?? "";
                    pLogin.SubscriptionID = pDevice.SubscriptionID ?? "";
                    pLogin.DeviceRegistrationCode = pDevice.RegCode ?? "";
                    int nSize;
                    // Screen sizes that are not numbers are sent as 0.
                    pLogin.DeviceScreenWidth = int.TryParse(pDevice.ScreenW, out nSize) ? nSize : 0;
                    pLogin.DeviceScreenHeight = int.TryParse(pDevice.ScreenH, out nSize) ? nSize : 0;
                }
                TPC_Msg_LoginResponse pResponse = _sendAndReceive(pLogin) as TPC_Msg_LoginResponse;
                // A missing, wrongly typed or unapproved login response counts as not connected.
                m_bLoggedIn = pResponse != null && pResponse.Approved;
                bConnected = m_bLoggedIn;
            }
            catch (Exception e)
            {
                _logMessage("Sync host " + HostAddressAsString + ":" + HostPort + " not reachable: " + e.GetBaseException().Message,
                            eMIROLIX_SSLoggingLevel.Warning);
                bConnected = false;
            }
            // Any failure is cleaned up here, so a failed _connect leaves no open socket behind.
            if (!bConnected)
            {
                _disconnect();
            }
            return bConnected;
        }

        private void _disconnect()
        {
            try
            {
                // Cleared before sending, so a failing logout is not tried again.
                if (m_bLoggedIn)
                {
                    m_bLoggedIn = false;
                    _send(new TPC_Msg_Logout(this));
                }
                if (m_pTcpClient != null)
                {
                    m_pTcpClient.Close();
                }
            }
            catch (Exception e)
            {
                _logException(e);
            }
            // Cleared outside the try, so even a failed close leaves the client ready for the next
            // _connect.
            m_pStream = null;
            m_pTcpClient = null;
        }

        /// <summary>
        /// One live request: connect and log in, send the message, read the reply, disconnect.
        /// </summary>
        private TPC_Msg_Base _doLiveRequest(TPC_Msg_Base pMsg)
        {
            TPC_Msg_Base pReply = null;
            try
            {
                // When the connect or the login fails, the reply stays null and callers report
                // failure; the finally block disconnects either way.
                if (_connect())
                {
                    pReply = _sendAndReceive(pMsg);
                }
            }
            finally
            {
                _disconnect();
            }
            return pReply;
        }

        private bool _send(TPC_Msg_Base pMsg)
        {
            pMsg.EventLogger = EventLogger;
            // createMessage must succeed before anything is written; when it fails, false is
            // returned and the stream is left untouched.
            return pMsg.createMessage() && sendData(pMsg);
        }

        /// <summary>
        /// The next message other than a heart beat.
        /// </summary>
        private TPC_Msg_Base _receive()
        {
            TPC_Msg_Base pMsg = null;
            do
            {
                // Heart beats are skipped, but a null message ends the loop, so a dropped
                // connection returns null instead of looping.
                pMsg = getNextMessageFromStream();
            }
            while (pMsg is TPC_Msg_HeartBeat);
            return pMsg;
        }

        private TPC_Msg_Base _sendAndReceive(TPC_Msg_Base pMsg)
        {
            return _send(pMsg) ? _receive() : null;
        }

        /// <summary>
        /// Builds the one-row post message of a live post or update. Only the fields set on the
        /// record are sent; blob values replace their placeholder in the record.
        /// </summary>
        private TPC_Msg_LivePostRecord _createPostMessage(int nSessionIndex, Session pRecord, List<Blob> aBlobs)
        {
            TPC_Msg_LivePostRecord pMsg = new TPC_Msg_LivePostRecord(this);
            pMsg.ProfileId = ProfileID;
            pMsg.SessionIndex = nSessionIndex;

            List<object> aValues = new List<object>();
            // Walks every session field slot from 0 to INT_SESSIONFIELD_COUNT - 1, reading each
            // FieldN property by reflection.
            for (int nFieldIndex = 0; nFieldIndex < TPUserDataDbContext.INT_SESSIONFIELD_COUNT; nFieldIndex++)
            {
                string sValue = _getFieldValue(pRecord, nFieldIndex);
                eMIROLIX_ColExtendedProps_TPDataTypes eDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
                // A blob for the field replaces the record's value with the blob's text. A blob
                // field configured as Text is sent as Image, so it still goes as binary.
                Blob pBlob = aBlobs != null ? aBlobs.FirstOrDefault(b => b.field_index == nFieldIndex.ToString()) : null;
                if (pBlob != null)
                {
                    sValue = pBlob.blob;
                    eDataType = _getFieldDataType(nSessionIndex, nFieldIndex);
                    if (eDataType == eMIROLIX_ColExtendedProps_TPDataTypes.Text)
                    {
                        eDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Image;
                    }
                }
                // Only fields with a value become columns, and the value list grows in the same
                // order, so the row added below lines up with the columns. For example, if only
                // Field2 and Field5 are set, two columns carry field indexes 1 and 4.
                if (sValue != null)
                {
                    _addSyncColumn(pMsg.DataRows, STR_FIELDNAME_PREFIX + (nFieldIndex + 1), nFieldIndex, eDataType);
                    aValues.Add(sValue);
                }
            }
            pMsg.DataRows.Rows.Add(aValues.ToArray());
            foreach (DataColumn pCol in pMsg.DataRows.Columns)
            {
                pMsg.addSyncField(pCol);
            }
            // A live post carries exactly one record.
            pMsg.RecordsInMessage = 1;
            pMsg.TotalRecords = 1;
            return pMsg;
        }

        /// <summary>
        /// An empty table with one column per requested sync field that maps to a session field.
        /// </summary>
        private DataTable _createSyncTable(int nSessionIndex, List<DataColumn> aSyncFields)
        {
            DataTable pTable = new DataTable();
            foreach (DataColumn pField in aSyncFields)
            {
                // The field index comes from the column's extended property when present,
                // otherwise from a FieldN name. For example, a column "Field7" without the
                // property maps to index 6.
                int nFieldIndex = pField.ExtendedProperties.Contains(MIROLIX_Data_Constants.COL_EXTENDEDPROP_FIELDINDEX)
                                  ? (int)pField.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_FIELDINDEX]
                                  : _getFieldIndex(pField.ColumnName, -1);
                // Indexes outside the session field range and repeated column names are dropped,
                // so each name appears only once.
                if (nFieldIndex >= 0 && nFieldIndex < TPUserDataDbContext.INT_SESSIONFIELD_COUNT && !pTable.Columns.Contains(pField.ColumnName))
                {
                    _addSyncColumn(pTable, pField.ColumnName, nFieldIndex, _getFieldDataType(nSessionIndex, nFieldIndex));
                }
            }
            return pTable;
        }

        /// <summary>
        /// Adds a column with the extended properties the data records messages read when writing:
        /// its field index, its data type and the flag including it in the merge. Blob values are
        /// held as base64 text in the cell.
        /// </summary>
        private static void _addSyncColumn(DataTable pTable, string sName, int nFieldIndex, eMIROLIX_ColExtendedProps_TPDataTypes eDataType)
        {
            DataColumn pCol = pTable.Columns.Add(sName, typeof(string));
            pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_FIELDINDEX] = nFieldIndex;
            pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_DATATYPE] = eDataType;
            pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_INCLUDEINMERGE] = true;
            // Non-text columns also carry the Binary ODBC data type.
            if (eDataType != eMIROLIX_ColExtendedProps_TPDataTypes.Text)
            {
                pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_ODBCDATATYPE] = eMIROLIX_ColExtendedProps_ODBCDataTypes.Binary;
            }
        }

        /// <summary>
        /// Signature or Image for session fields configured as such, Text otherwise.
        /// </summary>
        private eMIROLIX_ColExtendedProps_TPDataTypes _getFieldDataType(int nSessionIndex, int nFieldIndex)
        {
            eMIROLIX_ColExtendedProps_TPDataTypes eDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Text;
            // With no configuration, no matching session or no matching field, the field counts as
            // Text.
            MIROLIX_Session pSession = (ClientConfig != null && ClientConfig.Sessions != null) ? ClientConfig.getSessionByIndex(nSessionIndex) : null;
            MIROLIX_Field pField = pSession != null ? pSession.getFieldByFieldIndex(nFieldIndex) : null;
            if (pField != null && pField.FieldType == eMIROLIX_FieldType.Signature)
            {
                eDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Signature;
            }
            else if (pField != null && pField.FieldType == eMIROLIX_FieldType.Image)
            {
                eDataType = eMIROLIX_ColExtendedProps_TPDataTypes.Image;
            }
            return eDataType;
        }

        /// <summary>
        /// A session model holding the row's values in the fields named by their field index.
        /// </summary>
        private static Session _getSessionModel(int nSessionIndex, DataRow pRow)
        {
            List<FieldProps> aFields = new List<FieldProps>();
            foreach (DataColumn pCol in pRow.Table.Columns)
            {
                if (pCol.ExtendedProperties.Contains(MIROLIX_Data_Constants.COL_EXTENDEDPROP_FIELDINDEX))
                {
                    int nFieldIndex = (int)pCol.ExtendedProperties[MIROLIX_Data_Constants.COL_EXTENDEDPROP_FIELDINDEX];
                    // Columns without a field index, or with one outside the session field range,
                    // are left out of the model.
                    if (nFieldIndex >= 0 && nFieldIndex < TPUserDataDbContext.INT_SESSIONFIELD_COUNT)
                    {
                        FieldProps pField = new FieldProps();
                        pField.name = STR_FIELDNAME_PREFIX + (nFieldIndex + 1);
                        // Non-string cell values, including DBNull, give a null value.
                        pField.value = pRow[pCol] as string;
                        aFields.Add(pField);
                    }
                }
            }
            return TPContext_Helper.getSessionModel(nSessionIndex, aFields.ToArray());
        }

        private static string _getFieldValue(Session pRecord, int nFieldIndex)
        {
            // Reads the FieldN property by reflection; a null or non-string property value gives
            // null.
            return typeof(Session).GetProperty(STR_FIELDNAME_PREFIX + (nFieldIndex + 1)).GetValue(pRecord) as string;
        }

        /// <summary>
        /// The zero-based index of a "FieldN" name, or the default for any other name.
        /// </summary>
        private static int _getFieldIndex(string sName, int nDefault)
        {
            int nNumber;
            // For example, "Field12" gives 11, while "Field" or "Field1x" gives the default.
            if (sName != null && sName.StartsWith(STR_FIELDNAME_PREFIX) && int.TryParse(sName.Substring(STR_FIELDNAME_PREFIX.Length), out nNumber))
            {
                return nNumber - 1;
            }
            return nDefault;
        }

        private void _addFilters(List<MIROLIX_SyncProcessFilter> aDest, FilterProps[] aFilters, int nSessionIndex)
        {
            if (aFilters == null)
            {
                return;
            }
            for (int nIndex = 0; nIndex < aFilters.Length; nIndex++)
            {
                MIROLIX_SyncProcessFilter pFilter = new MIROLIX_SyncProcessFilter();
                pFilter.ProfileId = ProfileID;
                pFilter.ProcessId = nSessionIndex;
                // Filter ids are the filters' positions in the array, counting from 0.
                pFilter.FilterId = nIndex;
                // A FieldN name takes precedence over the filter's own f_idx, which is used only
                // for other names.
                pFilter.FieldIndex = _getFieldIndex(aFilters[nIndex].name, aFilters[nIndex].f_idx);
                pFilter.FilterField = new DataColumn(aFilters[nIndex].name);
                pFilter.FilterValue = aFilters[nIndex].value ?? "";
                pFilter.ComparisonOperator = _getComparisonOperator(aFilters[nIndex].@operator);
                aDest.Add(pFilter);
            }
        }

        private static eMIROLIX_ComparisonOperator _getComparisonOperator(string sOperator)
        {
            string sOper = (sOperator ?? "").Trim();
            // "!=" is matched first. Other text is compared with each operator's SQL text,
            // ignoring case, and unknown or empty text falls back to Equal.
            if (sOper.Equals("!="))
            {
                return eMIROLIX_ComparisonOperator.Not_Equal;
            }
            foreach (eMIROLIX_ComparisonOperator eOper in Enum.GetValues(typeof(eMIROLIX_ComparisonOperator)))
            {
                if (MIROLIX_DataSetFilter.getOperatorText(eOper).Equals(sOper, StringComparison.OrdinalIgnoreCase))
                {
                    return eOper;
                }
            }
            return eMIROLIX_ComparisonOperator.Equal;
        }

        private void _logException(Exception e)
        {
            // Logging is skipped when no EventLogger is set, so the error paths above also work
            // without one.
            if (EventLogger != null)
            {
                EventLogger.logException(e);
            }
        }

        private void _logMessage(string sMessage, eMIROLIX_SSLoggingLevel eLevel)
        {
            if (EventLogger != null)
            {
                EventLogger.logMessage(sMessage, eLevel);
            }
        }
        #endregion Private Methods
    }
}
