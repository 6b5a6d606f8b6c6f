/*
 * Tests the engine's jobs that reach other hosts, each against a Python script from the stubs
 * folder that StandIn runs on its own loopback port. StandIn takes a free port and starts the
 * script with that port plus extra arguments. It blocks until the script prints a line containing
 * "listening", and keeps the script's stdout and stderr for the error if that never happens. The
 * tests post JSON built by ReportRequest or inline strings to an Engine. They then read either
 * what the script saved to disk (print files, .eml files) or the HTTP answer the engine gave.
 * Error cases are posted first, so that the first file a script writes belongs to the first good
 * request.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using Newtonsoft.Json.Linq;
using Xunit;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// A stand-in from stubs/ run on a free loopback port for one test, stopped by its process at
    /// the end. Ready once it prints its "listening" line.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        /// <summary>
        /// Chosen once in the constructor and passed to the script as its first argument after the
        /// script path.
        /// </summary>
        public int Port { get; }
        private readonly Process m_pProcess;
        /// <summary>
        /// The stdout and stderr handlers run on separate threads, hence the lock around each
        /// append.
        /// </summary>
        private readonly StringBuilder m_sbOutput = new StringBuilder();

        public StandIn(string sScript, params string[] aArgs)
        {
            // Port 0 asks the OS for a free port; stopping the listener releases it for the script
            // to bind.
            TcpListener pProbe = new TcpListener(IPAddress.Loopback, 0);
            pProbe.Start();
            Port = ((IPEndPoint)pProbe.LocalEndpoint).Port;
            pProbe.Stop();

            ProcessStartInfo pInfo = new ProcessStartInfo("python3") { RedirectStandardOutput = true, RedirectStandardError = true };
            // The script path under stubs comes first, then the port, then the test's extra
            // arguments, each as its own argument.
            foreach (string sArg in new[] { Path.Combine(Engine.RepoRoot(), "stubs", sScript), Port.ToString() }.Concat(aArgs))
            {
                pInfo.ArgumentList.Add(sArg);
            }
            ManualResetEventSlim pReady = new ManualResetEventSlim();
            m_pProcess = new Process { StartInfo = pInfo };
            // e.Data is null when the stream closes, hence the null-conditional check; the first
            // line containing "listening" releases the wait below.
            m_pProcess.OutputDataReceived += (s, e) => { lock (m_sbOutput) m_sbOutput.AppendLine(e.Data); if (e.Data?.Contains("listening") == true) pReady.Set(); };
            m_pProcess.ErrorDataReceived += (s, e) => { lock (m_sbOutput) m_sbOutput.AppendLine(e.Data); };
            m_pProcess.Start();
            m_pProcess.BeginOutputReadLine();
            m_pProcess.BeginErrorReadLine();
            // After 60 seconds without the line, the script is killed through Dispose and the
            // exception carries everything it printed so far.
            if (!pReady.Wait(TimeSpan.FromSeconds(60)))
            {
                Dispose();
                throw new InvalidOperationException(sScript + " did not start: " + m_sbOutput);
            }
        }

        public string Url => "http://127.0.0.1:" + Port;

        /// <summary>
        /// Also called by the constructor on timeout; it kills only a script that is still running,
        /// then waits for it to exit before releasing the Process.
        /// </summary>
        public void Dispose()
        {
            if (!m_pProcess.HasExited)
            {
                m_pProcess.Kill();
                m_pProcess.WaitForExit();
            }
            m_pProcess.Dispose();
        }
    }

    /// <summary>
    /// The jobs that reach outside hosts: Print (printer), Message (mail server), Login with a cloud
    /// account (sign-in service), Project download/refresh and Deploy (project host), each against
    /// its stand-in.
    /// </summary>
    public class OutsideHostTests
    {
        /// <summary>A Print or Message request: session (or -1 for posted fields only), printer and message parts, fields.</summary>
        static string ReportRequest(int nSessionIndex, string sPrinter, string sMessage, string sFields)
        {
            // Builds the request array: table, printer part, message part, fields, where with type
            // 0, and limits 0 and 50; callers pass {} for the part their job does not use.
            return "[{\"table\":{\"sessionindex\":" + nSessionIndex + ",\"name\":\"Session1\"}}," + sPrinter + "," + sMessage + ",{\"fields\":[" + sFields
                + "]},{\"where\":[],\"type\":0},{\"limits\":{\"offset\":0,\"limit\":50}}]";
        }

        /// <summary>
        /// ROW_FIELDS only names columns to read from the session's rows; POSTED_FIELDS carries
        /// values and is used with session -1, so these values are merged in place of stored rows.
        /// </summary>
        const string ROW_FIELDS = "{\"name\":\"Field1\"},{\"name\":\"Field2\"}";
        const string POSTED_FIELDS = "{\"name\":\"Field1\",\"value\":\"kiwi\"},{\"name\":\"Field2\",\"value\":\"42\"}";

        static void WriteReport(Engine engine, string sName, string sText)
        {
            // Reports go in the project's system folder, which the requests name as systemfolder
            // /system.
            Directory.CreateDirectory(Path.Combine(engine.ProjectPath, "system"));
            File.WriteAllText(Path.Combine(engine.ProjectPath, "system", sName), sText);
        }

        /// <summary>Waits for a stand-in's output file and reads it.</summary>
        static string Delivered(string sPath)
        {
            // Up to 100 polls, 50 ms apart, give about 5 seconds; if the file is still missing,
            // ReadAllText throws FileNotFoundException and the test fails.
            for (int i = 0; i < 100 && !File.Exists(sPath); i++)
            {
                Thread.Sleep(50);
            }
            return File.ReadAllText(sPath);
        }

        /// <summary>A loopback port that nothing listens on.</summary>
        static int ClosedPort()
        {
            // The test starts nothing on this port, so a connection to it fails, which is the
            // printer-down case.
            TcpListener pProbe = new TcpListener(IPAddress.Loopback, 0);
            pProbe.Start();
            int nPort = ((IPEndPoint)pProbe.LocalEndpoint).Port;
            pProbe.Stop();
            return nPort;
        }

        [Fact]
        public void Print_SendsReportMergedWithSessionRowsOrPostedFields_ToPrinter_AndAnswersErrors()
        {
            using (Engine engine = DataTests.EngineWithRecords())
            {
                string sFolder = Path.Combine(engine.Root, "printed");
                // The printer script saves each job in sFolder as print-1.txt, print-2.txt and so
                // on, in arrival order, as the Delivered checks show.
                using (StandIn printer = new StandIn("printer/printer.py", sFolder))
                {
                    // The header takes Field1 of the first row, the body repeats for each row and
                    // the footer closes: with apple, pear and plum this gives STOCK apple, three
                    // body lines and END.
                    WriteReport(engine, "stock.txt", "[FormatHeader]\nSTOCK {DB:Field1}\n[RecordBody]\n{DB:Field1} x {DB:Field2}\n[FormatFooter]\nEND\n");
                    // The ../../outside.txt report path climbs out of the system folder, and the
                    // engine answers it with an error.
                    File.WriteAllText(Path.Combine(engine.Root, "outside.txt"), "outside\n");
                    Func<string, int, string> Printer = (sReport, nPort) =>
                        "{\"printer\":{\"systemfolder\":\"/system\",\"report\":\"" + sReport + "\",\"ipaddr\":\"127.0.0.1\",\"port\":" + nPort + "}}";

                    // A report outside the project, a missing report and a printer that is down answer their error.
                    Assert.NotEqual("", engine.Post("/Print", ReportRequest(0, Printer("../../outside.txt", printer.Port), "{}", ROW_FIELDS)));
                    Assert.NotEqual("", engine.Post("/Print", ReportRequest(0, Printer("missing.txt", printer.Port), "{}", ROW_FIELDS)));
                    // None of these three requests reaches the running printer script, so
                    // print-1.txt belongs to the good request that follows.
                    Assert.NotEqual("", engine.Post("/Print", ReportRequest(0, Printer("stock.txt", ClosedPort()), "{}", ROW_FIELDS)));

                    // The first thing the printer receives is the good report.
                    Assert.Equal("", engine.Post("/Print", ReportRequest(0, Printer("stock.txt", printer.Port), "{}", ROW_FIELDS)));
                    Assert.Equal("STOCK apple\napple x 3\npear x 10\nplum x 7\nEND\n", Delivered(Path.Combine(sFolder, "print-1.txt")));
                    // With session -1, the single posted record feeds both the header and one body
                    // line, so kiwi appears twice.
                    engine.Post("/Print", ReportRequest(-1, Printer("stock.txt", printer.Port), "{}", POSTED_FIELDS));
                    Assert.Equal("STOCK kiwi\nkiwi x 42\nEND\n", Delivered(Path.Combine(sFolder, "print-2.txt")));
                }
            }
        }

        [Fact]
        public void Message_MailsMergedReport_AsBodyOrAttachment_AndAnswersErrorsWithoutSending()
        {
            // The stand-in trusts its new certificate on this machine before it says it listens, so
            // the engine's MailKit client accepts it without any change to EmailService.
            string sFolder = Path.Combine(Path.GetTempPath(), "tpmail-" + Guid.NewGuid().ToString("N"));
            // The finally removes the mail folder even when an assert fails, after the using
            // blocks have stopped the engine and the SMTP script.
            try
            {
                // The script gets its output folder and the account the engine is configured with,
                // and the engine points at localhost on the script's port.
                using (StandIn smtp = new StandIn("smtp/smtp.py", sFolder, "tp@localhost", "secret"))
                using (Engine engine = new Engine("/EmailConfiguration:SmtpServer=localhost", "/EmailConfiguration:SmtpPort=" + smtp.Port,
                    "/EmailConfiguration:SmtpUsername=tp@localhost", "/EmailConfiguration:SmtpPassword=secret"))
                {
                    engine.Post("/DBInit", DataTests.DBINIT);
                    engine.Post("/Post", DataTests.PostJson("apple", "3"));
                    engine.Post("/Post", DataTests.PostJson("pear", "10"));
                    WriteReport(engine, "stock.html", "[FormatHeader]\n<h1>Stock</h1>\n[RecordBody]\n<p>{DB:Field1}: {DB:Field2}</p>\n");
                    // {0} is filled by Replace, not string.Format, with the asattachment value for
                    // each request; attchfilename is a full path under engine.Root.
                    string sMessage = "{\"message\":{\"systemfolder\":\"/system\",\"report\":\"stock.html\",\"recipients\":\"boss@example.com\",\"subject\":\"Stock\","
                        + "\"attchfilename\":\"" + Path.Combine(engine.Root, "stock-report.txt") + "\",\"asattachment\":\"{0}\"}}";

                    // A report outside the project or a bad attachment flag answers the error and sends nothing,
                    // so the first message the mail server receives is the first good one.
                    File.WriteAllText(Path.Combine(engine.Root, "outside.txt"), "outside\n");
                    Assert.NotEqual("", engine.Post("/Message", ReportRequest(0, "{}", sMessage.Replace("stock.html", "../../outside.txt").Replace("{0}", "false"), ROW_FIELDS)));
                    // The value yes is neither true nor false, so the engine answers with an error
                    // and sends nothing.
                    Assert.NotEqual("", engine.Post("/Message", ReportRequest(0, "{}", sMessage.Replace("{0}", "yes"), ROW_FIELDS)));

                    // The three good requests become mail-1 to mail-3: rows merged as the HTML
                    // body, the same merge as an attachment, and the posted fields as the body.
                    Assert.Equal("", engine.Post("/Message", ReportRequest(0, "{}", sMessage.Replace("{0}", "false"), ROW_FIELDS)));
                    engine.Post("/Message", ReportRequest(0, "{}", sMessage.Replace("{0}", "true"), ROW_FIELDS));
                    engine.Post("/Message", ReportRequest(-1, "{}", sMessage.Replace("{0}", "false"), POSTED_FIELDS));

                    // MimeMessage.Load reads each .eml file the script saved, numbered from 1 in
                    // arrival order.
                    MimeMessage[] aMails = Enumerable.Range(1, 3).Select(n => MimeMessage.Load(Path.Combine(sFolder, "mail-" + n + ".eml"))).ToArray();
                    Assert.All(aMails, m => Assert.Equal("boss@example.com", m.To.Mailboxes.Single().Address));
                    // The header appears once, then one paragraph for each of the two posted rows.
                    Assert.Equal("<h1>Stock</h1>\n<p>apple: 3</p>\n<p>pear: 10</p>\n", aMails[0].HtmlBody);
                    // The attachment is the merged text as EmailService writes it to its file, with a line end added.
                    MimePart pAttachment = (MimePart)aMails[1].Attachments.Single();
                    // Only the last part of attchfilename becomes the attachment name, not the
                    // full path.
                    Assert.Equal("stock-report.txt", pAttachment.FileName);
                    Assert.Equal("<h1>Stock</h1>\n<p>apple: 3</p>\n<p>pear: 10</p>\n\n", new StreamReader(pAttachment.Content.Open()).ReadToEnd());
                    Assert.Equal("<h1>Stock</h1>\n<p>kiwi: 42</p>\n", aMails[2].HtmlBody);
                }
            }
            finally
            {
                Directory.Delete(sFolder, true);
            }
        }

        [Fact]
        public void Login_CloudAccount_AddsLocalSessionMask_OrPassesTheRefusal()
        {
            using (Engine engine = new Engine())
            {
                // The sign-in script reads this account list; alice has accountid 7 and teamid 3,
                // and bob is not in it.
                string sUsers = Path.Combine(engine.Root, "cloud-users.json");
                File.WriteAllText(sUsers, "[{\"username\":\"alice\",\"password\":\"pw1\",\"accountid\":\"7\",\"teamid\":\"3\"}]");
                using (StandIn signin = new StandIn("signin/signin.py", sUsers))
                {
                    Directory.CreateDirectory(Path.Combine(engine.ProjectPath, "system"));
                    // Both users are project users with session masks, and alice's 1,2 is expected
                    // back after her cloud sign-in succeeds.
                    File.WriteAllText(Path.Combine(engine.ProjectPath, "system", "users.tac"),
                        "<users><user name=\"alice\" password=\"pw1\" sessionmask=\"1,2\"/><user name=\"bob\" password=\"pw2\" sessionmask=\"1\"/></users>");
                    engine.Post("/DBInit", DataTests.DBINIT);
                    // {0} and {1} are replaced with the username and password for each call;
                    // tpcomurl_login sends the cloud check to the script's /core/login.
                    string sLogin = "[{\"user\":{\"username\":\"{0}\",\"password\":\"{1}\",\"accountid\":\"7\",\"projectloginsenabled\":true,\"logintotpcomaccount\":true,"
                        + "\"tpcomurl_login\":\"" + signin.Url + "/core/login\"}}]";

                    // A successful answer combines the local sessionmask with the teamid of the
                    // cloud account.
                    JObject pOk = JObject.Parse(engine.Post("/Login", sLogin.Replace("{0}", "alice").Replace("{1}", "pw1")));
                    Assert.Equal("1,2", (string)pOk["sessionmask"]);
                    Assert.Equal("success", (string)pOk["result"]);
                    Assert.Equal("3", (string)pOk["teamid"]);

                    // bob is a project user but no cloud user: the service's 403 reason comes back as the answer.
                    AssertAnswer(engine.Send("/Login", sLogin.Replace("{0}", "bob").Replace("{1}", "pw2")), HttpStatusCode.OK,
                        "{\"result\": \"false\", \"reason\": \"unknown user or wrong password\"}");
                }
            }
        }

        /// <summary>
        /// Compares the status and the exact body text, so spacing in the expected JSON must match
        /// the engine's output character for character.
        /// </summary>
        static void AssertAnswer(System.Net.Http.HttpResponseMessage pResponse, HttpStatusCode eStatus, string sBody)
        {
            Assert.Equal(eStatus, pResponse.StatusCode);
            Assert.Equal(sBody, pResponse.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A project host folder with Inventory (project file, readme.txt, logo.png) and Orders.</summary>
        static string ProjectHostFolder(Engine engine, byte[] aImage)
        {
            // Each project is a folder under host with a project.json; the returned folder is what
            // the project host script serves.
            string sFolder = Path.Combine(engine.Root, "host");
            Directory.CreateDirectory(Path.Combine(sFolder, "Inventory"));
            Directory.CreateDirectory(Path.Combine(sFolder, "Orders"));
            File.WriteAllText(Path.Combine(sFolder, "Inventory", "project.json"), "{\"name\":\"Inventory\"}");
            File.WriteAllText(Path.Combine(sFolder, "Orders", "project.json"), "{\"name\":\"Orders\"}");
            File.WriteAllText(Path.Combine(sFolder, "Inventory", "readme.txt"), "hello from the host\n");
            File.WriteAllBytes(Path.Combine(sFolder, "Inventory", "logo.png"), aImage);
            return sFolder;
        }

        [Fact]
        public void Project_DownloadAndRefresh_AnswerWhatTheHostHolds()
        {
            using (Engine engine = new Engine())
            using (StandIn host = new StandIn("projecthost/projecthost.py", ProjectHostFolder(engine, new byte[] { 1 })))
            {
                string sHost = "{\"host\":\"" + host.Url + "\"";
                // download answers the named project's project.json, an unknown name gives 404,
                // and refresh lists both folder names.
                AssertAnswer(engine.Send("/Project/download", sHost + ",\"project\":\"Orders\"}"), HttpStatusCode.OK, "{\"name\":\"Orders\"}");
                Assert.Equal(HttpStatusCode.NotFound, engine.Send("/Project/download", sHost + ",\"project\":\"Missing\"}").StatusCode);
                AssertAnswer(engine.Send("/Project/refresh", sHost + "}"), HttpStatusCode.OK, "[\"Inventory\", \"Orders\"]");
                // R&D is added while the host is running and checks that a project name containing
                // & reaches the host intact.
                string sRandD = Path.Combine(engine.Root, "host", "R&D");
                Directory.CreateDirectory(sRandD);
                File.WriteAllText(Path.Combine(sRandD, "project.json"), "{\"name\":\"R&D\"}");
                AssertAnswer(engine.Send("/Project/download", sHost + ",\"project\":\"R&D\"}"), HttpStatusCode.OK, "{\"name\":\"R&D\"}");
            }
        }

        [Fact]
        public async Task Deploy_ReturnsTextFileAndImage()
        {
            // These bytes are written as logo.png and must come back unchanged through Deploy.
            byte[] aImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
            using (Engine engine = new Engine())
            using (StandIn host = new StandIn("projecthost/projecthost.py", ProjectHostFolder(engine, aImage)))
            {
                // The host URL, project and file go as query parameters, with the file name
                // appended for each request.
                string sDeploy = "/Deploy?host=" + host.Url + "&project=Inventory&file=";
                Assert.Equal("hello from the host\n", engine.Get(sDeploy + "readme.txt"));
                // Comparing raw bytes catches any text decoding on the way, which a string compare
                // would hide.
                Assert.Equal(aImage, await engine.Client.GetByteArrayAsync(sDeploy + "logo.png"));
                Assert.Equal(HttpStatusCode.NotFound, (await engine.Client.GetAsync(sDeploy + "missing.txt")).StatusCode);
                File.WriteAllText(Path.Combine(engine.Root, "host", "Inventory", "R&D.txt"), "notes");
                // The name is escaped so that & is not read as a query separator, which would cut
                // the file parameter down to R.
                Assert.Equal("notes", engine.Get(sDeploy + Uri.EscapeDataString("R&D.txt")));
            }
        }
    }
}
