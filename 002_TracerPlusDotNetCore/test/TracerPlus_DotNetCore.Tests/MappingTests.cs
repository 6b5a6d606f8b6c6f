/*
 * Runs the engine as its own dotnet process against a temporary SQLite file whose tables and
 * columns are named differently from the engine's own names. The DataMappingOverride settings are
 * passed as command-line arguments. HTTP posts, selects, counts and imports are then checked
 * against direct SQL reads of the mapped tables. The test first builds the schema and import
 * files, then picks a free port, starts the process and polls /Version until it answers. The
 * process is always killed and the SQLite pools cleared before the folder is deleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// A user-defined database with DataMappingOverride settings. EF keeps one model per process,
    /// so this runs the engine as its own process, started as the README starts it.
    /// </summary>
    public class MappingTests
    {
        [Fact]
        public void UserDefinedDatabase_MapsEachConfiguredTableToItsTableAndColumns()
        {
            // A GUID-named folder keeps concurrent runs apart and holds the project, user.db and
            // the logs, so one recursive delete removes everything.
            string sRoot = Path.Combine(Path.GetTempPath(), "tpmapping-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(sRoot, "project"));
            string sUserDb = Path.Combine(sRoot, "user.db");
            // The user tables exist before the engine starts, and their AUTOINCREMENT keys give
            // the first row of each table id 1, which the assertions below rely on.
            Exec(sUserDb, "CREATE TABLE Orders (OrderId INTEGER PRIMARY KEY AUTOINCREMENT, Item TEXT, Qty TEXT)");
            Exec(sUserDb, "CREATE TABLE Parts (PartId INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT)");
            foreach (string sTable in new[] { "ColorsA", "ColorsB" })
            {
                // ColorsA and ColorsB share one layout, one drop-down table per session; Kind maps
                // DisplayValue, FilterValue and DBValue to Disp, Filt and Val.
                Exec(sUserDb, "CREATE TABLE " + sTable + " (Id INTEGER PRIMARY KEY AUTOINCREMENT, FieldIndex INTEGER, Disp TEXT, Filt TEXT, Val TEXT)");
            }
            foreach (string sTable in new[] { "PicsA", "PicsB" })
            {
                // FIdx and Data are TEXT, so the field index and the posted text come back
                // verbatim in the concatenation checked later.
                Exec(sUserDb, "CREATE TABLE " + sTable + " (Id INTEGER PRIMARY KEY AUTOINCREMENT, KeyId INTEGER, FIdx TEXT, Data TEXT)");
            }
            Directory.CreateDirectory(Path.Combine(sRoot, "project", "ForImport"));
            // Each line is tab-separated as display, filter and DB value, as the check of
            // 0|Blue|b|BLUE in ColorsB shows.
            File.WriteAllText(Path.Combine(sRoot, "project", "ForImport", "Session1_DD1.txt"), "Red\tr\tRED\n");
            File.WriteAllText(Path.Combine(sRoot, "project", "ForImport", "Session2_DD1.txt"), "Blue\tb\tBLUE\n");

            // Port 0 lets the OS choose a free loopback port; the listener stops at once so the
            // engine can bind that number through --urls.
            TcpListener pPortFinder = new TcpListener(IPAddress.Loopback, 0);
            pPortFinder.Start();
            int nPort = ((IPEndPoint)pPortFinder.LocalEndpoint).Port;
            pPortFinder.Stop();
            string sBase = "http://127.0.0.1:" + nPort;

            ProcessStartInfo pInfo = new ProcessStartInfo("dotnet") { WorkingDirectory = Engine.EngineDir, UseShellExecute = false, RedirectStandardOutput = true };
            // Each setting is its own ArgumentList entry, so the connection string reaches the
            // engine unsplit; Session1 maps to Orders with rec_id, Field1 and Field2 as OrderId,
            // Item and Qty.
            foreach (string sArg in new[] { Path.Combine(AppContext.BaseDirectory, "TracerPlus_DotNetCore.dll"), "--urls", sBase,
                "/projectpath=" + Path.Combine(sRoot, "project"), "/databasepath=" + sRoot, "/Logging:Path=" + sRoot, "/userdefineddb=true",
                "/ConnectionStrings:TPDatabase=Data Source=" + sUserDb, "/DataMappingOverride:0:Session1:Name=Orders",
                "/DataMappingOverride:0:Session1:Fields:0:rec_id:Name=OrderId", "/DataMappingOverride:0:Session1:Fields:1:Field1:Name=Item",
                "/DataMappingOverride:0:Session1:Fields:2:Field2:Name=Qty",
                // a second table of each kind in the same group
                "/DataMappingOverride:0:Session2:Name=Parts", "/DataMappingOverride:0:Session2:Fields:0:rec_id:Name=PartId",
                "/DataMappingOverride:0:Session2:Fields:1:Field1:Name=Name" }
                .Concat(Kind("Session1_DD", "ColorsA", "DisplayValue", "Disp", "FilterValue", "Filt", "DBValue", "Val"))
                .Concat(Kind("Session2_DD", "ColorsB", "DisplayValue", "Disp", "FilterValue", "Filt", "DBValue", "Val"))
                .Concat(Kind("Session1_Blob", "PicsA", "key_id", "KeyId", "field_index", "FIdx", "blob", "Data"))
                .Concat(Kind("Session2_Blob", "PicsB", "key_id", "KeyId", "field_index", "FIdx", "blob", "Data")))
            {
                pInfo.ArgumentList.Add(sArg);
            }
            using (Process pEngine = Process.Start(pInfo))
            using (HttpClient pClient = new HttpClient { BaseAddress = new Uri(sBase) })
            {
                // The empty handler with BeginOutputReadLine keeps draining the redirected stdout,
                // so a full pipe cannot block the engine.
                pEngine.OutputDataReceived += (s, e) => { };
                pEngine.BeginOutputReadLine();
                try
                {
                    // Up to 100 polls, 300 ms apart, give about 30 seconds; if the engine never
                    // answers, the loop just ends and the posts below fail.
                    for (int i = 0; i < 100 && !Answers(pClient); i++)
                    {
                        Thread.Sleep(300);
                    }
                    // Blocks on each POST and returns the body whatever the status code, so the
                    // checks compare text only.
                    Func<string, string, string> post = (sPath, sJson) =>
                        pClient.PostAsync(sPath, new StringContent(sJson, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                    // sessions 0 and 1
                    post("/DBInit", DataTests.DBINIT.Replace("]}]}]", "]}]},{\"session\":[{\"sessionindex\":1},{\"tpclive\":{\"enabled\":\"false\",\"hostid\":\"0\",\"profileid\":\"0\"}},{\"fields\":[]}]}]"));
                    // These rows get OrderId 1 and 2, so pear is rec_id 2 in the select below.
                    post("/Post", DataTests.PostJson("apple", "3"));
                    post("/Post", DataTests.PostJson("pear", "10"));

                    // The request and the answer both use the engine's names, so the mapping has
                    // to apply in both directions.
                    string sRows = post("/Select", DataTests.SelectJson("Session1", DataTests.Where("Field1", 0, "pear"), 0, sFields: "{\"name\":\"rec_id\"},{\"name\":\"Field1\"},{\"name\":\"Field2\"}"));
                    Assert.Contains("[{\"name\":\"rec_id\", \"value\":\"2\"},{\"name\":\"Field1\", \"value\":\"pear\", \"returnfield\":0},{\"name\":\"Field2\", \"value\":\"10\"", sRows);
                    // An empty where counts both Session1 rows.
                    Assert.Equal("2", post("/RecordCount", "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{\"where\":[]},{\"type\":0}]"));
                    Assert.Equal("apple|3,pear|10", Exec(sUserDb, "SELECT group_concat(Item || '|' || Qty) FROM Orders"));

                    // Every configured table of the group takes its mapping, not only the first of each kind.
                    post("/Post", "[{\"table\":{\"sessionindex\":1,\"name\":\"Session2\"}},{\"fields\":[{\"name\":\"Field1\",\"value\":\"bolt\",\"blob\":\"0\"},"
                        + "{\"name\":\"Field3\",\"value\":\"aGVsbG8=\",\"blob\":\"1\",\"field_index\":2}]}]");
                    // One post with a plain field and a blob field fills Parts and also PicsB, the
                    // second blob table: KeyId 1 is the new Parts row and FIdx is the posted
                    // field_index 2.
                    Assert.Equal("1|bolt", Exec(sUserDb, "SELECT PartId || '|' || Name FROM Parts"));
                    Assert.Equal("1|2|aGVsbG8=", Exec(sUserDb, "SELECT KeyId || '|' || FIdx || '|' || Data FROM PicsB"));
                    foreach (int nSession in new[] { 0, 1 })
                    {
                        post("/ImportData", "[{\"importdata\":{\"sessionindex\":" + nSession + ",\"fieldindex\":0,\"autoimport\":\"false\",\"archive\":\"false\",\"registered\":false}}]");
                    }
                    // ColorsB holds only session 1's import, giving the single row 0|Blue|b|BLUE.
                    Assert.Equal("0|Blue|b|BLUE", Exec(sUserDb, "SELECT FieldIndex || '|' || Disp || '|' || Filt || '|' || Val FROM ColorsB"));
                    Assert.Contains("{\"name\":\"DisplayValue\", \"value\":\"Red\"}", post("/Select", DataTests.SelectJson("Session1_DD1", "", 0, sFields: "")));
                    // The shared select body carries sessionindex 0, so it is switched to 1 to
                    // read session 2's drop-down table.
                    Assert.Contains("{\"name\":\"DisplayValue\", \"value\":\"Blue\"}", post("/Select", DataTests.SelectJson("Session2_DD1", "", 0, sFields: "").Replace("\"sessionindex\":0", "\"sessionindex\":1")));
                }
                finally
                {
                    // Kill(true) ends the whole process tree, and WaitForExit makes sure the
                    // engine has let go of its files before cleanup.
                    pEngine.Kill(true);
                    pEngine.WaitForExit();
                }
            }
            // ClearAllPools closes the pooled connections left by Exec; if a file is still locked,
            // the IOException catch just skips the cleanup.
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(sRoot, true); } catch (IOException) { }
        }

        /// <summary>The settings that map a drop-down or blob table and its three columns, rec_id to Id.</summary>
        static string[] Kind(string sKey, string sTable, string sProp1, string sCol1, string sProp2, string sCol2, string sProp3, string sCol3)
        {
            // For example, Kind("Session1_Blob", "PicsA", ...) yields Name=PicsA, then Fields 0 to
            // 3: rec_id to Id, and each property to its column.
            string sBase = "/DataMappingOverride:0:" + sKey;
            return new[] { sBase + ":Name=" + sTable, sBase + ":Fields:0:rec_id:Name=Id", sBase + ":Fields:1:" + sProp1 + ":Name=" + sCol1,
                sBase + ":Fields:2:" + sProp2 + ":Name=" + sCol2, sBase + ":Fields:3:" + sProp3 + ":Name=" + sCol3 };
        }

        /// <summary>
        /// A refused connection surfaces from .Result as AggregateException and counts as not
        /// ready, as does a non-success status.
        /// </summary>
        static bool Answers(HttpClient pClient)
        {
            try
            {
                return pClient.GetAsync("/Version").Result.IsSuccessStatusCode;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a new connection per call and returns the first column of the first row as text;
        /// CREATE TABLE yields null, which Convert.ToString turns into an empty string.
        /// </summary>
        static string Exec(string sDb, string sSql)
        {
            using (SqliteConnection pConn = new SqliteConnection("Data Source=" + sDb))
            {
                pConn.Open();
                SqliteCommand pCmd = pConn.CreateCommand();
                pCmd.CommandText = sSql;
                return Convert.ToString(pCmd.ExecuteScalar());
            }
        }
    }
}
