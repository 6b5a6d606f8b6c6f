/*
 * Exposes a GET endpoint that beeps the host console a requested number of times and returns 200
 * whatever happens.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.EntityFrameworkCore;
using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.TPCore;
using TracerPlus_DotNetCore.LibCore;
using Microsoft.Extensions.Logging;
using MIROLIX.Logging.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class NotificationController : Controller
    {
        public NotificationController(MIROLIX_EventLogger pLogger)
        {
            m_pEventLogger = pLogger;
        }

        [HttpGet("Beep")]
        public async Task<ActionResult<string>> Beep([FromQuery(Name = "count")]int nCount)
        {
            try
            {
                // A count of zero or less makes no sound.
                for(int nIndex = 0; nIndex < nCount; ++nIndex)
                {
                    System.Console.Beep();
                }
            }
            catch(System.Exception ex)
            {
                // Errors are only logged, and the caller still receives 200.
                m_pEventLogger.logException(ex);
            }
            return Ok();
        }
        //------------------------------------------------------------------------------------------------
        #region Member Variables

        private readonly MIROLIX_EventLogger m_pEventLogger;
        #endregion
        //------------------------------------------------------------------------------------------------
    }
}
