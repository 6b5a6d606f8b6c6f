/*
 * Sends a report by email. The posted request array is read by position, and the report file is
 * resolved under the configured project path. The data to render comes either from a stored
 * session or from the posted field list. The email service is first loaded with subject, recipient
 * and attachment settings, then handed to the printer as its sender before doPrint runs. The
 * response is 200 with an empty string on success or the exception message on failure, and
 * requests naming the AppState table send nothing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.EntityFrameworkCore;
using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.TPCore;
using TracerPlus_DotNetCore.LibCore;
using Microsoft.Extensions.Configuration;
using MIROLIX.Logging.Core;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class MessageController : Controller
    {
        public MessageController(IConfiguration configuration, IEmailConfiguration emailconfig, IEmailService email, 
          TPUserDataDbContext pDbContext, TP_Configuration pTPConfig, MIROLIX_EventLogger pLogger)
        {
            // The projectpath setting is read once here and roots every report path this
            // controller builds.
            m_sProjectPath = configuration.GetValue<string>("projectpath");
            m_iEmailConfig = emailconfig;
            m_iEmailService = email;
            m_pDbContext = pDbContext;
            m_pTPConfig = pTPConfig;
            m_pEventLogger = pLogger;
        }

        public IActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public async Task<ActionResult<string>> Message([FromBody]RequestJSON[] value)
        {
            string sResult = "";
            try
            {
                if(m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage( "MessageController::Message: " + Newtonsoft.Json.JsonConvert.SerializeObject(value), 
                      eMIROLIX_SSLoggingLevel.Verbose);
                }
                // The using block disposes the injected context when the request finishes.
                using(m_pDbContext)
                {
                    // Positions carry fixed meanings: [0] table, [2] message settings, [3] fields,
                    // [4] where clause and filter type, [5] limits. A shorter array throws, and
                    // the exception message becomes the response.
                    int nSessionIndex = value[0].table.sessionindex;
                    // The leading dot keeps a folder such as /system/ relative, so Path.Combine
                    // appends it to the project path. Without the dot, Path.Combine would treat it
                    // as rooted and discard the project path.
                    string sMessagePath = "." + value[2].message.systemfolder;
                    string sFilePath = System.IO.Path.Combine(m_sProjectPath, sMessagePath);
                    sFilePath = System.IO.Path.Combine(sFilePath, value[2].message.report);
                    if(!System.IO.File.Exists(sFilePath))
                    {
                        // When the report is missing from the given folder, the same name is tried
                        // under /Messages/. Only forward-slash paths are rewritten.
                        sFilePath = sFilePath.Replace("/system/", "/Messages/");
                    }
                    // Rejects a combined path that ends up outside the project folder. The thrown
                    // exception's message is returned by the catch below.
                    if(!ProjectFileController.isInFolder(m_sProjectPath, sFilePath))
                    {
                        throw new System.IO.FileNotFoundException("The report file is not in the project folder.", value[2].message.report);
                    }
                    if(value[0].table.name != "AppState")
                    {
                        LibCore.EmailMessage message = new LibCore.EmailMessage();
                        message.Subject = value[2].message.subject;
                        // bool.Parse accepts only true or false in any letter case; any other text
                        // throws and aborts the send.
                        message.SendAsAttachment = bool.Parse(value[2].message.asattachment);
                        message.AttachmentFilename = value[2].message.attchfilename;
                        LibCore.EmailAddress email = new LibCore.EmailAddress();
                        // The whole recipients string becomes a single address entry.
                        email.Address = value[2].message.recipients;
                        message.ToAddresses.Add(email);
                        // The message must be set on the service before doPrint, because that same
                        // service is the printer's sender below.
                        m_iEmailService.setEmailMessage(message);
                        // A non-negative index pulls matching rows from the stored session. An
                        // empty or null selection sends nothing.
                        if(nSessionIndex >= 0)
                        {
                            {
                                TPCore.MIROLIX_TPDB oTpDb = new TPCore.MIROLIX_TPDB(null, m_pDbContext, m_pTPConfig);
                                System.Data.DataTable dtSessionData = oTpDb.selectSessionDataAsTable(nSessionIndex, value[3].fields,
                                  value[4].where, TPContext_Helper.getFilterTypeFromJson(value[4].type), value[5].limits);
                                if(dtSessionData != null && dtSessionData.Rows.Count > 0)
                                {
                                    MIROLIX.Data.MIROLIX_Printer printer = new MIROLIX.Data.MIROLIX_Printer();
                                    // The cast throws InvalidCastException if the registered email
                                    // service does not implement IPTS_Endpoint. That exception is
                                    // caught and returned like any other error.
                                    printer.Sender = (MIROLIX.Net.IPTS_Endpoint)m_iEmailService;
                                    printer.ReportFormat.ReportFilename = sFilePath;
                                    printer.ReportFormat.DataToPrint = dtSessionData;
                                    printer.doPrint();
                                }
                            }
                        }
                        else
                        {
                            // A negative index renders the posted fields instead, as a one-row
                            // table whose columns are the field names. No fields means nothing is
                            // sent, and a repeated field name makes Columns.Add throw.
                            if(value[3].fields != null && value[3].fields.Length > 0)
                            {
                                System.Data.DataTable dtContact = new System.Data.DataTable("JSONData");
                                foreach(FieldProps field in value[3].fields)
                                {
                                    System.Data.DataColumn colContact = new System.Data.DataColumn(field.name);
                                    dtContact.Columns.Add(colContact);
                                }
                                var drContact = dtContact.NewRow();
                                foreach(FieldProps field in value[3].fields)
                                {
                                    drContact[field.name] = field.value;
                                }
                                dtContact.Rows.Add(drContact);
                                MIROLIX.Data.MIROLIX_Printer printer = new MIROLIX.Data.MIROLIX_Printer();
                                printer.Sender = (MIROLIX.Net.IPTS_Endpoint)m_iEmailService;
                                printer.ReportFormat.ReportFilename = sFilePath;
                                printer.ReportFormat.DataToPrint = dtContact;
                                printer.doPrint();
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                m_pEventLogger.logException(ex);
                sResult = ex.Message;
            }
            return Ok(sResult);
        }

        //------------------------------------------------------------------------------------------------
        #region Member Variables

        TPCore.TPUserDataDbContext m_pDbContext;
        TPCore.TP_Configuration m_pTPConfig;
        LibCore.IEmailService m_iEmailService;
        LibCore.IEmailConfiguration m_iEmailConfig;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        private string m_sProjectPath = "";
        #endregion
        //------------------------------------------------------------------------------------------------
    }
}
