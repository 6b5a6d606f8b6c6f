/*
 * Sets up the web host: ConfigureServices reads configuration, works out the database and log
 * locations, creates the event logger, and registers MVC, two database contexts, optional email
 * and proxy settings, shared singletons and three named CORS policies. The runtime then calls
 * Configure, which builds the request pipeline and prepares both databases through a temporary
 * service scope. Default paths come from the machine-wide application data folder plus a subfolder
 * formatted with the assembly's major version. The EventLogger and TPConfiguration properties stay
 * null until ConfigureServices has run.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MIROLIX.Logging.Core;
using System;
using System.IO;
using TracerPlus_DotNetCore.LibCore;
using TracerPlus_DotNetCore.TPCore;
using static TracerPlus_DotNetCore.Properties.Resources;

namespace TracerPlus_DotNetCore
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public int AppMajorVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
            }
        }

        // returns the common AppData path of TracerPlus Only
        private String CommonAppDataAppRootPath
        {
            get
            {
                // Builds the common application data folder, then the SUBDIR_APPDATA_COMPANY
                // subfolder, then a subfolder formatted from the major version; nothing is created
                // on disk here.
                String sAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                sAppData = Path.Combine(sAppData, SUBDIR_APPDATA_COMPANY);
                sAppData = Path.Combine(sAppData, string.Format(SUBDIR_FMT_APP_DATA_APP, AppMajorVersion));
                return sAppData;
            }
        }

        private String AppDataPath
        {
            get
            {
                // Used as the database folder only when userdefineddb is off and databasepath is
                // empty.
                String sAppData = CommonAppDataAppRootPath;
                sAppData = Path.Combine(sAppData, SUBDIR_DATA);
                return sAppData;
            }
        }

        // returns the common AppData path of logging
        public String AppSystemInfoSystemPath
        {
            get
            {
                // Used as the log folder when Logging:Path is unset.
                String sSystemInfo = CommonAppDataAppRootPath;
                sSystemInfo = Path.Combine(sSystemInfo, SUBDIR_SYSTEMINFO_SYSTEM);
                return sSystemInfo;
            }
        }

        public IConfiguration Configuration { get; }
        public TP_Configuration TPConfiguration { get; private set; }
        public MIROLIX_EventLogger EventLogger { get; private set; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // IIS
            services.AddMvc(options => options.EnableEndpointRouting = false).AddNewtonsoftJson().SetCompatibilityVersion(CompatibilityVersion.Version_2_1);
            services.AddSingleton(Configuration);
            services.AddHttpClient();

            // configurations
            String connType = Configuration["ConnectionStrings:Type"];
            String connString = Configuration["ConnectionStrings:TPDatabase"];
            // This is a relative SQLite path, so when databasepath stays empty the core database
            // file is resolved against the process working directory.
            String sCoreDbConnString = "Data Source=TracerPlusCore.db";
            string sCORS = Configuration["CORS"];

            var projectpath = Configuration.GetValue<String>("projectpath");
            var databasepath = Configuration.GetValue<String>("databasepath");
            // GetValue<Boolean> yields false when the key is absent, so by default the built-in
            // SQLite setup is used.
            var userdefineddb = Configuration.GetValue<Boolean>("userdefineddb");

            if (!userdefineddb)
            {
                // default to sqlite connection type if user defined db settings are off
                connType = "SQLITE";
            }

            // With userdefineddb true and no databasepath, both connection strings stay as they
            // are: connString from ConnectionStrings:TPDatabase and the relative core database.
            if ((!userdefineddb) && (String.IsNullOrEmpty(databasepath)))
            {
                // default to AppData common path if app designated database path is empty
                databasepath = AppDataPath;
            }

            if (!String.IsNullOrEmpty(databasepath))
            {
                // override default app database path, creating its folder when it is not there yet
                Directory.CreateDirectory(databasepath);
                // Example: a databasepath of C:\Data gives Filename=C:\Data\TracerPlusCore.db. The
                // core database follows databasepath even when userdefineddb is true.
                sCoreDbConnString = "Filename=" + Path.Combine(databasepath, "TracerPlusCore.db");
                if (!userdefineddb)
                {
                    // override the default tracerplus database path
                    connString = "Filename=" + Path.Combine(databasepath, "TracerPlus.db");
                }
            }

            String loggingpath = Configuration["Logging:Path"];
            String loggingLevel = Configuration["Logging:Level"];
            eMIROLIX_SSLoggingLevel eLoggingLevel = eMIROLIX_SSLoggingLevel.Info;

            // TryParse is case-sensitive here, so a missing, misspelled or differently cased level
            // falls back to Info; a numeric string parses to that enum value.
            if (!Enum.TryParse(loggingLevel, out eLoggingLevel))
            {
                eLoggingLevel = eMIROLIX_SSLoggingLevel.Info;
            }

            if (String.IsNullOrEmpty(loggingpath))
            {
                // default if no value is set in the configuration settings
                loggingpath = AppSystemInfoSystemPath;
            }


                // The logger is built here rather than in the constructor, and its path, file name
                // and level are set before the first message is written.
                EventLogger = new MIROLIX_EventLogger();
                EventLogger.LogFilepath = loggingpath;
                EventLogger.LogFilename = "eventlog.txt";
                EventLogger.LoggingLevel = eLoggingLevel;

            EventLogger.logMessage("Starting Up...", eMIROLIX_SSLoggingLevel.Verbose);

            Console.WriteLine("Project Path: " + projectpath);
            Console.WriteLine("System Path: " + loggingpath);
            Console.WriteLine("Core Database: " + sCoreDbConnString);
            // The raw configured string is printed, not the parsed level, so this can show an
            // empty value while Info is in effect.
            Console.WriteLine("Logging Level: " + loggingLevel);

            EventLogger.logMessage("Project Path: " + projectpath, eMIROLIX_SSLoggingLevel.Verbose);
            EventLogger.logMessage("System Path: " + loggingpath, eMIROLIX_SSLoggingLevel.Verbose);
            EventLogger.logMessage("Core Database: " + sCoreDbConnString, eMIROLIX_SSLoggingLevel.Verbose);
            EventLogger.logMessage("Logging Level: " + loggingLevel, eMIROLIX_SSLoggingLevel.Verbose);

            // database
            services.AddDbContext<TPCoreDataDbContext>(options => { options.UseSqlite(sCoreDbConnString); });

            try
            {
                // Equals is ordinal and case-sensitive, so only an exact SQLSERVER selects SQL
                // Server; any other value, including lowercase, uses SQLite with connString.
                if ((!String.IsNullOrEmpty(connType)) && (connType.Equals("SQLSERVER")))
                {
                    Console.WriteLine("Database - SQL Server");
                    services.AddDbContext<TPUserDataDbContext>(options => { options.UseSqlServer(connString); });
                }
                else if ((!String.IsNullOrEmpty(connType)) && (connType.Equals("SQLITE")))
                {
                    Console.WriteLine("Database - SQLite: " + connString);
                    services.AddDbContext<TPUserDataDbContext>(options => { options.UseSqlite(connString); });
                }
                else // default to sqlite
                {
                    services.AddDbContext<TPUserDataDbContext>(options => { options.UseSqlite(connString); });
                }

                // email service
                if ((Configuration.GetSection("EmailConfiguration") != null) && (Configuration.GetSection("EmailConfiguration").Get<EmailConfiguration>() != null))
                {
                    // The bound EmailConfiguration object is registered as one shared instance.
                    // IEmailService is registered only when that section binds to a non-null
                    // object; otherwise no email service is registered at all.
                    services.AddSingleton<IEmailConfiguration>(Configuration.GetSection("EmailConfiguration").Get<EmailConfiguration>());
                    services.AddTransient<IEmailService, EmailService>();
                }

                // Configure proxy settings
                if (Configuration.GetSection("Proxy") != null)
                {
                    // Registers the Proxy section as bound options for the proxy settings type.
                    services.Configure<MIROLIX_Proxy>(Configuration.GetSection("Proxy"));
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged and startup continues, but any registrations after the
                // failing one in this block are skipped.
                EventLogger.logException(ex);
            }

            // app configuration
            TPConfiguration = new TP_Configuration(projectpath);

            // add to singleton
            services.AddSingleton<TP_Configuration>(TPConfiguration);
            // Registering the already built instances lets request handlers share the same logger
            // and project configuration that startup used.
            services.AddSingleton<MIROLIX_EventLogger>(EventLogger);

            // CORS support
            services.AddCors();

            services.Configure<ApiBehaviorOptions>(options => {
                // With this set, invalid model state no longer triggers an automatic 400 response
                // for API controllers, so actions must check ModelState themselves.
                options.SuppressModelStateInvalidFilter = true;
            });

            services.AddCors(options => {
                // Repeated AddCors calls add to the same options, so all three named policies
                // exist. sCORS is passed as a single origin string.
                options.AddPolicy("AllowSpecificOrigin",
                 builder => {

                    builder.WithOrigins(sCORS);
                });
            });

            services.AddCors(options => {
                options.AddPolicy("AllowAllOrigins",
                 builder => {
                    builder.AllowAnyOrigin();
                });
            });

            services.AddCors(options => {
                options.AddPolicy("AllowAllMethods",
                 builder => {
                    builder.WithOrigins(sCORS).AllowAnyMethod();
                });
            });
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request
        // pipeline.
        public void Configure(IApplicationBuilder app, IHostingEnvironment env)
        {
            // Detailed error pages appear only in Development; other environments send the HSTS
            // header instead.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseHsts();
            }

            // cache prevention Start
            app.Use(async (httpContext, next) =>
            {
                // this code must be BEFORE next()
                httpContext.Response.Headers["Cache-Control"] = "no-cache";

                // Headers can't change once the response has started, which can happen inside
                // next(), so the header is set first. Every later stage's response gets it,
                // including static files.
                await next.Invoke();
            });
            // cache prevention End

            // Each database gets its schema when it is missing: the user database through its
            // migrations, the core database from its model.
            using (var scope = app.ApplicationServices.CreateScope())
            {
                // The contexts are scoped services, so they are resolved from a temporary scope
                // that is disposed at the end of the block. Migrate applies pending migrations.
                // EnsureCreated does nothing when the core database already exists, so later model
                // changes don't reach an existing file.
                scope.ServiceProvider.GetRequiredService<TPUserDataDbContext>().Database.Migrate();
                scope.ServiceProvider.GetRequiredService<TPCoreDataDbContext>().Database.EnsureCreated();
            }

            // This must come before UseStaticFiles: it only rewrites a folder request to its
            // default file, which UseStaticFiles then serves.
            app.UseDefaultFiles();
            app.UseStaticFiles();
            // UseMvc works here only because endpoint routing is disabled in ConfigureServices.
            app.UseMvc();
        }
        
    }
}
