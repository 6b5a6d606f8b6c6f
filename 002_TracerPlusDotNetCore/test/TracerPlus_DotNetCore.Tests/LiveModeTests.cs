/*
 * Runs live sessions and Sync against a SyncHost on a local port, and round-trips the live
 * protocol messages through their byte form. StartHost seeds the host from text. DBInit rewrites
 * DataTests.DBINIT to add host 1 with hostlive, point session 0 at it under a profile id and add a
 * Signature field, so Field3 can carry a blob. With live on, Post, Update, Delete, Select and
 * RecordCount act on the host's records, and when the host is down they act on the local table.
 * The message facts serialize a message, load the bytes into a new instance and compare its
 * properties.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using MIROLIX.Data.Constants;
using MIROLIX.IO.Core;
using MIROLIX.TracerPlus.IO.Core;
using SyncHostStandIn;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// Live sessions and Sync through the engine against the sync host stand-in (stubs/SyncHost),
    /// and the message round trips the live client relies on.
    /// </summary>
    public class LiveModeTests
    {
        /// <summary>
        /// Port 0 lets the host choose a free port, which is read back from host.Port. The seed
        /// file is deleted right after construction, so the host must have read it by then. Each
        /// line starts with the profile id and session index, followed by the field values, the
        /// same keys host.Values(profile, session, field) takes.
        /// </summary>
        static SyncHost StartHost(string sRecords)
        {
            string sFile = Path.GetTempFileName();
            File.WriteAllText(sFile, sRecords);
            SyncHost pHost = new SyncHost(0, sFile);
            File.Delete(sFile);
            return pHost;
        }

        static string DBInit(int nPort, bool bLive, int nProfile)
        {
            // Each Replace matches one fixed piece of DBINIT, and a piece that no longer matches
            // leaves the text unchanged without any error. The last Replace hooks on ]}]}]}], the
            // tail right after the Qty field, to append Sig at index 2.
            return DataTests.DBINIT.Replace("{\"tpchosts\":[]}", "{\"tpchosts\":[{\"hostid\":1,\"hostaddr\":\"127.0.0.1\",\"hostport\":" + nPort + ",\"hostlive\":\"true\"}]}")
                .Replace("\"enabled\":\"false\",\"hostid\":\"0\",\"profileid\":\"0\"", "\"enabled\":\"" + bLive.ToString().ToLower() + "\",\"hostid\":\"1\",\"profileid\":\"" + nProfile + "\"")
                .Replace("]}]}]}]", ",{\"name\":\"Sig\",\"index\":2,\"fieldtype\":\"Signature\",\"datatype\":\"General\"}]}]}]}]");
        }

        /// <summary>
        /// Field3 is sent as a blob (blob 1, field_index 2), so the record carries a base64 value
        /// for the Signature field.
        /// </summary>
        const string POST_KIWI = "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{\"fields\":[{\"name\":\"Field1\",\"value\":\"kiwi\",\"blob\":\"0\"},"
            + "{\"name\":\"Field2\",\"value\":\"4\",\"blob\":\"0\"},{\"name\":\"Field3\",\"value\":\"aGVsbG8=\",\"blob\":\"1\",\"field_index\":2}]}]";

        static string Update(string sItem, string sQty)
        {
            // Only Field2 is sent. With appendifnotfound, an unmatched item becomes a new record,
            // and the host then holds the filtered item as its Field1, as fig shows.
            return "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\",\"appendifnotfound\":\"true\"}},{\"fields\":[{\"name\":\"Field2\",\"value\":\"" + sQty
                + "\",\"blob\":\"0\"}]},{\"where\":[" + DataTests.Where("Field1", 0, sItem) + "],\"type\":0}]";
        }

        static string Count(Engine engine, string sWhere)
        {
            return engine.Post("/RecordCount", "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{\"where\":[" + sWhere + "]},{\"type\":0}]");
        }

        static string Delete(string sItem)
        {
            // The empty object fills the fields slot, which a Delete leaves unused.
            return "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{},{\"where\":[" + DataTests.Where("Field1", 0, sItem) + "],\"type\":0}]";
        }

        const string FIELDS = "{\"name\":\"Field1\"},{\"name\":\"Field2\"},{\"name\":\"Field3\"}";

        [Fact]
        public void LiveSession_PostSelectUpdateCountDelete_WorkOnTheHostsRecords()
        {
            using (SyncHost host = StartHost("5,0,apple,3\n5,0,pear,10\n5,0,plum,7\n"))
            using (Engine engine = new Engine())
            {
                // Live under profile 5, with the host seeded as apple 3, pear 10 and plum 7. After
                // these calls the host holds pear 99, plum 7, kiwi 4 and fig 99, and apple is
                // gone.
                engine.Post("/DBInit", DBInit(host.Port, true, 5));
                Assert.Equal("1", engine.Post("/Post", POST_KIWI));
                engine.Post("/Update", Update("pear", "99"));
                engine.Post("/Update", Update("fig", "99"));
                engine.Post("/Delete", Delete("apple"));

                Assert.Equal("2", Count(engine, DataTests.Where("Field2", 1, "99")));
                // Field2 > 5 matches pear, plum and fig, so rowcount is 3. Offset 1 with limit 2
                // skips pear and returns plum and then fig, in the host's order.
                string sRows = engine.Post("/Select", DataTests.SelectJson("Session1", DataTests.Where("Field2", 1, "5", ">"), 0, "", 1, 2, FIELDS));
                Assert.Contains("\"istpclive\":true", sRows);
                Assert.Contains("\"rowcount\": 3", sRows);
                Assert.Matches("plum.*fig", sRows);
                Assert.DoesNotContain("pear", sRows);
                // From a live host the blob field returns its base64 text instead of the local
                // [*BLOB*] marker.
                Assert.Contains("{\"name\":\"Field3\", \"value\":\"aGVsbG8=\"", engine.Post("/Select", DataTests.SelectJson("Session1", DataTests.Where("Field1", 0, "kiwi"), 0, sFields: FIELDS)));
                Assert.Equal(new[] { "pear", "plum", "kiwi", "fig" }, host.Values(5, 0, 0));

                // Once the host is gone, RecordCount works on the local table, which is empty
                // because every write went to the host.
                host.Dispose();
                Assert.Equal("0", Count(engine, ""));
            }
        }

        [Fact]
        public void Sync_SendsTheDevicesRecordsUp_AndTakesTheHostsRecords()
        {
            using (SyncHost host = StartHost("6,0,host1,a\n"))
            using (Engine engine = new Engine())
            {
                // Live is off here, so kiwi is stored on the device until Sync sends it.
                engine.Post("/DBInit", DBInit(host.Port, false, 6));
                engine.Post("/Post", POST_KIWI);

                // Takes the DBInit text after the system object, which is the sessions object.
                // TrimEnd removes only the final ], because the character before it is }, so the
                // sessions object stays whole for the Sync body.
                string sSessions = DBInit(host.Port, false, 6).Split("{\"system\":{\"mode\":\"x\",\"systempath\":\"/system\"}},")[1].TrimEnd(']');
                Assert.Equal("True", engine.Post("/Sync", "[{\"tpchostid\":1},{\"tpcprofileid\":6},{\"system\":{\"mode\":\"x\"}}," + sSessions + "]"));

                // Sync answers True. The host gains kiwi after host1, with its blob in field 2,
                // and the local table gains host1 next to kiwi, with the blob table holding the
                // blob.
                Assert.Equal(new[] { "host1", "kiwi" }, host.Values(6, 0, 0));
                Assert.Equal("aGVsbG8=", host.Values(6, 0, 2)[1]);
                Assert.Matches("host1.*kiwi", engine.Post("/Select", DataTests.SelectJson("Session1", "", 0)));
                Assert.Contains("aGVsbG8=", engine.Post("/Select", DataTests.SelectJson("Session1_Blob", "", 0, sFields: "{\"name\":\"blob\"}")));
            }
        }

        [Fact]
        public void HostDown_LiveCallsWorkOnTheLocalTable_AndSyncFails()
        {
            // Binding port 0 and stopping at once yields a port with no listener, so the host set
            // in DBInit can't be reached.
            TcpListener pFree = new TcpListener(IPAddress.Loopback, 0);
            pFree.Start();
            int nPort = ((IPEndPoint)pFree.LocalEndpoint).Port;
            pFree.Stop();
            using (Engine engine = new Engine())
            {
                engine.Post("/DBInit", DBInit(nPort, true, 5));
                // With the host unreachable, live calls run on the local table: kiwi gets id 1,
                // pear is updated to 99 and kiwi is deleted, leaving only pear.
                Assert.Equal("1", engine.Post("/Post", POST_KIWI));
                engine.Post("/Post", DataTests.PostJson("pear", "10"));
                engine.Post("/Update", Update("pear", "99"));
                engine.Post("/Delete", Delete("kiwi"));

                Assert.Equal("1", Count(engine, DataTests.Where("Field2", 1, "99")));
                string sRows = engine.Post("/Select", DataTests.SelectJson("Session1", "", 0));
                // istpclive is false for this answer, and Sync answers False.
                Assert.Contains("\"istpclive\":false", sRows);
                Assert.Contains("{\"name\":\"Field1\", \"value\":\"pear\"", sRows);
                Assert.DoesNotContain("kiwi", sRows);
                Assert.Equal("False", engine.Post("/Sync", "[{\"tpchostid\":1},{\"tpcprofileid\":5},{\"system\":{\"mode\":\"x\"}},{\"sessions\":[]}]"));
            }
        }

        static T RoundTrip<T>(TPC_Msg_Base pSent, T pReceived) where T : TPC_Msg_Base
        {
            // createMessage must succeed before RawStreamData holds the bytes. The header message
            // is expected to be 47 bytes for every message in these facts. The bytes are loaded
            // into the new instance, and processMessage parses them into its properties.
            Assert.True(pSent.createMessage());
            byte[] aBytes = pSent.RawStreamData.ToArray();
            Assert.Equal(47, pSent.createHeaderMessage().RawStreamData.ToArray().Length);
            pReceived.load(aBytes, aBytes.Length);
            Assert.True(pReceived.processMessage());
            return pReceived;
        }

        static bool Parse(TPC_Msg_Base pReceived, string sXml)
        {
            // The XML is loaded as ASCII bytes, and processMessage reports whether it parsed.
            byte[] aBytes = System.Text.Encoding.ASCII.GetBytes(sXml);
            pReceived.load(aBytes, aBytes.Length);
            return pReceived.processMessage();
        }

        static MIROLIX_SyncProcessFilter Filter(int nFieldIndex, eMIROLIX_ComparisonOperator eOperator, string sValue)
        {
            return new MIROLIX_SyncProcessFilter { FieldIndex = nFieldIndex, ComparisonOperator = eOperator, FilterValue = sValue };
        }

        static DataColumn Column(DataTable pTable, string sName, int nFieldIndex, eMIROLIX_ColExtendedProps_TPDataTypes eType)
        {
            // Each column carries the extended properties the messages read: field index, merge
            // flag, data type, and an ODBC type that is Binary for every column built here.
            DataColumn pCol = pTable.Columns.Add(sName);
            pCol.ExtendedProperties["fieldindex"] = nFieldIndex;
            pCol.ExtendedProperties["includeinmerge"] = true;
            pCol.ExtendedProperties["datatype"] = eType;
            pCol.ExtendedProperties["odbcdatatype"] = eMIROLIX_ColExtendedProps_ODBCDataTypes.Binary;
            return pCol;
        }

        [Fact]
        public void SelectCountAndDeleteMessages_CarryFiltersLimitsCountsAndSessionIndex()
        {
            TPC_Msg_LiveSelectRecord pSelect = new TPC_Msg_LiveSelectRecord(null) { ProfileID = 5, ProcessID = 2, SessionIndex = 3, ProcessCount = 4, ReturnRecordCount = true, FilterType = eMIROLIX_DataSetFilterType.OR };
            pSelect.SyncFilters.Add(Filter(0, eMIROLIX_ComparisonOperator.LIKE, "p%"));
            // a<&>b contains XML-special characters and must read back unchanged.
            pSelect.SyncFilters.Add(Filter(1, eMIROLIX_ComparisonOperator.Greater_Than, "a<&>b"));
            pSelect.SyncLimits.Add(new MIROLIX_SyncProcessLimit { StartRow = 10, Limit = 5 });
            TPC_Msg_LiveSelectRecord pGot = RoundTrip(pSelect, new TPC_Msg_LiveSelectRecord(null));
            Assert.Equal((5, 2, true, eMIROLIX_DataSetFilterType.OR), (pGot.ProfileID, pGot.ProcessID, pGot.ReturnRecordCount, pGot.FilterType));
            Assert.Equal((1, eMIROLIX_ComparisonOperator.Greater_Than, "a<&>b"), (pGot.SyncFilters[1].FieldIndex, pGot.SyncFilters[1].ComparisonOperator, pGot.SyncFilters[1].FilterValue));
            Assert.Equal((10, 5), (pGot.SyncLimits[0].StartRow, pGot.SyncLimits[0].Limit));
            Assert.Equal((3, 4), (pGot.SessionIndex, pGot.ProcessCount));

            TPC_Msg_LiveRecordCount pCount = new TPC_Msg_LiveRecordCount(null) { ProcessID = 2, TotalRecords = 42 };
            pCount.SyncFilters.Add(Filter(3, eMIROLIX_ComparisonOperator.Not_Equal, "x"));
            TPC_Msg_LiveRecordCount pCountGot = RoundTrip(pCount, new TPC_Msg_LiveRecordCount(null));
            Assert.Equal((42, 2, 3), (pCountGot.TotalRecords, pCountGot.ProcessID, pCountGot.SyncFilters[0].FieldIndex));

            TPC_Msg_LiveDeleteRecord pDelete = new TPC_Msg_LiveDeleteRecord(null) { ProfileID = 5, ProcessID = 2, SessionIndex = 3 };
            pDelete.SyncFilters.Add(Filter(0, eMIROLIX_ComparisonOperator.Equal, "apple"));
            TPC_Msg_LiveDeleteRecord pDeleteGot = RoundTrip(pDelete, new TPC_Msg_LiveDeleteRecord(null));
            Assert.Equal((5, 2, 3, "apple"), (pDeleteGot.ProfileID, pDeleteGot.ProcessID, pDeleteGot.SessionIndex, pDeleteGot.SyncFilters[0].FilterValue));
        }

        [Fact]
        public void PostMessage_CarriesTheRecordWithItsBlob_AndTheUpdateFilters()
        {
            // Only SessionIndex is set, not ProcessId, yet the received ProcessId is expected to
            // read 3 as well.
            TPC_Msg_LivePostRecord pPost = new TPC_Msg_LivePostRecord(null) { ProfileId = 5, SessionIndex = 3, AppendIfNotFound = true, IsRecordEdit = true, FilterType = eMIROLIX_DataSetFilterType.AND };
            pPost.addSyncField(Column(pPost.DataRows, "Field1", 0, eMIROLIX_ColExtendedProps_TPDataTypes.Text));
            pPost.addSyncField(Column(pPost.DataRows, "Field3", 2, eMIROLIX_ColExtendedProps_TPDataTypes.Signature));
            // The & in the value and the Signature type of Field3 must both survive the round
            // trip.
            pPost.DataRows.Rows.Add("kiwi & lime", "aGVsbG8=");
            pPost.SyncFilters.Add(Filter(0, eMIROLIX_ComparisonOperator.Equal, "kiwi"));
            TPC_Msg_LivePostRecord pGot = RoundTrip(pPost, new TPC_Msg_LivePostRecord(null));

            Assert.Equal((5, 3, true), (pGot.ProfileId, pGot.ProcessId, pGot.AppendIfNotFound));
            Assert.Equal((3, true), (pGot.SessionIndex, pGot.IsRecordEdit));
            Assert.Equal("kiwi", pGot.SyncFilters[0].FilterValue);
            Assert.Equal(new object[] { "kiwi & lime", "aGVsbG8=" }, pGot.DataRows.Rows[0].ItemArray);
            Assert.Equal(new object[] { 0, 2 }, new[] { pGot.DataRows.Columns[0].ExtendedProperties["fieldindex"], pGot.DataRows.Columns[1].ExtendedProperties["fieldindex"] });
            Assert.Equal(eMIROLIX_ColExtendedProps_TPDataTypes.Signature, pGot.DataRows.Columns[1].ExtendedProperties["datatype"]);
        }

        [Fact]
        public void DataRecordsMessage_CarriesRowsBlobsKeysAndTotal()
        {
            TPC_Msg_DataRecords pRecords = new TPC_Msg_DataRecords(null) { BlobsBase64PresetFromDb = true, TotalRecords = 9,
                TPDataTableType = eTPC_TPDataTableType.DropDown, SessionIndex = 4, DropDownFieldIndex = 2 };
            foreach (DataColumn pCol in new[] { Column(pRecords.DataRows, "Field1", 0, eMIROLIX_ColExtendedProps_TPDataTypes.Text),
                Column(pRecords.DataRows, "Field2", 1, eMIROLIX_ColExtendedProps_TPDataTypes.Text), Column(pRecords.DataRows, "Field3", 2, eMIROLIX_ColExtendedProps_TPDataTypes.Image) })
            {
                pRecords.addSyncField(pCol);
            }
            // Field1 is the update field, so each received row's rec_id holds JSON text carrying
            // its Field1 value, e.g. a2 for the second row. RecordsInMessage is set to the two
            // rows added.
            pRecords.addUpdateField(pRecords.DataRows.Columns[0]);
            pRecords.DataRows.Rows.Add("a1", "", "AQID");
            pRecords.DataRows.Rows.Add("a2", "b2", "");
            pRecords.RecordsInMessage = 2;
            TPC_Msg_DataRecords pGot = RoundTrip(pRecords, new TPC_Msg_DataRecords(null));

            Assert.Equal((9, 2), (pGot.TotalRecords, pGot.DataRows.Rows.Count));
            // Received rows hold more columns than the three sent, so only the first three are
            // compared.
            Assert.Equal(new object[] { "a1", "", "AQID" }, pGot.DataRows.Rows[0].ItemArray[..3]);
            Assert.Equal(new object[] { "a2", "b2", "" }, pGot.DataRows.Rows[1].ItemArray[..3]);
            Assert.Equal(eMIROLIX_ColExtendedProps_TPDataTypes.Image, pGot.DataRows.Columns[2].ExtendedProperties["datatype"]);
            Assert.Contains("\"value\":\"a2\"", (string)pGot.DataRows.Rows[1]["rec_id"]);
            Assert.Equal((eTPC_TPDataTableType.DropDown, 4, 2), (pGot.TPDataTableType, pGot.SessionIndex, pGot.DropDownFieldIndex));

            // Only some fields sent: the key is found by its field index, not by its position.
            TPC_Msg_DataRecords pSome = new TPC_Msg_DataRecords(null);
            pSome.addSyncField(Column(pSome.DataRows, "Field2", 1, eMIROLIX_ColExtendedProps_TPDataTypes.Text));
            pSome.addSyncField(Column(pSome.DataRows, "Field5", 4, eMIROLIX_ColExtendedProps_TPDataTypes.Text));
            // Field5 (index 4) is the update field while it sits in column 1, so k1 can only be
            // found through the field index.
            pSome.addUpdateField(pSome.DataRows.Columns[1]);
            pSome.DataRows.Rows.Add("b1", "k1");
            pSome.RecordsInMessage = 1;
            TPC_Msg_DataRecords pSomeGot = RoundTrip(pSome, new TPC_Msg_DataRecords(null));
            Assert.Contains("\"value\":\"k1\"", (string)pSomeGot.DataRows.Rows[0]["rec_id"]);
        }

        [Fact]
        public void SyncDataRequestResponseAndLoginMessages_CarryTheirOptions()
        {
            TPC_Msg_SyncRequest pSync = RoundTrip(new TPC_Msg_SyncRequest(null) { ProfileID = 6, ProcessCount = 4 }, new TPC_Msg_SyncRequest(null));
            Assert.Equal((6, 4), (pSync.ProfileID, pSync.ProcessCount));

            TPC_Msg_DataRequest pRequest = new TPC_Msg_DataRequest(null) { SessionIndex = 1, SyncUpdateType = eMIROLIX_SyncUpdateType.UpdateExisting };
            // Only an update field is added, and the received SyncFields is expected to be empty.
            pRequest.addUpdateField("Field2");
            TPC_Msg_DataRequest pRequestGot = RoundTrip(pRequest, new TPC_Msg_DataRequest(null));
            Assert.Equal((1, 0), (pRequestGot.SessionIndex, pRequestGot.SyncFields.Count));

            TPC_Msg_DataResponse pResponse = new TPC_Msg_DataResponse(null) { TPDataTableType = eTPC_TPDataTableType.DropDown, SessionIndex = 1, TotalRecords = 7 };
            pResponse.addSyncField("Field1", 0, eMIROLIX_ColExtendedProps_TPDataTypes.Text);
            TPC_Msg_DataResponse pResponseGot = RoundTrip(pResponse, new TPC_Msg_DataResponse(null));
            Assert.Equal((eTPC_TPDataTableType.DropDown, 1, 7), (pResponseGot.TPDataTableType, pResponseGot.SessionIndex, pResponseGot.TotalRecords));

            TPC_Msg_LoginRequest pLogin = RoundTrip(new TPC_Msg_LoginRequest(null) { DeviceID = "dev1", CreatorID = "c1" }, new TPC_Msg_LoginRequest(null));
            Assert.Equal(("dev1", "c1"), (pLogin.DeviceID, pLogin.CreatorID));
        }

        [Fact]
        public void MessagesLackingTheirElements_AreNotTakenAsParsed()
        {
            TPC_Msg_CommandRequest pCommand = RoundTrip(new TPC_Msg_CommandRequest(null) { CommandType = eTPC_CommandRequestType.GetVersion, ReaderId = 2 }, new TPC_Msg_CommandRequest(null));
            Assert.Equal((eTPC_CommandRequestType.GetVersion, 2), (pCommand.CommandType, pCommand.ReaderId));
            // A command request with an empty md is not taken as parsed, and neither is a data
            // request whose md holds only opts.
            Assert.False(Parse(new TPC_Msg_CommandRequest(null), "<msg type=\"002\" id=\"021\"><md></md></msg>"));

            Assert.False(Parse(new TPC_Msg_DataRequest(null), "<msg type=\"003\" id=\"014\"><md><opts><syncdir>1</syncdir><syncut>0</syncut><dttype>0</dttype>"
                + "<s_idx>1</s_idx><dd_idx>-1</dd_idx><rcnt_only>False</rcnt_only><recs_pmsg>10</recs_pmsg><ttlrecs>0</ttlrecs></opts></md></msg>"));
        }
    }
}
