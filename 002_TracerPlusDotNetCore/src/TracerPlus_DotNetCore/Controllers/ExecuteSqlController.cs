/*
 * Runs one SQL statement posted by the client against the user-data database and returns a single
 * text value. The statement comes from the first element of the posted array. Statements starting
 * with INSERT INTO, UPDATE or DELETE run as non-queries and answer with the affected-row count.
 * Anything else is read as a result set, and its first column is turned into text. Errors are
 * logged and answered with status 500.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using MIROLIX.Logging.Core;
using System;
using System.Threading.Tasks;
using TracerPlus_DotNetCore.TPCore;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class ExecuteSqlController : Controller
    {
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        public ExecuteSqlController( TPUserDataDbContext pDbContext, MIROLIX_EventLogger pLogger)
        {
            m_pDbContext = pDbContext;
            m_pEventLogger = pLogger;
        }

        /// <summary>
        /// Only value[0].sql is read; further array elements are ignored. An empty or null array
        /// makes value[0] throw inside the try, which yields a 500.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<string>> ExecuteSql([FromBody] ExecuteSqlJSON[] value)
        {
            string sResult = "";
            try
            {
                // The request body is serialized only at Verbose level, so other levels skip that
                // cost.
                if (m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage("ExecuteSqlController::ExecuteSql: " + JsonConvert.SerializeObject(value), eMIROLIX_SSLoggingLevel.Verbose);
                }

                // The connection comes from the EF Core context rather than being created here, so
                // the statement runs against the same database the other controllers use.
                var conn = m_pDbContext.Database.GetDbConnection();
                await conn.OpenAsync();

                using (var command = conn.CreateCommand())
                {
                    command.CommandText = value[0].sql;
                    // The prefix test is case-insensitive and looks only at the very start of the
                    // text. Leading whitespace or a leading comment therefore sends an INSERT down
                    // the reader branch instead.
                    if (command.CommandText.StartsWith("INSERT INTO", StringComparison.OrdinalIgnoreCase) || command.CommandText.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase) || command.CommandText.StartsWith("DELETE", StringComparison.OrdinalIgnoreCase))
                    {
                        // Affected-row count as decimal text; for example, an UPDATE touching 3
                        // rows returns "3".
                        int count =  await command.ExecuteNonQueryAsync();
                        sResult = count.ToString();
                    }
                    else
                    {
                        using var reader = await command.ExecuteReaderAsync();
                        object oValue = null;
                        // sResult is overwritten on every row, so the answer is column 0 of the
                        // last row read. An empty result set leaves it as the empty string.
                        while (await reader.ReadAsync())
                        {
                            // A NULL in column 0 yields an empty type name, which falls to the
                            // default case and gives "".
                            string sDataType = reader.IsDBNull(0) ? "" : reader.GetFieldType(0).FullName;
                            switch (sDataType)
                            {
                                case "System.Boolean":
                                    oValue = reader.GetBoolean(0);
                                    sResult = oValue.ToString();
                                    break;
                                case "System.Int16":
                                    oValue = reader.GetInt16(0);
                                    sResult = string.Format("{0}", oValue);
                                    break;
                                case "System.Int32":
                                    oValue = reader.GetInt32(0);
                                    sResult = string.Format("{0}", oValue);
                                    break;
                                case "System.Int64":
                                    oValue = reader.GetInt64(0);
                                    sResult = string.Format("{0}", oValue);
                                    break;
                                // string.Format uses the current culture, so decimals and dates
                                // follow the server's culture settings.
                                case "System.Decimal":
                                    oValue = reader.GetDecimal(0);
                                    sResult = string.Format("{0}", oValue);
                                    break;
                                case "System.DateTime":
                                    oValue = reader.GetDateTime(0);
                                    sResult = string.Format("{0}", oValue);
                                    break;
                                // Binary columns leave sResult at whatever an earlier row set, or
                                // "" if none did.
                                case "System.Byte[]":
                                    break;
                                default:
                                    sResult = reader.IsDBNull(0) ? "" : reader.GetString(0);
                                    break;
                            }
                        }
                    }
                }
            }
                catch (Exception eX)
                {
                m_pEventLogger.logException(eX);
                // Failures of any kind, including opening the connection, return a bare 500 with
                // no body; the details go only to the log.
                return StatusCode(500);
                }
            return sResult;
        }
    }
}
