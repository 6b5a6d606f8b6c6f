// Stand-in for the sync host that live-mode sessions and the Sync job talk to (the client is
// 002_TracerPlusDotNetCore/src/TracerPlus_DotNetCore/LibCore/MIROLIX_TPConnect_Client.cs).
// It listens on 127.0.0.1 at the port given on its command line and answers with the project's
// own TPC_Msg_* classes: the fixed 47-byte msghdr, then the message it announces. It keeps its
// records in memory, one table per profile id and session index, seeded from a tab- or
// comma-delimited file: one record a line (profile id, session index, then the values of Field1,
// Field2, ...); a line with only the two ids declares an empty table; lines starting with # are
// skipped. What it does with them:
//   live post    adds the record; with filters (an update) changes the matching records and,
//                when none match and it is asked to, appends the record
//   live select  the matching records (filters joined by AND or OR, start row and count), with
//                the total count and Field1 as their key
//   live count   counts the matching records
//   live delete  removes the matching records
//   sync         for each table of the profile: asks the device for its records of that session
//                and keeps those it does not hold yet, then sends the whole table back to the
//                device, which replaces its session's records with them
// Start: dotnet run --project stubs/SyncHost -- PORT stubs/SyncHost/records.csv
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using MIROLIX.Data.Constants;
using MIROLIX.IO.Core;
using MIROLIX.Net.Core;
using MIROLIX.TracerPlus.IO.Core;

namespace SyncHostStandIn
{
    public sealed class SyncHost : IDisposable
    {
        /// <summary>The fields of a session; a sync asks the device for all of them.</summary>
        private const int INT_FIELD_COUNT = 100;
        private const int INT_RECS_PER_MSG = 50;

        private sealed class Table
        {
            public readonly List<Dictionary<int, string>> Rows = new List<Dictionary<int, string>>();
            public readonly Dictionary<int, eMIROLIX_ColExtendedProps_TPDataTypes> Types = new Dictionary<int, eMIROLIX_ColExtendedProps_TPDataTypes>();
            public int Width => Rows.SelectMany(r => r.Keys).Concat(Types.Keys).DefaultIfEmpty(-1).Max() + 1;
        }

        private readonly Dictionary<(int Profile, int Session), Table> m_aTables = new Dictionary<(int Profile, int Session), Table>();
        private readonly TcpListener m_pListener;

