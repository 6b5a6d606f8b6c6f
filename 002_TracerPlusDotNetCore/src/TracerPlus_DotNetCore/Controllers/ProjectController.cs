/*
 * Receives uploaded project files into a configured project folder, and relays project and
 * project-list requests to a remote host named in each request. The upload path is the configured
 * folder plus the uploaded file name, and isInProjectPath must approve the resolved path before
 * any directory or file is created. The two relay actions fetch a URL with a client from
 * IHttpClientFactory and, on success, return the remote body unchanged. Each action writes its
 * input to the event log only at Verbose level, and logs any exception before it returns.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using TracerPlus_DotNetCore.TPCore;
using MIROLIX.Logging.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    [Consumes("application/json", "multipart/form-data")]
    public class ProjectController : Controller
    {
        private readonly IHttpClientFactory _clientFactory;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        /// <summary>
        /// Read from the "projectpath" configuration key when the controller is built. It is null
        /// when the key is absent, and isInProjectPath then treats it as the current directory.
        /// </summary>
        private string m_sProjectPath = "";

        public ProjectController(IConfiguration configuration, IHttpClientFactory clientFactory, MIROLIX_EventLogger pLogger)
        {
            m_sProjectPath = configuration.GetValue<string>("projectpath");
            _clientFactory = clientFactory;
            m_pEventLogger = pLogger;
        }

        /// <summary>
        /// Resolves both the project folder and the candidate to absolute paths, so ".." segments
        /// are collapsed before the comparison. The trailing separator stops a sibling such as
        /// /data/proj2/a.txt from matching the base /data/proj. The comparison is ordinal and so
        /// case-sensitive.
        /// </summary>
        private bool isInProjectPath(string filePath)
        {
            string sBase = Path.GetFullPath(String.IsNullOrEmpty(m_sProjectPath) ? "." : m_sProjectPath);
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sBase += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(filePath).StartsWith(sBase, StringComparison.Ordinal);
        }

        // POST api/Project
        [HttpPost]
        public async Task<ActionResult<string>> ProjectAsync([FromForm] FilePushJSON value)
        {
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ProjectController::ProjectAsync: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // A zero-length upload writes nothing and still returns an empty string. A missing
                // file part throws here and ends in the catch.
                if (value.file.Length > 0)
                {
                    // The leading "." turns a name that starts with a separator into a relative
                    // one, because Path.Combine drops the base when the second part is rooted. For
                    // example, "/skins/a.css" becomes "./skins/a.css" and combines to
                    // "<projectpath>/./skins/a.css".
                    string sFilename = "." + value.file.FileName;
                    string filePath = Path.Combine(m_sProjectPath, sFilename);
                    if (!isInProjectPath(filePath))
                    {
                        return BadRequest();
                    }
                    // Creates any missing subfolders named in the upload. FileMode.Create then
                    // overwrites an existing file of the same name.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                    {
                        await value.file.CopyToAsync(fileStream);
                        await fileStream.FlushAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                // A failure returns the exception text with a success status, while a success
                // returns an empty string.
                return ex.Message;
            }

            return "";
        }

        // POST api/Project/download
        [HttpPost("download")]
        public async Task<ActionResult<string>> Download([FromBody]ProjectRequestJSON value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ProjectController::Download: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                var sHostUrl = value.host;
                var sProjectName = value.project;
                var requestMessage = new HttpRequestMessage(HttpMethod.Get, sHostUrl + "/Project?name=" + WebUtility.UrlEncode(sProjectName));
                var httpClient = _clientFactory.CreateClient();
                var httpResponse = await httpClient.SendAsync(requestMessage);
                if (httpResponse.IsSuccessStatusCode)
                {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    return Ok(result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                // Any exception, including an invalid host URL or a network failure, is reported
                // as 401. A reachable host that answers with a non-success status gives 404.
                return StatusCode(401);
            }
        }


        // POST api/Project/refresh
        [HttpPost("refresh")]
        public async Task<ActionResult<string>> RefreshProjectList([FromBody]ProjectListRefreshJSON value)
        {
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ProjectController::RefreshProjectList: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                var sHostUrl = value.host;
                // Here the host value is the whole request URL, with no path or query appended.
                var requestMessage = new HttpRequestMessage(HttpMethod.Get, sHostUrl);
                var httpClient = _clientFactory.CreateClient();
                var httpResponse = await httpClient.SendAsync(requestMessage);
                if (httpResponse.IsSuccessStatusCode)
                {
                    var result = await httpResponse.Content.ReadAsStringAsync();
                    return Ok(result);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                return StatusCode(401);
            }
        }

    }
}
