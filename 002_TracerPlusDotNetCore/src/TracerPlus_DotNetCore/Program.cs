/*
 * Starts the web application. It builds a host from the default builder, rooted at the current
 * working directory, with configuration from an optional appsettings.json and then the
 * command-line arguments, and hands request setup to Startup.
 */
using System.IO;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;

namespace TracerPlus_DotNetCore
{
    public class Program
    {
        public static void Main(string[] args)
        {
            BuildWebHost(args).Run();
        }

        /// <summary>
        /// Command-line values are added after the JSON file, so a key given on the command line
        /// overrides the same key in appsettings.json. A missing file raises no error.
        /// </summary>
        public static IWebHost BuildWebHost(string[] args) =>
            WebHost.CreateDefaultBuilder(args)
             .UseContentRoot(Directory.GetCurrentDirectory())
             .UseConfiguration(new ConfigurationBuilder()
                 .SetBasePath(Directory.GetCurrentDirectory())
                 .AddJsonFile("appsettings.json", optional: true)
                 .AddCommandLine(args)
                 .Build())
            .UseStartup<Startup>()
            .Build();
    }
}
