/*
 * Stores and checks device registrations in the Registration table of the core database, and
 * copies the current device ID and registration code into the shared configuration. getRegStatus
 * reports whether the stored registration for a device and operating mode passes local validation.
 * Apply replaces the whole table with one new registration and then validates it, and Clear
 * empties the table. Requests are positional arrays: element 0 holds the device ID, 1 the
 * operating mode, 2 the registration code, 3 the creator ID and, for Apply, 4 the subscription ID.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using TracerPlus_DotNetCore.TPCore;
using MIROLIX.TracerPlus.Connect.Core;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;

using MIROLIX;
using MIROLIX.Helpers;
using TracerPlus_DotNetCore.Models;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class RegistrationController : Controller
    {
        private readonly TPCoreDataDbContext m_pCoreDataContext;
        private readonly TP_Configuration m_pTPConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;

        public RegistrationController(TPCoreDataDbContext pCoreDb, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            m_pCoreDataContext = pCoreDb;
            m_pTPConfig = pTPConfig;
            m_pEventLogger = pLogger;
        }
        // GET: Registration
        public IActionResult Index()
        {
            return View();
        }


        // POST api/Registration/status
        [HttpPost("status")]
        public async Task<ActionResult<string>> Status([FromBody]ProjectRequestJSON value)
        {
            string sResult = "";

            // Returns 404 for every request.
            return NotFound();
        }


        // POST api/getRegStatus
        [HttpPost("getRegStatus")]
        public async Task<ActionResult<string>> getRegStatus([FromBody]RegistrationJSON[] value)
        {
            bool bRegister = false;
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("RegistrationController::getRegStatus: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                string sDeviceID = value[0].DeviceId;
                string sOpMode = value[1].OpMode;
                string sRegCode = value[2].RegCode;
                string sUserId = value[3].CreatorID;

                // Look up the device ID
                var query = m_pCoreDataContext.Registration.Where(st => st.DeviceId == sDeviceID && st.OpMode == sOpMode);
                // Only the first row that matches both the device ID and the mode is checked; any
                // further matching rows are ignored.
                Registration registration = query.FirstOrDefault();
                if (registration != null)
                {
                    MIROLIX_RegistrationHelper pHelper = new MIROLIX_RegistrationHelper();
                    // Validates the stored code against the creator and device IDs, not the code
                    // sent in the request.
                    bRegister = pHelper.MIROLIX_ValidateRegistration(
                        sUserId,
                        sDeviceID,
                        registration.RegCode,
                        '0',
                        ""
                        );

                    // Set valid regstration in config
                    if (bRegister == true)
                    {
                        // When validation succeeds, the stored code replaces the request's code.
                        // Otherwise the request's own code is what gets written to the
                        // configuration below.
                        sRegCode = registration.RegCode;
                    }
                }
                // Save values in configuration
                if (m_pTPConfig != null && m_pTPConfig.Device != null)
                {
                    // The configuration is updated whether or not the device passed validation.
                    m_pTPConfig.Device.DeviceID = sDeviceID;
                    m_pTPConfig.Device.RegCode = sRegCode;
                }
                
                // bool.ToString gives "True" or "False", so ToLower is needed for valid JSON, for
                // example {"registered":true,"mode":"M1"}.
                return Ok("{\"registered\":"+bRegister.ToString().ToLower() + ",\"mode\":\"" + sOpMode + "\"}");
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
            }

            // Reached only after an exception, and this reply leaves out the mode field.
            return Ok("{\"registered\":" + bRegister.ToString().ToLower() + "}");
        }




        // POST api/Registration/apply
        [HttpPost("apply")]
        public async Task<ActionResult<string>> Apply([FromBody]RegistrationJSON[] value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("RegistrationController::Apply: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // Every existing registration is removed before the new one is added, so after a
                // successful save the table holds just this row. If a later step throws, the
                // removed rows stay removed.
                m_pCoreDataContext.Database.ExecuteSqlRaw("DELETE FROM Registration");

                string sDeviceID = value[0].DeviceId;
                string sOpMode = value[1].OpMode;
                string sRegCode = value[2].RegCode;
                string sCreatorID = value[3].CreatorID;
                string sSubscriptionID = value[4].SubscriptionID;

                // Save registration
                Registration r = new Registration();
                r.RegCode = sRegCode;
                r.OpMode = sOpMode;
                // A non-empty subscription ID is stored in the DeviceId column in place of the
                // device ID. Validation below uses that same value.
                if (!String.IsNullOrEmpty(sSubscriptionID))
                {
                    r.DeviceId = sSubscriptionID;
                }
                else
                {
                    r.DeviceId = sDeviceID;
                }
                m_pCoreDataContext.Registration.Add(r);
                m_pCoreDataContext.SaveChanges();

                // Save values in configuration
                m_pTPConfig.Device.DeviceID = sDeviceID;
                m_pTPConfig.Device.SubscriptionID = sSubscriptionID;
                m_pTPConfig.Device.RegCode = sRegCode;


                // local validation
                MIROLIX_RegistrationHelper pHelper = new MIROLIX_RegistrationHelper();
                bool bRegister = pHelper.MIROLIX_ValidateRegistration(
                    sCreatorID,
                    r.DeviceId,
                    sRegCode,
                    '0',
                    ""
                    );

                // A failed validation returns 404, but the new row and the configuration values
                // have already been saved by this point.
                if (bRegister == false)
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
            }

            // Both success and any caught exception reply 200 with an empty body.
            return Ok(sResult);
        }




        // api/registration/clear
        [Route("clear")]
        public async Task<ActionResult<string>> Clear([FromBody]RegistrationJSON[] value)
        {
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("RegistrationController::Clear: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // Removes every registration. The request body is used only for logging, and the
                // reply is 200 even if the delete fails.
                m_pCoreDataContext.Database.ExecuteSqlRaw("DELETE FROM Registration");
            }
            catch (Exception ex)
            {
                m_pEventLogger.logException(ex);
            }
            return Ok();
        }
    }
}
