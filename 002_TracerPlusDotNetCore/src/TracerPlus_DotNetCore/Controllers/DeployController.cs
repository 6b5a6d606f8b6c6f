/*
 * Relays a GET for a deployment file to another server. The caller gives that server's base
 * address, and the project and file are URL-encoded into its /Deploy query string. An image reply
 * is passed back as a stream and anything else as a string. A non-success status, or any exception
 * (which is logged), gives 404.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MIROLIX.Logging.Core;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class DeployController : Controller
    {
        #region Data Members
        private readonly IHttpClientFactory _clientFactory;
        private readonly MIROLIX_EventLogger m_pEventLogger;


        #endregion Data Members

        public DeployController(IConfiguration configuration, IHttpClientFactory clientFactory, MIROLIX_EventLogger pLogger)
        {
           _clientFactory = clientFactory;
           m_pEventLogger = pLogger;
        }



        // GET Deploy
        [HttpGet]
        public async Task<ActionResult<string>> Deploy(string host, string project, string file)
        {
            try
            {
                if(m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage(string.Format("DeployController::Deploy: {0} {1} {2}", host, project, file), eMIROLIX_SSLoggingLevel.Verbose);
                }
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, host+"/Deploy?project="+WebUtility.UrlEncode(project)+"&file="+WebUtility.UrlEncode(file));

                // The client comes from the injected factory, which manages the lifetimes of the
                // underlying handlers.
                var client = _clientFactory.CreateClient();
                var clientResponse = await client.SendAsync(request);

                if (clientResponse.IsSuccessStatusCode)
                {
                    // The null-conditional checks send a reply with no Content-Type to the string
                    // branch; for example image/png is streamed and text/plain is read as a
                    // string.
                    if (clientResponse.Content.Headers.ContentType?.MediaType?.StartsWith("image") == true)
                    {
                        var stream = await clientResponse.Content.ReadAsStreamAsync();

                        return Ok(stream);
                    }
                    var data = await clientResponse.Content.ReadAsStringAsync();

                    return Ok(data);

                }
                // A failed upstream status of any kind is reported as 404, not passed through.
                return NotFound();
            }
            catch (Exception ex)
            {
                this.m_pEventLogger.logException(ex);
                return NotFound();
            }


        }

    }
}
