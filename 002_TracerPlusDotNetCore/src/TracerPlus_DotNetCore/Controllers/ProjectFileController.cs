/*
 * Serves files from the configured project folder by relative name, either as text or as a base64
 * image wrapped in JSON. Both actions prefix the name with ".", combine it with the project
 * folder, and read the file only when isInFolder places the resolved path inside that folder and
 * the file exists. If that lookup fails, they retry once with every "/system/" segment replaced by
 * "/skins/" and check containment again. Missing, unreadable or out-of-folder files all end in
 * 404.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using TracerPlus_DotNetCore.TPCore;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class ProjectFileController : Controller
    {
        private readonly MIROLIX_EventLogger m_pEventLogger;
        private string m_sProjectPath = "";

        public ProjectFileController(IConfiguration configuration, MIROLIX_EventLogger pLogger)
        {
            m_sProjectPath = configuration.GetValue<string>("projectpath");
            m_pEventLogger = pLogger;
        }

        private bool isInProjectPath(string filePath)
        {
            // Delegates to isInFolder with the configured project folder. That folder may be null
            // or empty, which then means the current directory.
            return isInFolder(m_sProjectPath, filePath);
        }

        /// <summary>
        /// Static, so the same containment test works for any folder. GetFullPath collapses ".."
        /// first, and the separator appended to the base stops /data/proj from accepting
        /// /data/proj2.
        /// </summary>
        internal static bool isInFolder(string sFolder, string filePath)
        {
            string sBase = Path.GetFullPath(String.IsNullOrEmpty(sFolder) ? "." : sFolder);
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sBase += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(filePath).StartsWith(sBase, StringComparison.Ordinal);
        }
        // GET: ProjectFile
        public IActionResult Index()
        {
            return View();
        }

        // POST api/file
        [HttpPost]
        public ActionResult ProjectFile([FromBody]FileRequestJSON value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ProjectFileController::ProjectFile: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // The "." prefix makes a rooted name relative, so Path.Combine keeps the project
                // folder. It also leaves the leading slash in place, so "/system/" can match at
                // the start of the name.
                string sFullFilename = "." + value.filename;
                string filePath = Path.Combine(m_sProjectPath, sFullFilename);
                if (isInProjectPath(filePath) && System.IO.File.Exists(filePath))
                {
                    sResult = System.IO.File.ReadAllText(filePath);
                    return Ok(sResult);
                }
                // hacky bypass in case fonts, css etc refs is set to load from /system/ dir
                else
                {
                    // For example, "/system/fonts/a.woff" becomes "./system/fonts/a.woff" and then
                    // "./skins/fonts/a.woff". Replace changes every occurrence, not just the
                    // first.
                    sFullFilename = sFullFilename.Replace("/system/", "/skins/");
                    filePath = Path.Combine(m_sProjectPath, sFullFilename);
                    if (isInProjectPath(filePath) && System.IO.File.Exists(filePath))
                    {
                        sResult = System.IO.File.ReadAllText(filePath);
                        return Ok(sResult);
                    }
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                sResult = ex.Message;
            }
            // Reached after an exception, or when neither candidate path resolved to an existing
            // file inside the folder.
            return NotFound();
        }

        // POST api/file/image
        [HttpPost("image")]
        public ActionResult image([FromBody]FileRequestJSON value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ProjectFileController::image: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                string sFilename = "." + value.filename;
                string filePath = Path.Combine(m_sProjectPath, sFilename);
                if (isInProjectPath(filePath) && System.IO.File.Exists(filePath))
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(filePath);
                    // The media type is always image/png, whatever the file's real format.
                    string file = "data:image/png;base64," + Convert.ToBase64String(bytes);
                    // The response JSON is built by concatenation and echoes the request's
                    // controlid together with the data URL.
                    sResult = "{\"controlid\":\"" + value.controlid + "\",\"data\":\"" + file + "\"}";

                    return Ok(sResult);
                }
                // hacky bypass in case fonts, css etc refs is set to load from /system/ dir
                else
                {
                    sFilename = sFilename.Replace("/system/", "/skins/");
                    filePath = Path.Combine(m_sProjectPath, sFilename);
                    if (isInProjectPath(filePath) && System.IO.File.Exists(filePath))
                    {
                        byte[] bytes = System.IO.File.ReadAllBytes(filePath);
                        string file = "data:image/png;base64," + Convert.ToBase64String(bytes);
                        sResult = "{\"controlid\":\"" + value.controlid + "\",\"data\":\"" + file + "\"}";

                        return Ok(sResult);
                    }
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                sResult = ex.Message;
            }

            return NotFound();
        }

    }
}
