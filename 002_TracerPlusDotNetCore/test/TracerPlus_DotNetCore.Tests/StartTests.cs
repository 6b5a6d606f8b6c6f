/*
 * Tests that start a whole Engine and check what it sets up and serves: the start page, the tables
 * of both SQLite databases, the version answer, a few small endpoints and the index page of each
 * controller. Two more tests drive the event logger alone in a fresh temp folder, once writing
 * many messages at once and once writing past a failed rollover. ReadLog reads a log file while it
 * is still open, and CloseLog detaches and closes the logger's listener and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using System.Net.Http;
using System.Text;
using MIROLIX.Logging.Core;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// Every engine's event logger writes through the process-wide Trace listeners, so the start
    /// tests, which read the event log, run when no other engine starts or logs.
    /// </summary>
    [CollectionDefinition("StartTests", DisableParallelization = true)]
    public class StartTestsCollection
    {
    }

    /// <summary>
    /// Because xUnit runs the tests of one collection one at a time, the tests of this class also
    /// never overlap each other.
    /// </summary>
    [Collection("StartTests")]
    public class StartTests
    {
        [Fact]
        public void Start_CreatesBothSchemasAndServesStartPage()
        {
            using (Engine engine = new Engine())
            {
                Assert.Contains("setEnginePath", engine.Get("/"));
                // Counting by name gives 4 only when all four tables exist; SQLite returns
                // COUNT(*) as a long, hence 4L.
                using (var conn = new SqliteConnection("Data Source=" + Path.Combine(engine.DataPath, "TracerPlus.db")))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name IN ('Users','Session32','Session32_DD','Session32_Blob')";
                    Assert.Equal(4L, (long)cmd.ExecuteScalar());
                }
                using (var conn = new SqliteConnection("Data Source=" + Path.Combine(engine.DataPath, "TracerPlusCore.db")))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name IN ('AppState','Registration')";
                    Assert.Equal(2L, (long)cmd.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void Version_AnswersTheEnginesVersionOrBuild()
        {
            using (Engine engine = new Engine())
            {
                string sVersion = typeof(Startup).Assembly.GetName().Version.ToString();
                Assert.Equal(sVersion, engine.Get("/Version"));
                Assert.Equal(sVersion.Split('.')[3], engine.Get("/Version?type=build"));
            }
        }

        [Fact]
        public void SmallEndpoints_Beep_Rfid_Values_AndOptions()
        {
            using (Engine engine = new Engine())
            {
                // Beep and rfid answer with an empty body, and /api/values gives a fixed list of
                // two strings.
                Assert.Equal("", engine.Get("/Notification/Beep?count=2"));
                Assert.Equal("", engine.Post("/Post/rfid", "{\"epc\":\"E2001\",\"antenna\":\"1\"}"));
                Assert.Equal("[\"value1\",\"value2\"]", engine.Get("/api/values"));
                // HttpClient has no shortcut method for OPTIONS, so the request is built by hand;
                // its answer must contain "result":true.
                string sOptions = engine.Client.SendAsync(new HttpRequestMessage(HttpMethod.Options, "/Select")).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains("\"result\":true", sOptions);
            }
        }

        [Theory]
        [InlineData("Login")]
        [InlineData("Post")]
        [InlineData("Update")]
        [InlineData("Delete")]
        [InlineData("Print")]
        [InlineData("Message")]
        [InlineData("ProjectFile")]
        [InlineData("Registration")]
        [InlineData("ImportData")]
        [InlineData("ExportData")]
        public void IndexPage_IsServedForEachController(string sController)
        {
            using (Engine engine = new Engine())
            {
                Assert.Contains("<h1>" + sController + "</h1>", engine.Get("/" + sController));
            }
        }

        /// <summary>Reads the event log while the logger still holds it open.</summary>
        private static string ReadLog(string sFile)
        {
            // FileShare.ReadWrite | FileShare.Delete lets this open succeed while the logger's
            // writer still has the file open for writing; asking for the default FileShare.Read
            // would fail with an IOException.
            using (FileStream pStream = new FileStream(sFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (StreamReader pReader = new StreamReader(pStream))
            {
                return pReader.ReadToEnd();
            }
        }

        private static void CloseLog(MIROLIX_EventLogger pLogger, string sDir)
        {
            // The listener is removed from the process-wide Trace.Listeners before it is closed,
            // so no later trace output reaches a closed writer. A folder that cannot be deleted is
            // left behind.
            TextWriterTraceListener pListener = pLogger.TraceListener;
            Trace.Listeners.Remove(pListener);
            pListener?.Close();
            try { Directory.Delete(sDir, true); } catch (IOException) { }
        }

        [Fact]
        public void EventLog_HoldsTheFirstMessageAndEveryConcurrentOne()
        {
            // The engine's event log lies in engine.Root and is read while the engine still runs,
            // so the first message is checked before anything closes the file.
            using (Engine engine = new Engine("/Logging:Level=Verbose"))
            {
                Assert.Contains("]: Starting Up...", ReadLog(Path.Combine(engine.Root, "eventlog.txt")));
            }

            string sDir = Path.Combine(Path.GetTempPath(), "tplog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            MIROLIX_EventLogger pLogger = new MIROLIX_EventLogger();
            pLogger.LogFilepath = sDir;
            pLogger.LogFilename = "eventlog.txt";
            // A random tag marks this logger's lines, because messages go through the shared Trace
            // listeners and lines from other loggers can land in the same file.
            string sTag = Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                // 10,000 messages are written from up to 8 threads at once.
                Parallel.For(0, 10000, new ParallelOptions { MaxDegreeOfParallelism = 8 }, i => pLogger.logMessage(sTag + " " + i, eMIROLIX_SSLoggingLevel.Info));
                string sLog = ReadLog(Path.Combine(sDir, "eventlog.txt"));
                Assert.DoesNotContain("\0", sLog, StringComparison.Ordinal);
                // each message whole, on its own line, once
                string[] aMine = sLog.Split('\n').Where(s => s.Contains("]: " + sTag + " ")).Select(s => s.Substring(s.IndexOf("]: " + sTag + " ") + 3)).ToArray();
                // Exactly 10,000 lines that form the same set as the messages sent mean that none
                // was lost, repeated or cut.
                Assert.Equal(10000, aMine.Length);
                Assert.True(new HashSet<string>(aMine).SetEquals(Enumerable.Range(0, 10000).Select(i => sTag + " " + i)));
            }
            finally
            {
                CloseLog(pLogger, sDir);
            }
        }

        [Fact]
        public void EventLog_KeepsWritingWhenTheRolloverRenameFails()
        {
            string sDir = Path.Combine(Path.GetTempPath(), "tplog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            string sFile = Path.Combine(sDir, "eventlog.txt");
            // past the one megabyte rollover size, with every rollover name of the next minute taken
            File.WriteAllText(sFile, new string('x', 1100000) + "\n");
            DateTime dtNow = DateTime.Now;
            // Creates 62 empty files, one for each second from two seconds before now to 59
            // seconds after, named in the rollover format.
            for (int i = -2; i < 60; i++)
            {
                File.WriteAllText(Path.Combine(sDir, "eventlog" + dtNow.AddSeconds(i).ToString("_yyyy.MM.dd-HH.mm.ss_") + ".txt"), "");
            }
            MIROLIX_EventLogger pLogger = new MIROLIX_EventLogger();
            pLogger.LogFilepath = sDir;
            pLogger.LogFilename = "eventlog.txt";
            try
            {
                // Both messages are expected in the original file, so after the rename fails the
                // logger must keep writing there.
                pLogger.logMessage("before the rollover", eMIROLIX_SSLoggingLevel.Info);
                pLogger.logMessage("after the rollover", eMIROLIX_SSLoggingLevel.Info);
                string sLog = ReadLog(sFile);
                Assert.Contains("]: before the rollover", sLog);
                Assert.Contains("]: after the rollover", sLog);
            }
            finally
            {
                CloseLog(pLogger, sDir);
            }
        }
    }
}
