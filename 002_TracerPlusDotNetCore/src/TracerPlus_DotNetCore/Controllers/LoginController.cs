/*
 * Handles login requests by checking the username and password against the local Users table. When
 * the request asks for it, it then forwards the credentials to a remote login URL as a form post.
 * The local check decides whether the request may go on: a miss while local logins are enabled
 * ends in 403, and a hit supplies the session mask that is later spliced into the remote answer.
 * The result is a JSON string in a 200 response. A remote call that gets no reply yields a
 * fallback JSON chosen by the request's tpcomloginrequired flag, and any other error yields 403.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.EntityFrameworkCore;
using TracerPlus_DotNetCore.Models;
using TracerPlus_DotNetCore.TPCore;
using TracerPlus_DotNetCore.LibCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;
using Microsoft.Extensions.Options;
using MIROLIX.Logging.Core;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Net;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.Configuration.CommandLine;
using Newtonsoft.Json;

namespace TracerPlus_DotNetCore.Controllers
{
    [Route("[controller]")]
    [ApiController]
    public class LoginController: Controller
    {
        public LoginController(TPCoreDataDbContext pCoreDb, TPUserDataDbContext pDbContext, IHttpClientFactory clientFactory, MIROLIX_EventLogger pLogger, IOptions<MIROLIX_Proxy> proxyConfig)
        {
            m_pCoreDataContext = pCoreDb;
            m_pDbContext = pDbContext;
            m_clientFactory = clientFactory;
            m_pEventLogger = pLogger;
            m_pProxy = proxyConfig;
        }

        public IActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Only the first element of the posted array is read. A null or empty array throws inside
        /// the try, is logged by the general catch and ends in 403. A first element without a user
        /// object falls through to the same final 403.
        /// </summary>
        [HttpPost]
        //JSON example: {"user": {"username":"", "password":"", "accountid":0, "teamid":0, "deviceid":"", "projectloginsenabled":true, 
        //  "logintotpcomaccount":true, "loginwithdeviceid":true, "tpcomloginrequired":true}}
        public async Task<ActionResult<string>> Login([FromBody]UserLoginProps[] value)
        {
            // These defaults matter only on paths that leave before the user object is read,
            // because every flag is overwritten from the request once it is.
            bool bLocalLoginsEnabled = true;
            bool bTpComLoginEnabled = false;
            bool bTpComLoginRequired = true;
            bool bLoginWithDeviceId = false;
            string sUserName = "";
            string sTPCom_Url = TP_Constants.URL_TPCOM_LOGIN;
            string sJSONResult = "";

            try
            {
                if(m_pEventLogger.LoggingLevel == eMIROLIX_SSLoggingLevel.Verbose)
                {
                    m_pEventLogger.logMessage( "LoginController::Login: user " + value?.FirstOrDefault()?.user?.username, 
                      eMIROLIX_SSLoggingLevel.Verbose);
                }
                UserJSON oUser = value[0]?.user;
                string sSessionMask = "";
                if(oUser != null)
                {
                    sUserName = oUser.username;
                    string sPassword = oUser.password;
                    string sTeamId = oUser.teamid;
                    string sAccountId = oUser.accountid;
                    string sDeviceId = oUser.deviceid;
                    bTpComLoginRequired = oUser.tpcomloginrequired;
                    bLocalLoginsEnabled = oUser.projectloginsenabled;
                    bTpComLoginEnabled = oUser.logintotpcomaccount;
                    bLoginWithDeviceId = oUser.loginwithdeviceid;
                    // The remote URL comes from the request itself and replaces the constant
                    // default.
                    sTPCom_Url = oUser.tpcomurl_login;

                    if (bLocalLoginsEnabled)
                    {
                        // Matches on exact equality of both username and password. FirstOrDefault
                        // takes the first matching row and gives null when none exists.
                        var oLocalUsers = from st in m_pDbContext.Users where
                            st.username == sUserName && st.password == sPassword select st;
                        Users oProjUser = oLocalUsers.FirstOrDefault();
                        if (oProjUser != null)
                        {
                            sSessionMask = oProjUser.sessionmask;
                            // JsonConvert.ToString quotes and escapes each value, so a quote
                            // inside a stored name is escaped rather than ending the JSON string
                            // early.
                            sJSONResult = "{";
                            sJSONResult += "\"username\":" + JsonConvert.ToString(oProjUser.username);
                            sJSONResult += ",\"password\":" + JsonConvert.ToString(oProjUser.password);
                            sJSONResult += ",\"sessionmask\":" + JsonConvert.ToString(sSessionMask);
                            sJSONResult += "}";
                        }
                    }

                    // With local logins enabled, an empty result means no row matched, and the
                    // request is refused here before any remote call. With local logins disabled
                    // this block does nothing, and the flow continues with an empty result.
                    if(!bLocalLoginsEnabled || String.IsNullOrEmpty(sJSONResult))
                    {
                        if(bLocalLoginsEnabled && String.IsNullOrEmpty(sJSONResult))
                        {
                            return StatusCode(403); //Forbidden...
                        }
                    }
                    
                    // When remote login is off, the local JSON is returned unchanged. If local
                    // logins are also off, that is an empty string.
                    if(bTpComLoginEnabled)
                    {
                        string sTpVersion = "-.-.-.-";
                        string sOsName = "PC";
                        string sOsVersion = "";

                        // The version and OS lookups are best effort. Any failure resets the
                        // version to the placeholder and leaves the OS values at whatever they
                        // last held.
                        try
                        {
                            // Get TP version.
                            var version = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;

                            var attributes = typeof(Startup).GetTypeInfo().Assembly.GetCustomAttributes();
                            var fullver = typeof(Startup).GetTypeInfo().Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();
                            string[] res = fullver.Version.Split('.');
                            var ver = new Version(fullver.Version);
                            // Version.Revision is -1 when the file version has only three parts,
                            // so a file version of 2.5.1 gives the string 2.5.1.-1.
                            sTpVersion = ver.Major + "." + ver.Minor + "." + ver.Build + "." + ver.Revision;
                            // Get OS
                            sOsName = RuntimeInformation.OSDescription;
                            sOsName = "PC";
                            sOsVersion = Regex.Replace(sOsName, "[^0-9.]", "");
                        }
                        catch(Exception eOut)
                        {
                            sTpVersion = "-.-.-.-";
                        }
                        
                        // These pairs become form fields of the remote post. bool.GetHashCode
                        // gives 1 for true and 0 for false, so loginwithdevid is sent as "1" or
                        // "0".
                        var dictionary = new Dictionary<string, string>
                        {
                            { "username",  sUserName },
                            { "password", sPassword },
                            { "accountid", sAccountId },
                            { "teamid", sTeamId },
                            { "product",  "TracerPlus" },
                            { "version",  sTpVersion },
                            { "deviceid", sDeviceId },
                            { "os", sOsName },
                            { "osversion", sOsVersion },
                            { "loginwithdevid", bLoginWithDeviceId.GetHashCode().ToString() }
                        };
                        System.Net.Http.FormUrlEncodedContent content = new FormUrlEncodedContent(dictionary);

                        HttpClient client = null;
                        // A null Proxy with UseProxy set makes the handler use the system default
                        // proxy, authenticated with the process's default credentials.
                        HttpClientHandler handler = new HttpClientHandler
                        {
                            Proxy = null,
                            UseProxy = true,
                            DefaultProxyCredentials = CredentialCache.DefaultCredentials
                        };
                        
                        // Passing true makes the client dispose the handler when the client itself
                        // is disposed.
                        client = new HttpClient(handler, true);
                        if(client == null)
                        {
                            return StatusCode(403);
                        }

                        client.DefaultRequestHeaders.Add(STR_HEADER_USERAGENT, String.Format(FMT_TP_USERAGENT, sTpVersion));
                        // Connection-level failures surface as HttpRequestException and are
                        // handled by the catch that returns fallback JSON.
                        var response = await client.PostAsync(sTPCom_Url, content);

                        if(response.IsSuccessStatusCode == true)
                        {
                            sJSONResult = await response.Content.ReadAsStringAsync();
                            //Add sessionmask
                            try
                            {
                                // The mask is inserted just after the first character, which
                                // expects the body to open with a brace. A body of {"a":1} with
                                // mask m becomes {"sessionmask":"m","a":1}. An empty body makes
                                // Insert throw; that exception is swallowed and the body stays
                                // unchanged.
                                if(!String.IsNullOrEmpty(sSessionMask))
                                {
                                    string sSessionMaskMember = "\"sessionmask\":" + JsonConvert.ToString(sSessionMask) + ",";
                                    sJSONResult = sJSONResult.Insert(1, sSessionMaskMember);
                                }
                            }
                            catch(Exception exx)
                            {

                            }
                        }
                        else
                        {
                            // A remote 403 is not treated as a failure here. Its body is logged
                            // and then returned to the caller with status 200 through the Ok
                            // below.
                            if(response.StatusCode.Equals(HttpStatusCode.Forbidden))
                            {
                                sJSONResult = await response.Content.ReadAsStringAsync();
                                m_pEventLogger.logMessage(sJSONResult, eMIROLIX_SSLoggingLevel.Warning);
                            }
                            else
                            {
                                // Any other failing status is logged and answered with 404 and a
                                // body of false.
                                string sResult = await response.Content.ReadAsStringAsync();
                                m_pEventLogger.logMessage(sResult, eMIROLIX_SSLoggingLevel.Warning);
                                return NotFound(false);
                            }
                        }
                    }
                    // Reached with the local JSON, the remote success body or the remote 403 body.
                    return Ok(sJSONResult);
                }
            }
            catch(System.Net.Http.HttpRequestException requestEx)
            {
                // If remote login is not required, the caller gets a success object with the
                // escaped username, e.g. {"result":"success", "username":"bob"}. Otherwise it gets
                // the clear-registration object with an empty key and reg.
                if(bTpComLoginRequired == false)
                {
                    return Ok(string.Format(FMT_JSON_LOGIN_FAILED_BUTALLOWED, JsonConvert.ToString(sUserName)));
                }
                return Ok(STR_JSON_CLEARREGISTRATION);
            }
            catch(Exception ex)
            {
                // Any other exception, including a null or empty request array, is logged and ends
                // in the 403 below.
                m_pEventLogger.logException(ex);
            }
            return StatusCode(403); //Forbidden...
        }
        
        /// <summary>
        /// Opens the named store for read-write and adds the certificate. Any exception raised
        /// while doing so is swallowed.
        /// </summary>
        public static bool addCertToStore(X509Certificate2 cert, StoreName st, StoreLocation sl)
        {
            bool bRes = false;
            try
            {
                X509Store store = new X509Store(st, sl);
                store.Open(OpenFlags.ReadWrite);
                store.Add(cert);
                store.Close();
            }
            catch(Exception ex)
            {}
            return bRes;
        }

        //------------------------------------------------------------------------------
        #region Member Variables

        private static string FMT_JSON_LOGIN_RESULT = "{\"username\":\"{0}\",\"password\":\"{1}\", \"sessionmask\":\"{2}\"}";
        /// <summary>
        /// Doubled braces are literal braces for String.Format, and {0} receives a JSON string that
        /// is already quoted.
        /// </summary>
        private static string FMT_JSON_LOGIN_FAILED_BUTALLOWED = "{{\"result\":\"success\", \"username\":{0}}}";
        private static string STR_HEADER_USERAGENT = "User-Agent";
        /// <summary>
        /// Filled with the version string built in Login.
        /// </summary>
        private static string FMT_TP_USERAGENT = "TracerPlus Dot Net Core - {0}";
        /// <summary>
        /// Fallback body returned when the remote login call fails at the connection level and
        /// remote login is required.
        /// </summary>
        private static string STR_JSON_CLEARREGISTRATION = "{\"result\":\"false\", \"key\":\"\", \"reg\":\"\"}";

        private readonly TPCoreDataDbContext m_pCoreDataContext;
        private readonly TPUserDataDbContext m_pDbContext;
        private readonly IHttpClientFactory m_clientFactory;
        private readonly MIROLIX_EventLogger m_pEventLogger;
        private readonly IOptions<MIROLIX_Proxy> m_pProxy;
        #endregion
        //------------------------------------------------------------------------------
    }
}
