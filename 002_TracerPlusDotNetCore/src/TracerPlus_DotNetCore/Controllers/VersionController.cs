/*
 * Answers GET /version with the file version of the assembly that contains Startup, formatted as
 * major.minor.build.revision, or only the revision number when the query has type=build. Any
 * failure, such as a missing version attribute, is logged and the placeholder "-.-.-.-" is
 * returned.
 */
using System;
using System.Reflection;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;

using TracerPlus_DotNetCore.Models;
using MIROLIX.Logging.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class VersionController : Controller
    {
        private readonly MIROLIX_EventLogger m_pEventLogger;

        public VersionController(MIROLIX_EventLogger pLogger)
        {
            m_pEventLogger = pLogger;
        }
                
        // GET /version - gets the version of the .Net DLL
        [HttpGet]
        public ActionResult<string> Version([FromQuery(Name = "type")]string sType)
        {
            // Placeholder reply that is kept, or restored, when reading or parsing the version
            // throws.
            string sRet = "-.-.-.-";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("VersionController::Version: " + sType , eMIROLIX_SSLoggingLevel.Verbose);
                }

                var attribute = (System.Reflection.AssemblyInformationalVersionAttribute)System.Reflection.Assembly.GetEntryAssembly().GetCustomAttribute(typeof(System.Reflection.AssemblyInformationalVersionAttribute));
                var version = attribute.InformationalVersion;

                var assemblyAttributes = typeof(Startup).GetTypeInfo().Assembly.GetCustomAttributes();
                var fileVersion = (AssemblyFileVersionAttribute)typeof(Startup).GetTypeInfo().Assembly.GetCustomAttribute(typeof(AssemblyFileVersionAttribute));

                var vals = fileVersion.Version.Split('.');

                var v = new Version(fileVersion.Version);
                                
                sRet = v.Major + "." + v.Minor + "." + v.Build + "." + v.Revision;

                // The comparison is case-sensitive, so type=Build returns the full version.
                if ("build".Equals(sType))
                {
                    sRet = (v.Revision).ToString();
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                sRet = "-.-.-.-";
            }            
            return sRet;
        }
    }
}
