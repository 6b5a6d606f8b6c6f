/*
 * Handles a POST that updates rows either in the AppState table of the core database or in a
 * mapped session table of the user database, optionally inserting a row when nothing matched. The
 * request array holds table settings at position 0, the field/value list at 1 and the where
 * filters with their combine type at 2. For AppState, TPContext_Helper builds the SET and WHERE
 * text and the parameters for a raw UPDATE. For a session, a live session is first sent to its
 * configured host through MIROLIX_TPConnect_Client, and the local UPDATE/insert path runs only
 * when that live save did not report success. The reply is "1" on completion and "-1" after a
 * logged exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.TPCore;
using MIROLIX.Data;
using MIROLIX.Logging.Core;
using MIROLIX.Data.Core;
using MIROLIX.TracerPlus.Connect.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class UpdateController : Controller
    {
        private readonly TPCoreDataDbContext m_pCoreDataContext;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly TP_Configuration m_pTPConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;

        public UpdateController(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            m_pCoreDataContext = pCoreDb;
            m_pDbContext = pDbContext;
            m_pTPConfig = pTPConfig;
            m_pEventLogger = pLogger;
        }

        // GET: Update
        public IActionResult Index()
        {            
            // Renders the default view for this controller without a model.
            return View();
        }


        // POST updatecontroller
        [HttpPost]
        public ActionResult<string> Update([FromBody]RequestJSON[] value)
        {
            // Every path through the try block ends by setting "1", and the catch sets "-1".
            string sRet = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("UpdateController::Update: " + Newtonsoft.Json.JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // The session index is only used when the table name is not AppState, and a
                // negative value skips the session branch entirely.
                int nSessionIndex = value[0].table.sessionindex;
                // bool.Parse accepts only "true" or "false" (case-insensitive, surrounding
                // whitespace allowed); any other text or null throws and the request returns "-1".
                bool bAppendIfNotFound = bool.Parse(value[0].table.appendifnotfound);
                                
                if (value[0].table.name == "AppState")
                {
                    // AppState passes session index -1 and no user-data context to the helpers,
                    // unlike the session branch below, which passes its index and m_pDbContext.
                    String sWhereClause = TPContext_Helper.getWhereClause(value[2].where, -1, value[2].type, null, true);
                    String sFieldList = TPContext_Helper.getUpdateFieldList(value[1].fields, -1, false, null);

                    IEnumerable<DbParameter> pParameters = TPContext_Helper.GetAppStateParameterList(value[1].fields, -1, m_pCoreDataContext);


                    // ExecuteSqlRaw returns the number of rows affected; zero means no AppState
                    // row matched the where filters, which is the only case that can lead to an
                    // insert.
                    int nRetCount = m_pCoreDataContext.Database.ExecuteSqlRaw("UPDATE AppState " + sFieldList + sWhereClause, pParameters);

                    if (nRetCount <= 0)
                    {
                        if (bAppendIfNotFound)
                        {
                            // The new row is filled by matching each field name to an AppState
                            // property by exact, case-sensitive name; fields with no matching
                            // property are ignored.
                            AppState pAppState = new AppState();
                            foreach (FieldProps pFieldProps in value[1].fields)
                            {
                                foreach (PropertyInfo pPropInfo in pAppState.GetType().GetTypeInfo().GetProperties())
                                {
                                    if (pPropInfo.Name.Equals(pFieldProps.name))
                                    {
                                        // int and int? properties are parsed from text, so a
                                        // non-numeric value throws and the request returns "-1";
                                        // every other property is assigned the string as is, and
                                        // SetValue throws if that property cannot hold a string.
                                        if (pPropInfo.PropertyType == typeof(int))
                                        {
                                            pPropInfo.SetValue(pAppState, int.Parse(pFieldProps.value));
                                        }
                                        else if (pPropInfo.PropertyType == typeof(int?))
                                        {
                                            pPropInfo.SetValue(pAppState, int.Parse(pFieldProps.value));
                                        }
                                        else
                                        {
                                            pPropInfo.SetValue(pAppState, pFieldProps.value);
                                        }
                                    }
                                }
                            }
                            m_pCoreDataContext.AppState.Add(pAppState);
                            m_pCoreDataContext.SaveChanges();
                        }
                    }

                }
                else if (nSessionIndex >= 0)
                {
                    List<TracerPlus_DotNetCore.Models.Blob> pBlobs = TPContext_Helper.getSessionBlobs(nSessionIndex, value[1].fields);
                    TracerPlus_DotNetCore.Models.Session pSession = TPContext_Helper.getSessionModel(nSessionIndex, value[1].fields);

                    bool bLiveSave = false;

                    // Live sessions are sent to their host first; if the host id is unknown,
                    // bLiveSave stays false and the local database path runs instead.
                    if (m_pTPConfig.Sessions[nSessionIndex].IsLive)
                    {
                        TPCHost pHost = m_pTPConfig.getHostById(m_pTPConfig.Sessions[nSessionIndex].HostId);
                        if (pHost != null)
                        {
                            MIROLIX_TPConnect_Client pConnectClient = new MIROLIX_TPConnect_Client();
                            pConnectClient.EventLogger = m_pEventLogger;
                            pConnectClient.HostAddressAsString = pHost.HostAddress;
                            pConnectClient.HostPort = pHost.HostPort;
                            pConnectClient.ProfileID = m_pTPConfig.Sessions[nSessionIndex].LiveProfileId;
                            pConnectClient.ClientConfig = m_pTPConfig;

                        
                            // Only a true return skips the local table; a false return leaves the
                            // update and any insert to the code below.
                            bLiveSave = pConnectClient.doLiveModeUpdate(nSessionIndex,
                                             pSession,
                                                    pBlobs,
                                                 value[2].where,
                                                        TPContext_Helper.getFilterTypeFromJson(value[2].type), bAppendIfNotFound);

                        
                        }                        
                    }
                    

                    if(!bLiveSave)
                    {
                        // Copies each where-filter value onto the session model by property name,
                        // so a row inserted later carries the values it was searched by. Example:
                        // a filter whose name matches an int property and whose value is "5" sets
                        // that property to 5, while "abc" throws.
                        foreach (FilterProps pFilterProps in value[2].where)
                        {
                            foreach (PropertyInfo pPropInfo in pSession.GetType().GetTypeInfo().GetProperties())
                            {
                                if (pPropInfo.Name.Equals(pFilterProps.name))
                                {
                                    if (pPropInfo.PropertyType == typeof(int))
                                    {
                                        pPropInfo.SetValue(pSession, int.Parse(pFilterProps.value));
                                    }
                                    else if (pPropInfo.PropertyType == typeof(int?))
                                    {
                                        pPropInfo.SetValue(pSession, int.Parse(pFilterProps.value));
                                    }
                                    else
                                    {
                                        pPropInfo.SetValue(pSession, pFilterProps.value);
                                    }
                                }
                            }
                        }


                        // A null session config skips both the update and the insert, yet the
                        // reply is still "1"; a config of another type makes the cast throw,
                        // giving "-1".
                        MIROLIX_Session_Core pSessionCfg = (MIROLIX_Session_Core)m_pTPConfig.getSessionByIndex(nSessionIndex);

                        if (pSessionCfg != null)
                        {
                            // The physical table name comes from the context's mapping for this
                            // session index and is placed directly before the SET and WHERE text.
                            String sRawTableName = m_pDbContext.getMappedTableName(nSessionIndex);

                            String sWhereClause = TPContext_Helper.getWhereClause(value[2].where, nSessionIndex, value[2].type, m_pDbContext, true, pSessionCfg);
                            String sFieldList = TPContext_Helper.getUpdateFieldList(value[1].fields, nSessionIndex, false, m_pDbContext);

                            IEnumerable<DbParameter> pParameters = TPContext_Helper.GetParameterList(value[1].fields, nSessionIndex, m_pDbContext);


                            // The affected-row count decides whether the append path runs, exactly
                            // as in the AppState branch.
                            int nRetCount = m_pDbContext.Database.ExecuteSqlRaw("UPDATE " + sRawTableName + sFieldList + sWhereClause, pParameters);

                            if (nRetCount <= 0)
                            {
                                if (bAppendIfNotFound)
                                {
                                    // addRowToSession returns the id that each blob takes as its
                                    // key_id, which links the blobs to the newly inserted row.
                                    int nInsertId = m_pDbContext.addRowToSession(nSessionIndex, pSession, false);

                                    //Add blobs from sync here.
                                    foreach (Blob pBlob in pBlobs)
                                    {
                                        pBlob.key_id = nInsertId;
                                        m_pDbContext.addRowToBlob(nSessionIndex, pBlob);
                                    }

                                }
                            }
                        }
                    }
                    
                                          
                }

                // Reached by every branch that finished without throwing, including an update that
                // matched nothing with append off and a negative session index that did nothing.
                sRet = "1";
            }
            catch (Exception ex)
            {
                // "-1" tells the caller the request failed; the details are only in the log.
                m_pEventLogger.logException(ex);
                sRet = "-1";
            }            
            return sRet;
        }
    }
}
