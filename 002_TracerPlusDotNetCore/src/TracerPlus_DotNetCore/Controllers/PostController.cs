/*
 * Stores records posted by clients. A request naming the AppState table is mapped onto an AppState
 * entity by matching field names to property names, then saved through the core data context. Any
 * other request is turned into a session model plus a blob list. Live sessions are first sent to
 * their host through the TPConnect client, and the row is written to the local user database only
 * when that live post did not happen or failed. The response body is the new record id, 1 for a
 * successful live post, or -1 on error.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.EntityFrameworkCore;
using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.TPCore;
using Microsoft.Extensions.Logging;
using MIROLIX.TracerPlus.Connect.Core;
using System.Reflection;
using MIROLIX.Logging.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class PostController : Controller
    {
        public PostController(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            m_pCoreDataContext = pCoreDb;
            m_pDbContext = pDbContext;
            m_pTPConfig = pTPConfig;
            m_pEventLogger = pLogger;
        }

        /// <summary>
        /// Writes the posted EPC to the console and returns an empty string.
        /// </summary>
        [HttpPost("rfid")]
        public ActionResult<string> rfid([FromBody]CSTest sParams)
        {
            System.Console.WriteLine("EPC: " + sParams.epc);
            return "";
        }

        public IActionResult Index()
        {
            return View();
        }

        [HttpPost]
        //JSON example: {"table": {"name":"Contact"} }
        //JSON example: {"table":{"sessionindex":-1,"name":"Session0Table0"}}
        public ActionResult<string> Post([FromBody]RequestJSON[] value)
        {
            int nResultRecordId = -1;
            try
            {
                if(m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage( "PostController::Post: " + Newtonsoft.Json.JsonConvert.SerializeObject(value), 
                      eMIROLIX_SSLoggingLevel.Verbose);
                }
                // Index 0 holds the table name and session index, and index 1 holds the fields.
                // The session index is read before the branch, so a missing table object throws
                // even for AppState.
                int nSessionIndex = value[0].table.sessionindex;
                if(value[0].table.name == "AppState")
                {
                    AppState state = new AppState();
                    foreach (FieldProps field in value[1].fields)
                    {
                        // Property names must match field names exactly, letter case included.
                        // Fields with no matching property are ignored.
                        foreach(var property in state.GetType().GetTypeInfo().GetProperties())
                        {
                            if(property.Name.Equals(field.name))
                            {
                                // int and int? properties are parsed with Int32.Parse, so a
                                // non-numeric value throws and the request returns -1. Other
                                // properties receive the raw string.
                                if(property.PropertyType == typeof(int))
                                {
                                    property.SetValue(state, Int32.Parse(field.value));
                                }
                                else if(property.PropertyType == typeof(Nullable<int>))
                                {
                                    property.SetValue(state, Int32.Parse(field.value));
                                }
                                else
                                {
                                    property.SetValue(state, field.value);
                                }
                            }
                        }
                    }
                    m_pCoreDataContext.AppState.Add(state);
                    m_pCoreDataContext.SaveChanges();
                    // rec_id is read after SaveChanges so that it reflects the row just saved.
                    nResultRecordId = state.rec_id;
                }
                else
                {
                    // Blob fields are pulled out into their own list, alongside the record model
                    // built for the same session.
                    List<Blob> lstBlobs = TPContext_Helper.getSessionBlobs(nSessionIndex, value[1].fields);
                    var record = TPContext_Helper.getSessionModel(nSessionIndex, value[1].fields);

                    // Live sessions try the remote host first. An unknown host id skips straight
                    // to local storage.
                    if(m_pTPConfig.Sessions[nSessionIndex].IsLive)
                    {
                        TPCHost oTPCHost = m_pTPConfig.getHostById(m_pTPConfig.Sessions[nSessionIndex].HostId);
                        if(oTPCHost != null)
                        {
                            MIROLIX_TPConnect_Client oTPConnect_Client = new MIROLIX_TPConnect_Client();
                            oTPConnect_Client.EventLogger = m_pEventLogger;
                            oTPConnect_Client.HostAddressAsString = oTPCHost.HostAddress;
                            oTPConnect_Client.HostPort = oTPCHost.HostPort;
                            oTPConnect_Client.ProfileID = m_pTPConfig.Sessions[nSessionIndex].LiveProfileId;
                            oTPConnect_Client.ClientConfig = m_pTPConfig;
                            bool bRes = oTPConnect_Client.doLiveModePost(nSessionIndex, record, lstBlobs);
                            if(bRes)
                            {
                                // Success reports 1 rather than a real record id, and nothing is
                                // written locally.
                                nResultRecordId = 1;
                            }
                        }
                    }
                    // A value still below zero means the session is not live, has no host, or the
                    // live post failed, so the row is stored locally.
                    if(nResultRecordId < 0)
                    {
                        {
                            nResultRecordId = m_pDbContext.addRowToSession(nSessionIndex, record, false);
                            // Add blobs if needed.
                            foreach (Blob blobItem in lstBlobs)
                            {
                                // Each blob is linked to the new row through key_id before it is
                                // written.
                                blobItem.key_id = nResultRecordId;
                                m_pDbContext.addRowToBlob(nSessionIndex, blobItem, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
                // Reset so that any failure, even one after a partial local save, reports -1.
                nResultRecordId = -1;
            }
            return nResultRecordId.ToString();
        }

        //------------------------------------------------------------------------------------------------
        #region Member Variables

        private readonly TPCore.TPCoreDataDbContext m_pCoreDataContext;
        private readonly TPCore.TPUserDataDbContext m_pDbContext;
        private readonly TPCore.TP_Configuration m_pTPConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        #endregion
        //------------------------------------------------------------------------------------------------
    }
}
