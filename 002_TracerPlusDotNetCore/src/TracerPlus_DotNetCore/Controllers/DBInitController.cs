/*
 * Exposes a POST endpoint that takes an array of database-initialization entries, loads them into
 * the shared configuration and then has a database helper set up users through the user-data
 * context. The configuration is filled first because the helper is built from it, so initFromJSON
 * has to run before initUsers. Any exception is logged and turned into status 500, and success
 * returns an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Runtime.Serialization.Json;
using TracerPlus_DotNetCore.TPCore;
using MIROLIX.Logging.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Data.SqlClient;


namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class DBInitController : Controller
    {

        #region Data Members
        /// <summary>
        /// The logger, user-data context and configuration are injected through the constructor and
        /// shared with the database helper on each request.
        /// </summary>
        private readonly MIROLIX_EventLogger m_pEventLogger;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly TP_Configuration m_pConfig;
        private string m_sProjectPath = "";

        #endregion Data Members

        #region Constructor

        public DBInitController(TPUserDataDbContext pDbContext, TP_Configuration pConfig, MIROLIX_EventLogger pLogger)
        {

            m_pDbContext = pDbContext;
            m_pConfig    = pConfig;
            this.m_pEventLogger = pLogger;

        }

        #endregion Constructor

        #region Controller Endpoint methods

        // POST <controller>/DBInit
        /// <summary> Client hands the acitons of reset of the server database 
        /// determined by the server
        ///
        /// <param name = "value string"></param>
        /// </summary>
        [HttpPost]
        public ActionResult<string> DBInit([FromBody] DBInitJSON[] value)
        {
			try
			{

                // The whole request is serialized only at Verbose level, so normal requests don't
                // pay for it.
                if(m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    // If serialization proves too time consuming then comment it out
                    m_pEventLogger.logMessage("DBInitController::DBInit: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

				// With no configuration injected the request does nothing and still returns an
				// empty string.
				if (this.m_pConfig != null)
				{

					m_pConfig.initFromJSON(value);
					// The helper gets the logger after it is constructed, so EventLogger is
					// assigned before initUsers runs.
					MIROLIX_TPDB db = new MIROLIX_TPDB(null, this.m_pDbContext, this.m_pConfig);
					db.EventLogger = this.m_pEventLogger;

					db.initUsers();

				}
			}
			catch (Exception ex)
			{
				this.m_pEventLogger.logException(ex);
				return StatusCode(500);
			}
			return "";

        }
        #endregion Controller Endpoint methods

    }
}
