/*
 * Hosts the engine's Startup in an in-memory TestServer, one per instance, with project, data and
 * log paths inside a new temporary folder. Construction builds the configuration and the server.
 * Send, Post and Get then block until the answer arrives, and Dispose closes the client and the
 * server and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;

namespace TracerPlus_DotNetCore.Tests
{
    /// <summary>
    /// The engine's own pipeline (Startup) in a test server, with its settings layered as
    /// Program does: appsettings.json, then command-line values as the desktop wrapper passes them.
    /// Each engine gets its own project folder and databases.
    /// </summary>
    public sealed class Engine : IDisposable
    {
        public static readonly string EngineDir = Path.Combine(RepoRoot(), "002_TracerPlusDotNetCore", "src", "TracerPlus_DotNetCore");

        public string Root { get; }
        public string ProjectPath { get; }
        public string DataPath { get; }
        public TestServer Server { get; }
        public HttpClient Client { get; }

        public Engine(params string[] aExtraArgs)
        {
            // A new GUID for each instance keeps tests from sharing files or databases.
            Root = Path.Combine(Path.GetTempPath(), "tpengine-" + Guid.NewGuid().ToString("N"));
            ProjectPath = Path.Combine(Root, "project");
            DataPath = Path.Combine(Root, "data");
            Directory.CreateDirectory(ProjectPath);
            // The command-line provider reads /key=value pairs. Because it is added after the JSON
            // file, these values override appsettings.json, and aExtraArgs can add further
            // settings.
            string[] aArgs = new[] { "/projectpath=" + ProjectPath, "/databasepath=" + DataPath, "/Logging:Path=" + Root }
                .Concat(aExtraArgs).ToArray();
            IConfiguration config = new ConfigurationBuilder()
                .SetBasePath(EngineDir)
                .AddJsonFile("appsettings.json", optional: true)
                .AddCommandLine(aArgs)
                .Build();
            Server = new TestServer(new WebHostBuilder().UseContentRoot(EngineDir).UseConfiguration(config).UseStartup<Startup>());
            Client = Server.CreateClient();
        }

        public static string RepoRoot()
        {
            string sDir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(sDir, "TracerPlus.sln")))
            {
                sDir = Path.GetDirectoryName(sDir);
            }
            return sDir;
        }

        public HttpResponseMessage Send(string sPath, string sJson)
        {
            // The status code is not checked here. Callers read it from the response, and .Result
            // blocks until the reply is in.
            return Client.PostAsync(sPath, new StringContent(sJson, Encoding.UTF8, "application/json")).Result;
        }

        /// <summary>Posts JSON and returns the body of the answer.</summary>
        public string Post(string sPath, string sJson)
        {
            return Send(sPath, sJson).Content.ReadAsStringAsync().Result;
        }

        public string Get(string sPath)
        {
            return Client.GetStringAsync(sPath).Result;
        }

        public void Dispose()
        {
            Client.Dispose();
            Server.Dispose();
            // An IOException while deleting the folder is swallowed, so Dispose does not fail a
            // test because of it.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
