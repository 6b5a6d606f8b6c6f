/*
 * Counts the records that match a client filter, in one of three places: the AppState table, a
 * remote host over a live connection, or a locally mapped session table. The request is a
 * positional array: element 0 carries the table name and session index, element 1 the where data,
 * and element 2 the filter type. For live sessions a live count is tried first; a negative live
 * result, or no live attempt at all, falls through to a raw SQL count on the local table. The
 * count is returned as text, and "-1" means no count was produced.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;
using TracerPlus_DotNetCore.TPCore;
using TracerPlus_DotNetCore.Models;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;
using MIROLIX.TracerPlus.Connect.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class RecordCountController : Controller
    {
        private readonly TPCoreDataDbContext m_pCoreDataContext;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly TP_Configuration m_pTPConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;

        public RecordCountController(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            m_pCoreDataContext = pCoreDb;
            m_pDbContext = pDbContext;
            m_pTPConfig = pTPConfig;
            m_pEventLogger = pLogger;
        }

        /// <summary>
        /// Returns, as text, the number of Session1 rows whose Field1 equals a fixed literal.
        /// </summary>
        public ActionResult<string> Index()
        {
            string sResult = "";
            using (var db = m_pDbContext)
            {
                sResult = db.Session1.Where(o => o.Field1 == "Wahoooooo").Count().ToString();
            }
            return sResult;
        }

        [HttpPost]
        public ActionResult<string> GetRecordCount([FromBody]RequestJSON[] value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("RecordCountController::GetRecordCount: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // An array with fewer than three elements throws here or further down, and the
                // catch turns that into "-1".
                int nSessionIndex = value[0].table.sessionindex;
                int nResult = -1;
                if (value[0].table.name == "AppState")
                {
                    string sWhereClause = TPContext_Helper.getWhereClause(value[1].where, nSessionIndex, value[2].type, null, true, null);
                    // AppState is read from the core database. Its where clause is built with no
                    // user context and no session, and the count is taken over the rows the raw
                    // SELECT returns.
                    nResult = m_pCoreDataContext.AppState.FromSqlRaw("SELECT * FROM AppState" + sWhereClause).Count();
                }
                // Check if in live mode
                else if (nSessionIndex >= 0 && m_pTPConfig != null)
                {
                    MIROLIX_Session_Core pSession = (MIROLIX_Session_Core)m_pTPConfig.getSessionByIndex(nSessionIndex);
                    if (pSession != null && pSession.IsLive)
                    {

                        // Get the count
                        var pHost = m_pTPConfig.getHostById(pSession.HostId);
                        if (pHost != null)
                        {
                            MIROLIX_TPConnect_Client pConnect = new MIROLIX_TPConnect_Client();
                            pConnect.EventLogger = m_pEventLogger;
                            pConnect.HostAddressAsString = pHost.HostAddress;
                            pConnect.HostPort = pHost.HostPort;
                            pConnect.ProfileID = pSession.LiveProfileId;
                            pConnect.ClientConfig = m_pTPConfig;
                            // The live host counts the records itself, and its answer stands
                            // unless it is negative.
                            nResult = pConnect.doLiveModeRecordCount(nSessionIndex, value[1].where, TPContext_Helper.getFilterTypeFromJson(value[2].type));
                        }
                    }
                    // Check for local data
                    if (nResult < 0)
                    {
                        var table = m_pDbContext.getSessionByIndex(nSessionIndex);
                        string sTableName = m_pDbContext.getMappedTableName(nSessionIndex, false, false);
                        string sWhereClause = TPContext_Helper.getWhereClause(value[1].where, nSessionIndex, value[2].type, m_pDbContext, true, pSession);
                        // This is the fallback for non-live sessions, a missing host or a negative
                        // live answer. The session's mapped table name is spliced into the SELECT,
                        // and pSession may be null at this point.
                        nResult = m_pDbContext.fromSqlRaw<Session>(m_pDbContext.getSessionTypeByIndex(nSessionIndex), "SELECT * FROM " + sTableName + sWhereClause).Count();
                    }
                }
                // A negative session index for any table other than AppState leaves nResult at -1.
                sResult = nResult.ToString();
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                sResult = "-1";
            }
            return sResult;
        }

        // POST api/Select
        [HttpOptions]
        public ActionResult<string> Options()
        {
            return "{\"result\":true,\"code\":200,\"message\":\"Success\"}";
        }
    }
}