        public SyncHost(int nPort, string sRecordsFile)
        {
            foreach (string sLine in File.ReadAllLines(sRecordsFile).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] aParts = sLine.Split(sLine.Contains('\t') ? '\t' : ',');
                Table pTable = _table(int.Parse(aParts[0]), int.Parse(aParts[1]));
                if (aParts.Length > 2)
                {
                    pTable.Rows.Add(aParts.Skip(2).Select((v, i) => (v, i)).ToDictionary(x => x.i, x => x.v));
                }
            }
            m_pListener = new TcpListener(IPAddress.Loopback, nPort);
            m_pListener.Start();
            new Thread(_accept) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)m_pListener.LocalEndpoint).Port;

        /// <summary>The values of one field across a table's records.</summary>
        public List<string> Values(int nProfile, int nSession, int nFieldIndex)
        {
            lock (m_aTables)
            {
                return _table(nProfile, nSession).Rows.Select(r => r.GetValueOrDefault(nFieldIndex, "")).ToList();
            }
        }

        public void Dispose() => m_pListener.Stop();

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SyncHost PORT RECORDSFILE");
                Environment.Exit(2);
            }
            using (SyncHost pHost = new SyncHost(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("sync host stand-in listening on 127.0.0.1:" + pHost.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private Table _table(int nProfile, int nSession)
        {
            if (!m_aTables.TryGetValue((nProfile, nSession), out Table pTable))
            {
                m_aTables[(nProfile, nSession)] = pTable = new Table();
            }
            return pTable;
        }

        private void _accept()
        {
            try
            {
                while (true)
                {
                    TcpClient pClient = m_pListener.AcceptTcpClient();
                    new Thread(() => new Connection(this, pClient).Serve()) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // stopped
            }
        }

        private static bool _matches(Dictionary<int, string> pRow, List<MIROLIX_SyncProcessFilter> aFilters, eMIROLIX_DataSetFilterType eType)
        {
            Func<MIROLIX_SyncProcessFilter, bool> fMatch = f => _compare(pRow.GetValueOrDefault(f.FieldIndex, ""), f.ComparisonOperator, f.FilterValue ?? "");
            return aFilters.Count == 0 || (eType == eMIROLIX_DataSetFilterType.OR ? aFilters.Any(fMatch) : aFilters.All(fMatch));
        }

        private static bool _compare(string sValue, eMIROLIX_ComparisonOperator eOperator, string sFilter)
        {
            if (eOperator == eMIROLIX_ComparisonOperator.LIKE || eOperator == eMIROLIX_ComparisonOperator.NOTLIKE)
            {
                string sPattern = "^" + Regex.Escape(sFilter).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(sValue, sPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline) == (eOperator == eMIROLIX_ComparisonOperator.LIKE);
            }
            int nOrder = double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double dValue)
                         && double.TryParse(sFilter, NumberStyles.Float, CultureInfo.InvariantCulture, out double dFilter)
                         ? dValue.CompareTo(dFilter) : string.CompareOrdinal(sValue, sFilter);
            switch (eOperator)
            {
                case eMIROLIX_ComparisonOperator.Not_Equal: return nOrder != 0;
                case eMIROLIX_ComparisonOperator.Greater_Than: return nOrder > 0;
                case eMIROLIX_ComparisonOperator.Greater_Than_Equal: return nOrder >= 0;
                case eMIROLIX_ComparisonOperator.Less_Than: return nOrder < 0;
                case eMIROLIX_ComparisonOperator.Less_Than_Equal: return nOrder <= 0;
                default: return nOrder == 0;
            }
        }

        /// <summary>The values of a received row by field index; the types of its blob fields go to the table.</summary>
        private static Dictionary<int, string> _values(DataRow pRow, Table pTable)
        {
            Dictionary<int, string> aValues = new Dictionary<int, string>();
            foreach (DataColumn pCol in pRow.Table.Columns)
            {
                int nFieldIndex = pCol.ExtendedProperties["fieldindex"] is int n ? n : -1;
                if (nFieldIndex < 0)
                {
                    continue;
                }
                aValues[nFieldIndex] = pRow[pCol] as string ?? "";
                if (pCol.ExtendedProperties["datatype"] is eMIROLIX_ColExtendedProps_TPDataTypes eType && eType != eMIROLIX_ColExtendedProps_TPDataTypes.Text)
                {
                    pTable.Types[nFieldIndex] = eType;
                }
            }
            return aValues;
        }

        /// <summary>One connection: a login, then requests until the device logs out or hangs up.</summary>
        private sealed class Connection : ITPC_MsgHandler
        {
            private readonly SyncHost m_pHost;
            private readonly TcpClient m_pClient;
            private NetworkStream m_pStream;

            public Connection(SyncHost pHost, TcpClient pClient)
            {
                m_pHost = pHost;
                m_pClient = pClient;
            }

            public TPC_Msg_Base NextExpectedMessage { get; set; }
            public MIROLIX_SocketServer SocketServer => null;

            public bool sendData(TPC_Msg_Base pMsg)
            {
                m_pStream.Write([.. pMsg.createHeaderMessage().RawStreamData.ToArray(), .. pMsg.RawStreamData.ToArray()]);
                return true;
            }

            public TPC_Msg_Base getNextMessageFromStream()
            {
                try
                {
                    TPC_Msg_Header pHeader = new TPC_Msg_Header(this);
                    byte[] aHeader = new byte[pHeader.Length];
                    m_pStream.ReadExactly(aHeader);
                    if (!pHeader.load(aHeader, aHeader.Length) || !pHeader.processMessage())
                    {
                        return null;
                    }
                    TPC_Msg_Base pMsg = NextExpectedMessage;
                    byte[] aBody = new byte[pMsg.Length];
                    m_pStream.ReadExactly(aBody);
                    pMsg.load(aBody, aBody.Length);
                    pMsg.processMessage();
                    return pMsg;
                }
                catch (IOException)
                {
                    return null;
                }
            }

            private void _send(TPC_Msg_Base pMsg)
            {
                pMsg.createMessage();
                sendData(pMsg);
            }

            public void Serve()
            {
                using (m_pClient)
                {
                    m_pClient.ReceiveTimeout = 30000;
                    m_pStream = m_pClient.GetStream();
                    for (TPC_Msg_Base pMsg = getNextMessageFromStream(); pMsg != null && !(pMsg is TPC_Msg_Logout); pMsg = getNextMessageFromStream())
                    {
                        lock (m_pHost.m_aTables)
                        {
                            _answer(pMsg);
                        }
                    }
                }
            }

            private void _answer(TPC_Msg_Base pMsg)
            {
                switch (pMsg)
                {
                    case TPC_Msg_LoginRequest _:
                        _send(new TPC_Msg_LoginResponse(this) { Approved = true, ServerVersion = "1", Key = "" });
                        break;
                    case TPC_Msg_LivePostRecord pPost:
                        _post(pPost);
                        _send(new TPC_Msg_OK(this));
                        break;
                    case TPC_Msg_LiveSelectRecord pSelect:
                        _send(_select(pSelect));
                        break;
                    case TPC_Msg_LiveRecordCount pCount:
                        Table pCounted = m_pHost._table(pCount.ProfileID, pCount.ProcessID);
                        _send(new TPC_Msg_LiveRecordCount(this)
                        {
                            ProfileID = pCount.ProfileID, ProcessID = pCount.ProcessID, SessionIndex = pCount.ProcessID,
                            TotalRecords = pCounted.Rows.Count(r => _matches(r, pCount.SyncFilters, pCount.FilterType)),
                        });
                        break;
                    case TPC_Msg_LiveDeleteRecord pDelete:
                        m_pHost._table(pDelete.ProfileID, pDelete.ProcessID).Rows.RemoveAll(r => _matches(r, pDelete.SyncFilters, pDelete.FilterType));
                        _send(new TPC_Msg_OK(this));
                        break;
                    case TPC_Msg_SyncRequest pSync:
                        _sync(pSync.ProfileID);
                        break;
                    default:
                        _send(new TPC_Msg_Error(this) { ErrorMessage = "not handled: " + pMsg.GetType().Name });
                        break;
                }
            }

            private void _post(TPC_Msg_LivePostRecord pPost)
            {
                Table pTable = m_pHost._table(pPost.ProfileId, pPost.ProcessId);
                foreach (DataRow pRow in pPost.DataRows.Rows)
                {
                    Dictionary<int, string> aValues = _values(pRow, pTable);
                    List<Dictionary<int, string>> aHits = pPost.SyncFilters.Count == 0 ? new List<Dictionary<int, string>>()
                        : pTable.Rows.Where(r => _matches(r, pPost.SyncFilters, pPost.FilterType)).ToList();
                    foreach (Dictionary<int, string> pHit in aHits)
                    {
                        foreach (KeyValuePair<int, string> pValue in aValues)
                        {
                            pHit[pValue.Key] = pValue.Value;
                        }
                    }
                    if (pPost.SyncFilters.Count == 0 || (aHits.Count == 0 && pPost.AppendIfNotFound))
                    {
                        // An appended update also takes the values its "=" filters ask for.
                        foreach (MIROLIX_SyncProcessFilter pFilter in pPost.SyncFilters.Where(f => f.ComparisonOperator == eMIROLIX_ComparisonOperator.Equal))
                        {
                            aValues.TryAdd(pFilter.FieldIndex, pFilter.FilterValue);
                        }
                        pTable.Rows.Add(aValues);
                    }
                }
            }

            private TPC_Msg_DataRecords _select(TPC_Msg_LiveSelectRecord pSelect)
            {
                Table pTable = m_pHost._table(pSelect.ProfileID, pSelect.ProcessID);
                List<Dictionary<int, string>> aHits = pTable.Rows.Where(r => _matches(r, pSelect.SyncFilters, pSelect.FilterType)).ToList();
                IEnumerable<Dictionary<int, string>> aPage = aHits;
                MIROLIX_SyncProcessLimit pLimit = pSelect.SyncLimits.FirstOrDefault();
                if (pLimit != null)
                {
                    aPage = aPage.Skip(Math.Max(0, pLimit.StartRow));
                    aPage = pLimit.Limit > 0 ? aPage.Take(pLimit.Limit) : aPage;
                }
                TPC_Msg_DataRecords pRecords = _records(pTable, aPage, pSelect.ProcessID);
                if (pRecords.DataRows.Columns.Count > 0)
                {
                    pRecords.addUpdateField(pRecords.DataRows.Columns[0]);
                }
                pRecords.TotalRecords = pSelect.ReturnRecordCount ? aHits.Count : -1;
                return pRecords;
            }

            /// <summary>
            /// Records with one column per field from index 0 on (the receiver finds a key column
            /// by its field index as position); blob fields go out as base64 text.
            /// </summary>
            private TPC_Msg_DataRecords _records(Table pTable, IEnumerable<Dictionary<int, string>> aRows, int nSession)
            {
                TPC_Msg_DataRecords pRecords = new TPC_Msg_DataRecords(this) { BlobsBase64PresetFromDb = true, SessionIndex = nSession };
                int nWidth = pTable.Width;
                for (int nIndex = 0; nIndex < nWidth; nIndex++)
                {
                    DataColumn pCol = pRecords.DataRows.Columns.Add("Field" + (nIndex + 1));
                    pCol.ExtendedProperties["fieldindex"] = nIndex;
                    pCol.ExtendedProperties["includeinmerge"] = true;
                    pCol.ExtendedProperties["datatype"] = pTable.Types.GetValueOrDefault(nIndex, eMIROLIX_ColExtendedProps_TPDataTypes.Text);
                    pRecords.addSyncField(pCol);
                }
                foreach (Dictionary<int, string> pRow in aRows)
                {
                    pRecords.DataRows.Rows.Add(Enumerable.Range(0, nWidth).Select(i => (object)pRow.GetValueOrDefault(i, "")).ToArray());
                }
                pRecords.RecordsInMessage = pRecords.DataRows.Rows.Count;
                return pRecords;
            }

            private TPC_Msg_DataRequest _request(eTPC_SyncDirection eDirection, int nSession, int nFieldCount)
            {
                TPC_Msg_DataRequest pRequest = new TPC_Msg_DataRequest(this)
                {
                    SyncDirection = eDirection,
                    SyncUpdateType = eDirection == eTPC_SyncDirection.ToServer ? eMIROLIX_SyncUpdateType.Append : eMIROLIX_SyncUpdateType.Overwrite,
                    TPDataTableType = eTPC_TPDataTableType.Session,
                    SessionIndex = nSession,
                    RecordsPerMsg = INT_RECS_PER_MSG,
                };
                for (int nIndex = 0; nIndex < nFieldCount; nIndex++)
                {
                    DataColumn pCol = new DataColumn("Field" + (nIndex + 1));
                    pCol.ExtendedProperties["fieldindex"] = nIndex;
                    pRequest.addSyncField(pCol);
                }
                return pRequest;
            }

            private void _sync(int nProfile)
            {
                List<int> aSessions = m_pHost.m_aTables.Keys.Where(k => k.Profile == nProfile).Select(k => k.Session).OrderBy(s => s).ToList();
                _send(new TPC_Msg_BeginSyncResponse(this) { ProcessCount = 2 * aSessions.Count });
                bool bOk = true;
                foreach (int nSession in aSessions)
                {
                    Table pTable = m_pHost._table(nProfile, nSession);

                    // Up: the device's records of the session; those not held yet are kept.
                    _send(_request(eTPC_SyncDirection.ToServer, nSession, INT_FIELD_COUNT));
                    TPC_Msg_DataResponse pResponse = getNextMessageFromStream() as TPC_Msg_DataResponse;
                    bOk = pResponse != null;
                    for (int nReceived = 0; bOk && !pResponse.RecordCountOnly && nReceived < pResponse.TotalRecords; )
                    {
                        TPC_Msg_DataRecords pUp = getNextMessageFromStream() as TPC_Msg_DataRecords;
                        bOk = pUp != null && pUp.DataRows.Rows.Count > 0;
                        foreach (DataRow pRow in bOk ? pUp.DataRows.Rows.Cast<DataRow>() : Enumerable.Empty<DataRow>())
                        {
                            Dictionary<int, string> aValues = _values(pRow, pTable).Where(v => v.Value != "").ToDictionary(v => v.Key, v => v.Value);
                            if (!pTable.Rows.Any(r => r.Count(v => v.Value != "") == aValues.Count && aValues.All(v => r.GetValueOrDefault(v.Key) == v.Value)))
                            {
                                pTable.Rows.Add(aValues);
                            }
                            nReceived++;
                        }
                        _send(new TPC_Msg_OK(this));
                    }
                    if (!bOk)
                    {
                        break;
                    }

                    // Down: the whole table, which the device takes in place of its records.
                    _send(_request(eTPC_SyncDirection.FromServer, nSession, pTable.Width));
                    for (int nStart = 0; bOk && nStart < pTable.Rows.Count; nStart += INT_RECS_PER_MSG)
                    {
                        TPC_Msg_DataRecords pDown = _records(pTable, pTable.Rows.Skip(nStart).Take(INT_RECS_PER_MSG), nSession);
                        pDown.TotalRecords = pTable.Rows.Count;
                        _send(pDown);
                        bOk = getNextMessageFromStream() is TPC_Msg_OK;
                    }
                }
                _send(new TPC_Msg_SyncComplete(this) { SyncSuccessful = bOk, SyncWithErrors = !bOk, SyncResultMsg = bOk ? "" : "sync broken off" });
                getNextMessageFromStream();
            }
        }
    }
}
