using System;
using System.Diagnostics;
using System.IO;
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
        public void UserDefinedDatabase_MapsSessionToItsTableAndColumns()
        {
            string sRoot = Path.Combine(Path.GetTempPath(), "tpmapping-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(sRoot, "project"));
            string sUserDb = Path.Combine(sRoot, "user.db");
            Exec(sUserDb, "CREATE TABLE Orders (OrderId INTEGER PRIMARY KEY AUTOINCREMENT, Item TEXT, Qty TEXT)");

            TcpListener pPortFinder = new TcpListener(IPAddress.Loopback, 0);
            pPortFinder.Start();
            int nPort = ((IPEndPoint)pPortFinder.LocalEndpoint).Port;
            pPortFinder.Stop();
            string sBase = "http://127.0.0.1:" + nPort;

            ProcessStartInfo pInfo = new ProcessStartInfo("dotnet") { WorkingDirectory = Engine.EngineDir, UseShellExecute = false, RedirectStandardOutput = true };
            foreach (string sArg in new[] { Path.Combine(AppContext.BaseDirectory, "TracerPlus_DotNetCore.dll"), "--urls", sBase,
                "/projectpath=" + Path.Combine(sRoot, "project"), "/databasepath=" + sRoot, "/Logging:Path=" + sRoot, "/userdefineddb=true",
                "/ConnectionStrings:TPDatabase=Data Source=" + sUserDb, "/DataMappingOverride:0:Session1:Name=Orders",
                "/DataMappingOverride:0:Session1:Fields:0:rec_id:Name=OrderId", "/DataMappingOverride:0:Session1:Fields:1:Field1:Name=Item",
                "/DataMappingOverride:0:Session1:Fields:2:Field2:Name=Qty" })
            {
                pInfo.ArgumentList.Add(sArg);
            }
            using (Process pEngine = Process.Start(pInfo))
            using (HttpClient pClient = new HttpClient { BaseAddress = new Uri(sBase) })
            {
                pEngine.OutputDataReceived += (s, e) => { };
                pEngine.BeginOutputReadLine();
                try
                {
                    for (int i = 0; i < 100 && !Answers(pClient); i++)
                    {
                        Thread.Sleep(300);
                    }
                    Func<string, string, string> post = (sPath, sJson) =>
                        pClient.PostAsync(sPath, new StringContent(sJson, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                    post("/DBInit", DataTests.DBINIT);
                    post("/Post", DataTests.PostJson("apple", "3"));
                    post("/Post", DataTests.PostJson("pear", "10"));

                    string sRows = post("/Select", DataTests.SelectJson("Session1", DataTests.Where("Field1", 0, "pear"), 0, sFields: "{\"name\":\"rec_id\"},{\"name\":\"Field1\"},{\"name\":\"Field2\"}"));
                    Assert.Contains("[{\"name\":\"rec_id\", \"value\":\"2\"},{\"name\":\"Field1\", \"value\":\"pear\", \"returnfield\":0},{\"name\":\"Field2\", \"value\":\"10\"", sRows);
                    Assert.Equal("2", post("/RecordCount", "[{\"table\":{\"sessionindex\":0,\"name\":\"Session1\"}},{\"where\":[]},{\"type\":0}]"));
                    Assert.Equal("apple|3,pear|10", Exec(sUserDb, "SELECT group_concat(Item || '|' || Qty) FROM Orders"));
                }
                finally
                {
                    pEngine.Kill(true);
                    pEngine.WaitForExit();
                }
            }
            SqliteConnection.ClearAllPools();
            try { Directory.Delete(sRoot, true); } catch (IOException) { }
        }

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
