/*
 * Accepts a POST of a JSON array whose positions carry, in order, the host id, the profile id, the
 * sync mode, the session list and optionally the dynamic sync filters, and runs one sync against
 * the configured host. DoSync looks up the host in TP_Configuration and parses each session entry
 * into a MIROLIX_Session_Core. It then builds a MIROLIX_TPConnect_Client over the user-data
 * context, gives it the host address, port, profile, configuration, filters and logger, and awaits
 * doSync. The reply is the string form of the client's result, or an empty string when the input
 * is short, the host is unknown or an exception was logged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore;

using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.TPCore;

using MIROLIX.Data.Core;
using MIROLIX.Data;
using MIROLIX.Logging.Core;
using MIROLIX.TracerPlus.Connect.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class SyncController : Controller
    {
        private readonly TPCoreDataDbContext m_pCoreDataContext;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly TP_Configuration m_pConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        private List<MIROLIX_Session> m_aSessionCfgs;

        public SyncController(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, TP_Configuration pConfig, MIROLIX_EventLogger pLogger)
        {
            m_pCoreDataContext = pCoreDb;
            m_pDbContext = pDbContext;
            m_pConfig = pConfig;
            m_pEventLogger = pLogger;
        }

        // POST syncController
        [HttpPost]
        public async Task<ActionResult<string>> DoSync([FromBody]DoSyncJSON[] value)
        {
            // Positions 0 to 3 are read below without further checks, so a null body or fewer than
            // four elements is answered with an empty string instead of an index error.
            if (value == null || value.Length < 4)
            {
                return "";
            }
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("SyncController::DoSync: " + Newtonsoft.Json.JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                int nHostId = value[0].tpchostid;
                int nProfileId = value[1].tpcprofileid;
                string sSyncMode = value[2].system.mode;

                // An unknown host id gives null and ends the request with an empty string before
                // any client is created.
                TPCHost pHost = m_pConfig.getHostById(nHostId);

                if (pHost == null)
                {
                    return "";
                }

                SessionsJSON[] aSessions = value[3].sessions;
                List<MIROLIX_Session> aSessionCfgs = new List<MIROLIX_Session>();
                for (int nIndex = 0; nIndex < aSessions.Length; nIndex++)
                {
                    MIROLIX_Session_Core pSessionCfg = new MIROLIX_Session_Core();
                    pSessionCfg.fromJSON(aSessions[nIndex].session);
                    aSessionCfgs.Add(pSessionCfg);
                }

                int nSessionIndex = 0;
                SyncFilterProps[] aSyncFilters = null;
                // Element 4 is optional; without it the client is given null filter props.
                if (value.Length >= 5)
                {
                    aSyncFilters = value[4].syncfilters;
                }

                bool bRet = false;
                if (nSessionIndex >= 0)
                {
                    MIROLIX_TPConnect_Client pConnectClient = new MIROLIX_TPConnect_Client(m_pDbContext);
                    pConnectClient.EventLogger = m_pEventLogger;
                    pConnectClient.HostAddressAsString = pHost.HostAddress;
                    pConnectClient.HostPort = pHost.HostPort;
                    pConnectClient.ProfileID = nProfileId;
                    pConnectClient.ClientConfig = m_pConfig;
                    pConnectClient.DynamicFilterProps = aSyncFilters;
                    pConnectClient.BlobsBase64PresetFromDb = true;

                    // The awaited result becomes the reply, so a caller sees "True" or "False"
                    // from bool.ToString().
                    bRet = await pConnectClient.doSync();

                    return bRet.ToString();
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and falls through to the same empty reply that a missing
                // host gets.
                m_pEventLogger.logException(ex);
            }
            return "";
        }
    }
}
