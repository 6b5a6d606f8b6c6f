/*
 * Handles POST requests that delete rows. The target comes from the first element of the request
 * array and the filter from the third, while the second element is not read here. AppState rows
 * are deleted straight from the core-data context. For other tables with a session index of zero
 * or more, a live session first tries to forward the delete to its configured host. If that is not
 * attempted or reports failure, the rows are deleted from the session's mapped table in the
 * user-data context. The reply is an empty string on success and "-1" after a logged exception.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;
using MIROLIX.TracerPlus.Connect.Core;
using TracerPlus_DotNetCore.TPCore;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class DeleteController : Controller
    {

        #region Data Members
        private readonly TPCoreDataDbContext m_pCoreDataContext;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly TP_Configuration m_pTPConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;


        #endregion Data Members

        #region Constructor
        public DeleteController(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            m_pCoreDataContext = pCoreDb;
            m_pDbContext = pDbContext;
            m_pTPConfig = pTPConfig;
            this.m_pEventLogger = pLogger;
        }
        #endregion Constructor

        public IActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public ActionResult<string> Delete([FromBody] RequestJSON[] value)
        {
            string sResp = "";
            try
            {
                if(m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    // If serialization proves too time consuming then comment it out
                    m_pEventLogger.logMessage("DeleteController::Delete: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // value[0] and value[2] are read without checks, so an array shorter than three
                // elements or a missing table throws, and the catch turns that into "-1".
                int nSessIndex = value[0].table.sessionindex;
                if (value[0].table.name == "AppState")
                {
                    // For AppState the session index still goes into the WHERE clause, but no
                    // user-data context or session is passed.
                    string sWhereClause = TPContext_Helper.getWhereClause(value[2].where, nSessIndex, value[2].type, null, true, null);
                    this.m_pCoreDataContext.Database.ExecuteSqlRaw("DELETE FROM AppState " + sWhereClause);
                }
                else if (nSessIndex >= 0)
                {
                    // An explicit cast, so a session of another type throws InvalidCastException,
                    // which is reported as "-1".
                    MIROLIX_Session_Core pSess = (MIROLIX_Session_Core)m_pTPConfig.getSessionByIndex(nSessIndex);

                    bool bSuccess = false;

                    // Sessions is indexed directly, so an index past the end of the list throws
                    // before any delete is tried.
                    if(m_pTPConfig.Sessions[nSessIndex].IsLive)
                    {
                        // A missing host leaves bSuccess false, so the local delete below runs
                        // instead.
                        TPCHost host = m_pTPConfig.getHostById(pSess.HostId);

                        // Send the delete request to the host
                        if (host != null)
                        {
                            MIROLIX_TPConnect_Client pConn = new MIROLIX_TPConnect_Client();

                            pConn.EventLogger        = this.m_pEventLogger;
                            pConn.HostAddressAsString= host.HostAddress;
                            pConn.HostPort           = host.HostPort;
                            pConn.ProfileID          = pSess.LiveProfileId;
                            pConn.ClientConfig       = this.m_pTPConfig;

                            
                            bSuccess = pConn.doLiveModeDelete(nSessIndex, value[2].where, TPContext_Helper.getFilterTypeFromJson(value[2].type));
                        }
                    }

                    // This is the fallback for non-live sessions, for sessions with no host, and
                    // for a live delete that returned false.
                    if(!bSuccess)
                    {
                        string sTableName = m_pDbContext.getMappedTableName(nSessIndex, false, false);
                        string sWhereClause = TPContext_Helper.getWhereClause(value[2].where, nSessIndex, value[2].type, m_pDbContext, true, pSess);
                        this.m_pDbContext.Database.ExecuteSqlRaw("DELETE FROM " + sTableName + sWhereClause);
                    }
                }
                // Also reached for a non-AppState table with a negative session index, where
                // nothing was deleted.
                sResp = "";
            }
            catch (Exception ex)
            {
                this.m_pEventLogger.logException(ex);
                sResp = "-1";
            }
            return sResp;

        }


    }
}
