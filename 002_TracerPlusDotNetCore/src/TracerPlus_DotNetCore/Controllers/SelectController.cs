/*
 * Answers session-data queries by passing the posted request array to MIROLIX_TPDB, which is built
 * from the core and user database contexts and the shared configuration. A GET returns an empty
 * JSON object, and OPTIONS returns a fixed success message.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using TracerPlus_DotNetCore.TPCore;
using TracerPlus_DotNetCore.Models;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;


namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class SelectController : Controller
    {
        private readonly TPCoreDataDbContext m_pCoreDataContext;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly TP_Configuration m_pTPConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;

        public SelectController(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            m_pCoreDataContext = pCoreDb; 
            m_pDbContext = pDbContext;
            m_pTPConfig = pTPConfig;
            m_pEventLogger = pLogger;
        }        
        public ActionResult<string> Index()
        {
            return "{}";
        }
        // POST api/Select
        [HttpPost]
        public ActionResult<string> Index([FromBody]RequestJSON[] value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("SelectController::Index: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // A new MIROLIX_TPDB is created for each call and given the event logger before
                // selectSessionData runs. The string it returns is sent back as is.
                MIROLIX_TPDB TPDB = new MIROLIX_TPDB(m_pCoreDataContext, m_pDbContext, m_pTPConfig);
                TPDB.EventLogger = m_pEventLogger;
                sResult = TPDB.selectSessionData(value);
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                // An exception's message becomes the response body, with a success status rather
                // than an error code.
                sResult = ex.Message;
            }

            return sResult;
        }
        // POST api/Select
        [HttpOptions]
        public ActionResult<string> Options()
        {
            // A fixed reply for OPTIONS requests that does not depend on any state.
            return "{\"result\":true,\"code\":200,\"message\":\"Success\"}";
        }
    }
}
