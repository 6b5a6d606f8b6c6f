/*
 * Holds the runtime configuration and the plain data classes that JSON requests and init data are
 * read into. TP_Configuration takes an array of DBInitJSON records in initFromJSON and uses them
 * to fill device info, a host list, the system mode and path, and a list of sessions. It then
 * derives the path of the users file from the project and system paths. Its lookup methods search
 * the host and session lists that this step builds. FieldConfigHelpers turns type names into
 * library enums, and JsonHelpers searches requested FieldProps by name. The remaining classes only
 * carry properties.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using MIROLIX.Data;
using MIROLIX.Data.Constants;
using MIROLIX.Data.Core;
using System;
using System.Collections.Generic;
using System.IO;
 
namespace TracerPlus_DotNetCore.TPCore
{
	#region CONFIGURATION
	/// <summary>
	/// Maps type-name strings onto the library's enums. Comparisons are exact and case-sensitive,
	/// and any string that matches nothing falls back to the first value tested.
	/// </summary>
	public static class FieldConfigHelpers
	{
		/// <summary>
		/// Only "General", "Number" and "DateTime" are recognised. For example, both "number" and
		/// "Text" return General. The argument must not be null, because Equals is called on it.
		/// </summary>
		public static eMIROLIX_DataType getDataTypeEnumByString(String sDataType)
		{
			eMIROLIX_DataType eDataType = eMIROLIX_DataType.General;
			if (sDataType.Equals("General"))
			{
				eDataType = eMIROLIX_DataType.General;
			}
			else if (sDataType.Equals("Number"))
			{
				eDataType = eMIROLIX_DataType.Number;
			}
			else if (sDataType.Equals("DateTime"))
			{
				eDataType = eMIROLIX_DataType.DateTime;
			}
			return eDataType;
		}

		/// <summary>
		/// Compares against each enum member's own name through ToString, so the accepted strings
		/// follow the enum's spelling. For example, "DropDown" gives DropDown, while "Dropdown" or
		/// an unknown name gives Text.
		/// </summary>
		public static eMIROLIX_FieldType getFieldTypeEnumByString(String sFieldType)
		{
			eMIROLIX_FieldType eFieldType = eMIROLIX_FieldType.Text;
			if (sFieldType.Equals(eMIROLIX_FieldType.Text.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.Text;
			}
			else if (sFieldType.Equals(eMIROLIX_FieldType.DropDown.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.DropDown;
			}
			else if (sFieldType.Equals(eMIROLIX_FieldType.CheckBox.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.CheckBox;
			}
			else if (sFieldType.Equals(eMIROLIX_FieldType.Variable.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.Variable;
			}
			else if (sFieldType.Equals(eMIROLIX_FieldType.Signature.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.Signature;
			}
			else if (sFieldType.Equals(eMIROLIX_FieldType.Calculated.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.Calculated;
			}
			else if (sFieldType.Equals(eMIROLIX_FieldType.Image.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.Image;
			}
			else if (sFieldType.Equals(eMIROLIX_FieldType.RadioButton.ToString()))
			{
				eFieldType = eMIROLIX_FieldType.RadioButton;
			}
			return eFieldType;
		}
	}

	/// <summary>
	/// Configuration filled from a positional array of init records. Device exists from
	/// construction, while HostList and Sessions stay null until their init methods run.
	/// </summary>
	public class TP_Configuration
	{
		#region Fields
		public DeviceInfo Device
		{
			get;
			private set;
		}

		/// <summary>
		/// Replaced in place by initHosts. getHostById checks it for null, so host lookups are safe
		/// before any hosts are loaded.
		/// </summary>
		public List<TPCHost> HostList
		{
			get;
			private set;
		}

		/// <summary>
		/// m_sProjectPath is the root given to the constructor. m_sSystemPath stays "" unless a
		/// system entry supplies it. m_sUserFileWithPath is written only by initUsers.
		/// </summary>
		string m_sProjectPath = "";
		string m_sSystemPath = "";
		string m_sUserFileWithPath = "";

		/// <summary>
		/// File name appended after the project and system paths to form UserFileWithPath.
		/// </summary>
		static string FILENAME_USERS = "users.tac";
		#endregion

		#region DATA
		/// <summary>
		/// Filled by initSessions. getSessionByIndex iterates it directly, so it must be loaded
		/// before that lookup is used.
		/// </summary>
		public List<MIROLIX_Session> Sessions
		{
			get;
			private set;
		}
		#endregion

		/// <summary>
		/// Copied from the system entry's mode in initFromJSON, and left null when no such entry
		/// exists.
		/// </summary>
		public string Mode
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only view that stays empty until initUsers has run.
		/// </summary>
		public string UserFileWithPath
		{
			get
			{
				return m_sUserFileWithPath;
			}
		}

		/// <summary>
		/// Only the project path and an empty DeviceInfo are set here. Hosts, sessions, mode and
		/// the user file path all come later from initFromJSON.
		/// </summary>
		public TP_Configuration(string sProjectPath)
		{
			Device = new DeviceInfo();
			m_sProjectPath = sProjectPath;
		}


		/// <summary>
		/// Each array slot has a fixed role: index 0 is device info, 1 is hosts, 2 is system
		/// settings and 3 is sessions. Extra entries, and other members of each record such as
		/// tpcconfig, are not read. A short array or a null member skips that part and keeps the
		/// earlier state. initUsers runs last because it builds the user file path from the system
		/// path set by slot 2.
		/// </summary>
		public void initFromJSON(DBInitJSON[] value)
		{
			if (value.Length>0)
			{
				if (value[0].deviceinfo != null)
				{
					Device.initFromJSON(value[0].deviceinfo);
				}
			}
			if (value.Length>1)
			{
				if (value[1].tpchosts != null)
				{
					initHosts(value[1].tpchosts);
				}
			}
			if (value.Length>2)
			{
				if (value[2].system != null)
				{
					Mode = value[2].system.mode;
					// The leading dot makes the system path relative. For example, systempath
					// "/sys" becomes "./sys", so it is joined under the project folder instead of
					// being treated as a root.
					m_sSystemPath = "." + value[2].system.systempath;
				}
			}
			if (value.Length>3)
			{
				if (value[3].sessions != null)
				{
					initSessions(value[3].sessions);
				}
			}

			// Set related variables
			initUsers();
		}

		/// <summary>
		/// Clears and rebuilds the host list on every call, so repeated calls replace the hosts
		/// rather than adding to them.
		/// </summary>
		public void initHosts(TPCHostJSON[] aJSONHosts)
		{
			if (HostList == null)
			{
				HostList = new List<TPCHost>();
			}

			HostList.Clear();
			for (int idx=0; idx<aJSONHosts.Length; idx++)
			{
				TPCHostJSON pJSONHost = aJSONHosts[idx];
				TPCHost newHost = new TPCHost();
				newHost.HostID = pJSONHost.hostid;
				newHost.HostAddress = pJSONHost.hostaddr;
				newHost.HostPort = pJSONHost.hostport;
				// bool.Parse accepts only "True" or "False" in any letter case and throws on null
				// or any other text. An exception leaves the hosts parsed so far in the list.
				newHost.HostLive = bool.Parse(pJSONHost.hostlive);
				HostList.Add(newHost);
			}
		}

		/// <summary>
		/// Example: project path "/data/proj" with systempath "/sys" gives
		/// "/data/proj/./sys/users.tac". Without a system entry, the empty system path gives
		/// "/data/proj/users.tac", because Path.Combine returns the first path when the second is
		/// empty. If Path.Combine throws, the earlier value is kept.
		/// </summary>
		public void initUsers()
		{
			try
			{
				string sPath = Path.Combine(m_sProjectPath, m_sSystemPath);
				sPath = Path.Combine(sPath, TP_Configuration.FILENAME_USERS);
				m_sUserFileWithPath = sPath;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Like initHosts, this clears and refills the list. Each SessionsJSON entry becomes one
		/// MIROLIX_Session_Core built from its session array, in input order.
		/// </summary>
		public void initSessions(SessionsJSON[] aSessions)
		{
			if (Sessions==null)
			{
				Sessions = new List<MIROLIX_Session>();
			}
			Sessions.Clear();
			for (int idx = 0; idx < aSessions.Length; idx++)
			{
				MIROLIX_Session_Core pSession = new MIROLIX_Session_Core();
				pSession.fromJSON(aSessions[idx].session);
				Sessions.Add(pSession);
			}
		}

		/// <summary>
		/// Linear search that returns the first session whose SessionIndex equals nIndex, or null
		/// when none matches.
		/// </summary>
		public MIROLIX_Session getSessionByIndex(int nIndex)
		{
			foreach (MIROLIX_Session pSession in Sessions)
			{
				if (pSession.SessionIndex.Equals(nIndex))
				{
					return pSession;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null both when hosts were never loaded and when no host has the id. With
		/// duplicate ids, the first host in list order wins.
		/// </summary>
		public TPCHost getHostById(int nId)
		{
			if (HostList == null)
			{
				return null;
			}
			foreach(TPCHost pHost in HostList)
			{
				if (pHost.HostID.Equals(nId))
				{
					return pHost;
				}
			}
			return null;
		}
	}

	public class DeviceInfo
	{
		public DeviceInfo()
		{

		}

		public String Manufacturer
		{
			get;
			set;
		}

		public String Model
		{
			get;
			set;
		}

		public String OSType
		{
			get;
			set;
		}

		public String OSVersion
		{
			get;
			set;
		}

		public String ScreenH
		{
			get;
			set;
		}

		public String ScreenW
		{
			get;
			set;
		}

		public String TPVersion
		{
			get;
			set;
		}

		public String DeviceID
		{
			get;
			set;
		}

		public String SubscriptionID
		{
			get;
			set;
		}

		public String RegCode
		{
			get;
			set;
		}

		/// <summary>
		/// Copies eight strings. SubscriptionID and RegCode have no counterpart in DeviceJSON, so
		/// they keep whatever values they already held.
		/// </summary>
		public void initFromJSON(DeviceJSON pJSON)
		{
			Manufacturer = pJSON.device_manuf;
			Model = pJSON.device_model;
			OSType = pJSON.device_ostype;
			OSVersion = pJSON.device_osversion;
			ScreenH = pJSON.device_screenh;
			ScreenW = pJSON.device_screenw;
			TPVersion = pJSON.device_tpversion;
			DeviceID = pJSON.device_id;
		}
	}

	/// <summary>
	/// One host entry, as built from a TPCHostJSON by TP_Configuration.initHosts.
	/// </summary>
	public class TPCHost
	{
		public TPCHost()
		{

		}

		public int HostID
		{
			get;
			set;
		}

		public string HostAddress
		{
			get;
			set;
		}

		public int HostPort
		{
			get;
			set;
		}

		public bool HostLive
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Holds the same four settings as TPCLiveProps, but as bool and int values instead of strings.
	/// </summary>
	public class TPCLiveConfiguration
	{
		public TPCLiveConfiguration()
		{

		}

		public bool Enabled
		{
			get;
			set;
		}

		/// <summary>
		/// HostID and ProfileID start at -1 rather than 0 when never assigned.
		/// </summary>
		public int HostID
		{
			get;
			set;
		} = -1;

		public int ProfileID
		{
			get;
			set;
		} = -1;

		public bool UseCachedData
		{
			get;
			set;
		}
	}


	#endregion

	#region HELPERS
	public static class TP_Constants
	{
		public static String URL_TPCOM_LOGIN = "https://login.example/core/login-json.php";
		/// <summary>
		/// Equals the number of Field properties in TP_SessionImportItem, Field1 through Field100.
		/// </summary>
		public static int TRACERPLUS_FIELD_COUNT = 100;
	}
	#endregion

	#region VALUE HOLDERS
	/// <summary>
	/// Three strings per drop-down entry. Their property names match the ones
	/// DropDownEntityConfiguration maps to configured columns.
	/// </summary>
	public class TP_DropDownItem
	{
		public String DisplayValue
		{
			get;
			set;
		}

		public String FilterValue
		{
			get;
			set;
		}

		public String DBValue
		{
			get;
			set;
		}
	}

	/// <summary>
	/// One row of a tab-delimited session import file, its columns in field order.
	/// </summary>
	public class TP_SessionImportItem
	{
		public String Field1 { get; set; }
		public String Field2 { get; set; }
		public String Field3 { get; set; }
		public String Field4 { get; set; }
		public String Field5 { get; set; }
		public String Field6 { get; set; }
		public String Field7 { get; set; }
		public String Field8 { get; set; }
		public String Field9 { get; set; }
		public String Field10 { get; set; }
		public String Field11 { get; set; }
		public String Field12 { get; set; }
		public String Field13 { get; set; }
		public String Field14 { get; set; }
		public String Field15 { get; set; }
		public String Field16 { get; set; }
		public String Field17 { get; set; }
		public String Field18 { get; set; }
		public String Field19 { get; set; }
		public String Field20 { get; set; }
		public String Field21 { get; set; }
		public String Field22 { get; set; }
		public String Field23 { get; set; }
		public String Field24 { get; set; }
		public String Field25 { get; set; }
		public String Field26 { get; set; }
		public String Field27 { get; set; }
		public String Field28 { get; set; }
		public String Field29 { get; set; }
		public String Field30 { get; set; }
		public String Field31 { get; set; }
		public String Field32 { get; set; }
		public String Field33 { get; set; }
		public String Field34 { get; set; }
		public String Field35 { get; set; }
		public String Field36 { get; set; }
		public String Field37 { get; set; }
		public String Field38 { get; set; }
		public String Field39 { get; set; }
		public String Field40 { get; set; }
		public String Field41 { get; set; }
		public String Field42 { get; set; }
		public String Field43 { get; set; }
		public String Field44 { get; set; }
		public String Field45 { get; set; }
		public String Field46 { get; set; }
		public String Field47 { get; set; }
		public String Field48 { get; set; }
		public String Field49 { get; set; }
		public String Field50 { get; set; }
		public String Field51 { get; set; }
		public String Field52 { get; set; }
		public String Field53 { get; set; }
		public String Field54 { get; set; }
		public String Field55 { get; set; }
		public String Field56 { get; set; }
		public String Field57 { get; set; }
		public String Field58 { get; set; }
		public String Field59 { get; set; }
		public String Field60 { get; set; }
		public String Field61 { get; set; }
		public String Field62 { get; set; }
		public String Field63 { get; set; }
		public String Field64 { get; set; }
		public String Field65 { get; set; }
		public String Field66 { get; set; }
		public String Field67 { get; set; }
		public String Field68 { get; set; }
		public String Field69 { get; set; }
		public String Field70 { get; set; }
		public String Field71 { get; set; }
		public String Field72 { get; set; }
		public String Field73 { get; set; }
		public String Field74 { get; set; }
		public String Field75 { get; set; }
		public String Field76 { get; set; }
		public String Field77 { get; set; }
		public String Field78 { get; set; }
		public String Field79 { get; set; }
		public String Field80 { get; set; }
		public String Field81 { get; set; }
		public String Field82 { get; set; }
		public String Field83 { get; set; }
		public String Field84 { get; set; }
		public String Field85 { get; set; }
		public String Field86 { get; set; }
		public String Field87 { get; set; }
		public String Field88 { get; set; }
		public String Field89 { get; set; }
		public String Field90 { get; set; }
		public String Field91 { get; set; }
		public String Field92 { get; set; }
		public String Field93 { get; set; }
		public String Field94 { get; set; }
		public String Field95 { get; set; }
		public String Field96 { get; set; }
		public String Field97 { get; set; }
		public String Field98 { get; set; }
		public String Field99 { get; set; }
		public String Field100 { get; set; }
	}

	public class CSTest
	{
		public String epc
		{
			get;
			set;
		}

		public String datetime
		{
			get;
			set;
		}

		public String device
		{
			get;
			set;
		}

		public String antenna
		{
			get;
			set;
		}

		public String tagevent
		{
			get;
			set;
		}
	}
	#endregion

	#region JSON
	/*Request structures*/
	public class TableProps
	{
		public String name
		{
			get;
			set;
		}

		public int sessionindex
		{
			get;
			set;
		}

		public bool create
		{
			get;
			set;
		}

		public String appendifnotfound
		{
			get;
			set;
		}

		public int appstatedata
		{
			get;
			set;
		}
	}

	public class FieldProps
	{
		public String name
		{
			get;
			set;
		}

		public String displayname
		{
			get;
			set;
		}

		public String value
		{
			get;
			set;
		}

		public int field_index
		{
			get;
			set;
		}

		public int f_idx
		{
			get;
			set;
		}

		public String blob
		{
			get;
			set;
		}

		public int returnfield
		{
			get;
			set;
		}

		public String notfound
		{
			get;
			set;
		}

		public String staticfound
		{
			get;
			set;
		}

		public int dtype
		{
			get;
			set;
		}
		public int width
		{
			get;
			set;
		}
	}

	public class FilterProps
	{
		public String name
		{
			get;
			set;
		}
		public int f_idx
		{
			get;
			set;
		}
		public String value
		{
			get;
			set;
		}
		/// <summary>
		/// The @ prefix lets the C# keyword serve as the property name. The property itself is
		/// named operator.
		/// </summary>
		public String @operator
		{
			get;
			set;
		}
	}

	public class FilterTypeProp
	{
		public int type
		{
			get;
			set;
		}
	}

	public class LimitProps
	{
		public int offset
		{
			get;
			set;
		}
		public int limit
		{
			get;
			set;
		}
	}

	public class SortProps
	{
		public String field
		{
			get;
			set;
		}
		public String order
		{
			get;
			set;
		}
		public String datatype
		{
			get;
			set;
		}
	}

	public class TPCLiveProps
	{
		public String enabled
		{
			get;
			set;
		}
		public String hostid
		{
			get;
			set;
		}
		public String profileid
		{
			get;
			set;
		}
		public String usecacheddata
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Reference-typed members stay null unless set, and type defaults to 0. The fields and where
	/// arrays use the same classes as ExportDataJSON, so JsonHelpers works on both.
	/// </summary>
	public class RequestJSON
	{
		public TableProps table
		{
			get;
			set;
		}
		public FieldProps[] fields
		{
			get;
			set;
		}
		public FilterProps[] where
		{
			get;
			set;
		}
		public int type
		{
			get;
			set;
		}
		public LimitProps limits
		{
			get;
			set;
		}
		public SortProps[] sort
		{
			get;
			set;
		}
		public TPCLiveProps tpclive
		{
			get;
			set;
		}
		public PrinterProps printer
		{
			get;
			set;
		}
		public MessageProps message
		{
			get;
			set;
		}
	}

	public class PrinterProps
	{
		public String systemfolder
		{
			get;
			set;
		}

		public String report
		{
			get;
			set;
		}

		public String conntype
		{
			get;
			set;
		}

		public String ipaddr
		{
			get;
			set;
		}

		public int port
		{
			get;
			set;
		}

		public String btpairname
		{
			get;
			set;
		}

		public String registered
		{
			get;
			set;
		}
	}

	public class MessageProps
	{
		public String systemfolder
		{
			get;
			set;
		}

		public String report
		{
			get;
			set;
		}

		public String type
		{
			get;
			set;
		}

		public String account
		{
			get;
			set;
		}

		public String recipients
		{
			get;
			set;
		}

		public String asattachment
		{
			get;
			set;
		}

		public String attchfilename
		{
			get;
			set;
		}

		public String subject
		{
			get;
			set;
		}

		public String registered
		{
			get;
			set;
		}
	}

	public class FileRequestJSON
	{
		public String filename
		{
			get;
			set;
		}

		public String controlid
		{
			get;
			set;
		}
	}

	/// <summary>
	/// IFormFile is ASP.NET Core's handle for one uploaded file in a multipart form request.
	/// </summary>
	public class FilePushJSON
	{
		public IFormFile file
		{
			get;
			set;
		}
	}

	public class ProjectRequestJSON
	{
		public String host
		{
			get;
			set;
		}

		public String project
		{
			get;
			set;
		}
	}

	public class ProjectListRefreshJSON
	{
		public String host
		{
			get;
			set;
		}
	}

	public class ImportDataJSON
	{
		public ImportDataProps importdata
		{
			get;
			set;
		}
	}


	public class ImportDataProps
	{
		public int sessionindex
		{
			get;
			set;
		}

		/// <summary>
		/// When not supplied, fieldindex starts at -1, while sessionindex starts at 0.
		/// </summary>
		public int fieldindex
		{
			get;
			set;
		} = -1;

		public String delimiter
		{
			get;
			set;
		}

		public String autoimport
		{
			get;
			set;
		}

		public String archive
		{
			get;
			set;
		}

		public Boolean registered
		{
			get;
			set;
		}
	}

	public class ExportDataJSON
	{
		public ExportDataProps exportdata
		{
			get;
			set;
		}
		/// <summary>
		/// Same FieldProps shape as in RequestJSON, so JsonHelpers.getFieldProp and
		/// IsFieldRequested apply to export requests too.
		/// </summary>
		public FieldProps[] fields
		{
			get;
			set;
		}
		public FilterProps[] where
		{
			get;
			set;
		}
		public int type
		{
			get;
			set;
		}
	}

	public class ExportDataProps
	{
		public int sessionindex
		{
			get;
			set;
		}

		public String delimiter
		{
			get;
			set;
		}

		public bool fixedwidth
		{
			get;
			set;
		}

		public bool appendtoexisting
		{
			get;
			set;
		}

		public bool fieldnamesinheader
		{
			get;
			set;
		}

		public bool respectfilterfordelete
		{
			get;
			set;
		}

		public bool deleteafterexport
		{
			get;
			set;
		}

		public bool wrapinquotes
		{
			get;
			set;
		}

		public String filename
		{
			get;
			set;
		}

		public String fileformat
		{
			get;
			set;
		}

		public bool registered
		{
			get;
			set;
		}

		public String custompath
		{
			get;
			set;
		}
	}

	public class UserJSON
	{
		public String username
		{
			get;
			set;
		}

		public String password
		{
			get;
			set;
		}

		public String accountid
		{
			get;
			set;
		}

		public String teamid
		{
			get;
			set;
		}

		public String deviceid
		{
			get;
			set;
		}

		public bool tpcomloginrequired
		{
			get;
			set;
		}

		public bool projectloginsenabled
		{
			get;
			set;
		}

		public bool logintotpcomaccount
		{
			get;
			set;
		}

		public bool loginwithdeviceid
		{
			get;
			set;
		}

		public string tpcomurl_login
		{
			get;
			set;
		}
	}

	public class UserLoginProps
	{
		public UserJSON user
		{
			get;
			set;
		}
	}

	/// <summary>
	/// One element of the array passed to TP_Configuration.initFromJSON. Any member may be null,
	/// and that method skips null members.
	/// </summary>
	public class DBInitJSON
	{
		public DeviceJSON deviceinfo
		{
			get;
			set;
		}

		public TPCHostJSON[] tpchosts
		{
			get;
			set;
		}

		public SystemProps system
		{
			get;
			set;
		}

		public SessionsJSON[] sessions
		{
			get;
			set;
		}

		public TPCConfigProps tpcconfig
		{
			get;
			set;
		}
	}

	public class DeviceJSON
	{
		public string device_manuf
		{
			get;
			set;
		}

		public string device_model
		{
			get;
			set;
		}

		public string device_ostype
		{
			get;
			set;
		}

		public string device_osversion
		{
			get;
			set;
		}

		public string device_screenh
		{
			get;
			set;
		}

		public string device_screenw
		{
			get;
			set;
		}

		public string device_tpversion
		{
			get;
			set;
		}

		public string device_id
		{
			get;
			set;
		}
	}

	public class TPCHostJSON
	{
		public int hostid
		{
			get;
			set;
		}

		public string hostaddr
		{
			get;
			set;
		}

		public int hostport
		{
			get;
			set;
		}

		/// <summary>
		/// Kept as text here. initHosts converts it with bool.Parse, so it must read "True" or
		/// "False".
		/// </summary>
		public string hostlive
		{
			get;
			set;
		}
	}

	public class SystemProps
	{
		public string mode
		{
			get;
			set;
		}

		/// <summary>
		/// initFromJSON puts a "." in front of this before it is joined under the project path.
		/// </summary>
		public string systempath
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Wraps one session's definition array. initSessions creates one session object per wrapper.
	/// </summary>
	public class SessionsJSON
	{
		public SessionJSON[] session
		{
			get;
			set;
		}
	}

	public class SessionJSON
	{
		public int sessionindex
		{
			get;
			set;
		}

		public TPCLiveProps tpclive
		{
			get;
			set;
		}

		public FieldDefinitionProps[] fields
		{
			get;
			set;
		}
	}

	public class FieldDefinitionProps
	{
		public string name
		{
			get;
			set;
		}

		public int index
		{
			get;
			set;
		}

		public string fieldtype
		{
			get;
			set;
		}

		public string datatype
		{
			get;
			set;
		}
	}

	public class TPCConfigProps
	{
		public string showfeedback
		{
			get;
			set;
		}

		public int autoclosetime
		{
			get;
			set;
		}

		public string autosendrecsonreconnect
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Carries a system block and sessions in the same shapes as DBInitJSON, plus host and profile
	/// ids as ints and a list of sync filters.
	/// </summary>
	public class DoSyncJSON
	{
		public int tpchostid
		{
			get;
			set;
		}

		public int tpcprofileid
		{
			get;
			set;
		}

		public SystemProps system
		{
			get;
			set;
		}

		public SessionsJSON[] sessions
		{
			get;
			set;
		}

		public SyncFilterProps[] syncfilters
		{
			get;
			set;
		}
	}

	public class SyncFilterProps
	{
		public int profileid
		{
			get;
			set;
		}

		public int processid
		{
			get;
			set;
		}

		public int filterid
		{
			get;
			set;
		}

		public String value
		{
			get;
			set;
		}
	}

	public class RegistrationJSON
	{
		public string DeviceId
		{
			get;
			set;
		}

		public string RegCode
		{
			get;
			set;
		}

		public string OpMode
		{
			get;
			set;
		}

		public string SubscriptionID
		{
			get;
			set;
		}

		public string CreatorID
		{
			get;
			set;
		}
	}

	public class ExecuteSqlJSON
	{
		public String sql
		{
			get;
			set;
		}
	}

	public static class JsonHelpers
	{
		/// <summary>
		/// Linear search by exact, case-sensitive name that returns the first match or null. The
		/// array and every element's name must be non-null.
		/// </summary>
		public static FieldProps getFieldProp(FieldProps[] aRequestedFields, string sFieldName)
		{
			foreach(FieldProps pFld in aRequestedFields)
			{
				if (pFld.name.Equals(sFieldName))
				{
					return pFld;
				}
			}
			return null;
		}

		/// <summary>
		/// Same search as getFieldProp, but reports only whether a match exists.
		/// </summary>
		public static bool IsFieldRequested(FieldProps[] aRequestedFields, string sFieldName)
		{
			foreach (FieldProps pFld in aRequestedFields)
			{
				if (pFld.name.Equals(sFieldName))
				{
					return true;
				}
			}
			return false;
		}
	}
	#endregion
}
