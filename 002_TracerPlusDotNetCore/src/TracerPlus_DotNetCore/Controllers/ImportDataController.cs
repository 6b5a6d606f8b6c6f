/*
 * Replaces the rows of a session table, or of one drop-down list within a session's drop-down
 * table, with the contents of a tab-separated file from the project's import folder. The file name
 * is not posted; it is derived from the session index, the optional field index and the
 * auto-import flag. The old rows are deleted and the new ones added inside one transaction, capped
 * at five rows when not registered. The file can be deleted afterwards. Any failure is logged and
 * answered with an empty string.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;
using System;
using System.IO;
using System.Reflection;
using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.Properties;
using TracerPlus_DotNetCore.TPCore;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class ImportDataController : Controller
    {
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        /// <summary>
        /// Root folder from the "projectpath" configuration key; files are read from its for-import
        /// subfolder.
        /// </summary>
        private string m_sProjectPath = "";
        public ImportDataController(IConfiguration configuration, TPUserDataDbContext pDbContext, MIROLIX_EventLogger pLogger)
        {
            m_sProjectPath = configuration.GetValue<string>("projectpath");
            m_pDbContext = pDbContext;
            m_pEventLogger = pLogger;
        }

        public IActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Expects value[0].importdata. Its archive and autoimport values arrive as strings and go
        /// through Boolean.Parse, so anything other than "true" or "false" in any case throws, and
        /// the call returns the empty string.
        /// </summary>
        [HttpPost]
        public ActionResult<string> Import([FromBody] ImportDataJSON[] value)
        {
            string sResult = "";
            try
            {
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ImportDataController::Import: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                string sFilename = "";
                int nFieldIndex = -1;
                bool bArchive = Boolean.Parse(value[0].importdata.archive);
                bool bAutoImport = Boolean.Parse(value[0].importdata.autoimport);
                bool bRegistered = value[0].importdata.registered;
                int nSessionIndex = value[0].importdata.sessionindex;
                // A non-negative field index selects a drop-down import; a negative one imports
                // the whole session.
                if (value[0].importdata.fieldindex >= 0)
                {
                    nFieldIndex = value[0].importdata.fieldindex;
                    //Session index controls the ordering of the tables
                    //Field index is just stored in the row - assuming we're just importing all back in
                    if (bAutoImport)
                    {
                        // Names use 1-based numbers: session index 0 and field index 2 are
                        // formatted as 1 and 3.
                        sFilename = string.Format(TracerPlus_DotNetCore.Properties.Resources.FILENAME_FMT_DROPDOWNIMPORT_AUTO, (nSessionIndex + 1), (nFieldIndex + 1));
                    }
                    else
                    {
                        sFilename = string.Format(TracerPlus_DotNetCore.Properties.Resources.FILENAME_FMT_DROPDOWNIMPORT, (nSessionIndex + 1), (nFieldIndex + 1));
                    }
                }
                else
                {
                    if (bAutoImport)
                    {
                        sFilename = string.Format(TracerPlus_DotNetCore.Properties.Resources.FILENAME_FMT_SESSIONIMPORT_AUTO, (nSessionIndex + 1));
                    }
                    else
                    {
                        sFilename = string.Format(TracerPlus_DotNetCore.Properties.Resources.FILENAME_FMT_SESSIONIMPORT, (nSessionIndex + 1));
                    }
                }
                string sPath = Path.Combine(m_sProjectPath, TracerPlus_DotNetCore.Properties.Resources.SUBDIR_DATA_FORIMPORT);
                sPath = Path.Combine(sPath, sFilename);
                // A missing file is not an error: the response is just the empty string and no
                // rows change.
                if (System.IO.File.Exists(sPath))
                {
                    bool bDropDown = nFieldIndex >= 0;
                    // The second argument selects the drop-down table rather than the session
                    // table.
                    var sTableName = m_pDbContext.getMappedTableName(nSessionIndex, bDropDown, false);
                    if (bDropDown)
                    {
                        // The delete and the new rows are one transaction, so a file that fails to parse keeps the old rows.
                        using var pTransaction = m_pDbContext.Database.BeginTransaction();
                        // Only the rows of this field's list are removed; other lists in the same
                        // table stay.
                        var sSql = string.Format("DELETE FROM {0} WHERE FieldIndex={1}", sTableName, nFieldIndex);
                        m_pDbContext.Database.ExecuteSqlRaw(sSql);
                        using (System.IO.TextReader reader = new System.IO.StreamReader(sPath))
                        {
                            using (var csv = new CsvReader(reader))
                            {
                                // The file is read as tab-separated with no header row.
                                // HeaderValidated and MissingFieldFound are cleared so that short
                                // lines are accepted instead of throwing.
                                csv.Configuration.Delimiter = "\t";
                                csv.Configuration.HasHeaderRecord = false;
                                csv.Configuration.HeaderValidated = null;
                                csv.Configuration.MissingFieldFound = null;
                                var dropdowns = csv.GetRecords<TP_DropDownItem>();
                                int rows = 0;
                                foreach (var dropdown in dropdowns)
                                {
                                    // Unregistered use stops after five records; the rest of the
                                    // file is ignored.
                                    if (!bRegistered)
                                    {
                                        if (rows >= 5)
                                        {
                                            break;
                                        }
                                    }
                                    // Each row is a new model of this session's drop-down type;
                                    // only the display, filter and database values are copied from
                                    // the file.
                                    Models.DropDown eDropDown = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getModelForDropDown(nSessionIndex);
                                    eDropDown.DisplayValue = dropdown.DisplayValue;
                                    eDropDown.FilterValue = dropdown.FilterValue;
                                    eDropDown.DBValue = dropdown.DBValue;
                                    eDropDown.FieldIndex = nFieldIndex;
                                    m_pDbContext.addRowToDropDown(nSessionIndex, eDropDown, false);

                                    rows++;
                                }
                                // Rows are saved before the commit, so the delete and the inserts
                                // become visible together.
                                m_pDbContext.SaveChanges();
                                pTransaction.Commit();
                                sResult = "{\"filename\":\"" + sFilename + "\"}";
                            }
                        }
                    }
                    else
                    {
                        using var pTransaction = m_pDbContext.Database.BeginTransaction();
                        // Session imports clear the entire table before loading.
                        var sSql = string.Format("DELETE FROM {0}", sTableName);
                        m_pDbContext.Database.ExecuteSqlRaw(sSql);
                        using (System.IO.TextReader reader = new System.IO.StreamReader(sPath))
                        {
                            using (var csv = new CsvReader(reader))
                            {
                                csv.Configuration.Delimiter = "\t";
                                csv.Configuration.HasHeaderRecord = false;
                                csv.Configuration.HeaderValidated = null;
                                csv.Configuration.MissingFieldFound = null;
                                var sessions = csv.GetRecords<TP_SessionImportItem>();
                                int rows = 0;
                                foreach (var session in sessions)
                                {
                                    if (!bRegistered)
                                    {
                                        if (rows >= 5)
                                        {
                                            break;
                                        }
                                    }
                                    Models.Session eSession = TracerPlus_DotNetCore.TPCore.TPContext_Helper.getModelForSession(nSessionIndex);
                                    // Field1 through FieldN, where N is TRACERPLUS_FIELD_COUNT,
                                    // are copied by name via reflection from the parsed item to
                                    // the entity. Both types must expose each of those properties;
                                    // otherwise GetProperty returns null and the SetValue call
                                    // throws.
                                    for (int i = 0; i < TracerPlus_DotNetCore.TPCore.TP_Constants.TRACERPLUS_FIELD_COUNT; i++)
                                    {
                                        string sFieldName = string.Format("Field{0}", (i + 1));
                                        PropertyInfo piTarget = typeof(Models.Session).GetProperty(sFieldName);
                                        PropertyInfo piSource = typeof(TP_SessionImportItem).GetProperty(sFieldName);
                                        piTarget.SetValue(eSession, piSource.GetValue(session));
                                    }
                                    m_pDbContext.addRowToSession(nSessionIndex, eSession, false);
                                    rows++;
                                }
                                m_pDbContext.SaveChanges();
                                pTransaction.Commit();
                                sResult = "{\"filename\":\"" + sFilename + "\"}";
                            }
                        }
                    }

                    // Archiving deletes the import file only after the commit. An exception
                    // earlier skips this step, so a failed file stays in the folder.
                    if(bArchive)
                    {
                        System.IO.File.Delete(sPath);
                    }

                }
            }
            catch (Exception eX)
            {
                m_pEventLogger.logException(eX);
            }
            return sResult;
        }
    }
}
