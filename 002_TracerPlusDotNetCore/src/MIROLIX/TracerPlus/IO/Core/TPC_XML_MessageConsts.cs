/*
 * Defines the fixed vocabulary of an XML message format: string constants for element and
 * attribute names, three numeric format strings, and enumerations with explicitly numbered
 * members. None of it holds state or runs logic, and values only take effect where other code
 * writes or reads XML with them. A writer and a reader match only if both use the same constants.
 * Several constants share one string value, so those nodes are told apart only by node kind or
 * position.
 */
namespace MIROLIX.TracerPlus.IO.Core
{
    /// <summary>
    /// All members are const, so the compiler copies each value into every assembly that uses it;
    /// after editing a value, rebuild those assemblies too or they keep using the old string.
    /// </summary>
    public static class TPC_XML_MsgConsts 
    {
        public const string XML_ELE_MSGHDR = "msghdr";
        public const string XML_ELE_MSG = "msg";
        public const string XML_ELE_MSGDATA = "md";
        public const string XML_ELE_INFO = "info";
        public const string XML_ELE_CLIENT = "client";
        public const string XML_ELE_OPTIONS = "opts";
        public const string XML_ELE_RUNNINGSINCE = "runningsince";
        public const string XML_ELE_BYTESIN = "bytesin";
        public const string XML_ELE_BYTESOUT = "bytesout";
        public const string XML_ELE_CONNECTEDCLIENTS = "connectedclients";
        public const string XML_ELE_LOGINAUTH = "auth";
        public const string XML_ELE_TRIALMODE = "trial";
        public const string XML_ELE_COMMENT = "comment";
        public const string XML_ELE_KEY = "key";
        public const string XML_ELE_COMM_TIMEOUT = "comm_timeout";
        public const string XML_ELE_SYNCCOMPLETERESULT = "res";
        public const string XML_ATTRIB_SYNCSUCCESSFUL = "success";
        public const string XML_ATTRIB_WITHERRORS = "witherrors";
        public const string XML_ATTRIB_VERSION = "version";
        /// <summary>
        /// The string type is also the value of XML_ATTRIB_COMMANDTYPE and XML_ATTRIB_DEV_TYPE, so
        /// code reading a type attribute must know which element it sits on to pick the meaning; id
        /// is shared the same way with XML_ATTRIB_READERID.
        /// </summary>
        public const string XML_ATTRIB_MSGTYPE = "type";
        public const string XML_ATTRIB_MSGID = "id";
        public const string XML_ATTRIB_MSGLEN = "len";
        public const string XML_ATTRIB_MSGCHARCOUNT = "char";
        public const string XML_ATTRIB_INFOLEVEL = "level";
        public const string XML_ATTRIB_DEVICEMANUF = "d_mnf";
        public const string XML_ATTRIB_DEVICEMODEL = "d_mdl";
        public const string XML_ATTRIB_DEVICEOS = "d_os";
        public const string XML_ATTRIB_DEVICEOSVER = "d_osv";
        public const string XML_ATTRIB_DEVICETPVER = "d_tpv";
        public const string XML_ATTRIB_DEVICEID = "d_id";
        public const string XML_ATTRIB_SUBSCRIPTIONID = "d_subid";
        public const string XML_ATTRIB_DEVICEREGCODE = "d_reg";
        public const string XML_ATTRIB_DEVICESCREEN_Y = "d_scrnh";
        public const string XML_ATTRIB_DEVICESCREEN_X = "d_scrnw";
        public const string XML_ATTRIB_CONN_KEEPALIVE = "conn_keepalive";
        public const string XML_ATTRIB_CONN_LIVE = "live";
        public const string XML_ATTRIB_ENCRYPT_SUPPORT = "encr_sup";
        public const string XML_ATTRB_CREATOR_ID = "cr_id";
        public const string XML_ELE_ISCRADLED = "iscradled";
        public const string XML_ELE_INCLUDEBLOBS = "inclblobs";
        /// <summary>
        /// These two element names equal XML_ATTRIB_PROFILEID and XML_ATTRIB_PROCESSID, so the same
        /// text serves once as an element and once as an attribute.
        /// </summary>
        public const string XML_ELE_SYNCREQUESTPROFILEID = "prof_id";
        public const string XML_ELE_SYNCREQUESTPROCESSID = "proc_id";
        public const string XML_ELE_SYNCPROCESSCOUNT = "proc_cnt";
        public const string XML_ELE_SYNCFILTERS = "filters";
        public const string XML_ELE_FILTER = "filter";
        public const string XML_ELE_RETURNRECCOUNT = "r_rc";
        public const string XML_ELE_LIMITS = "lms";
        public const string XML_ELE_LIMIT = "lm";
        public const string XML_ATTRIB_STARTROW = "sr";
        public const string XML_ATTRIB_ROWCOUNT = "rc";
        public const string XML_ELE_SORTBYS = "sbys";
        public const string XML_ELE_SORTBY = "sb";
        public const string XML_ATTRIB_SORTBYDIR = "sbd";
        public const string XML_ELE_SYNCFIELDOVERRIDES = "fld_ovrds";
        public const string XML_ELE_SYNCFIELDOVERRIDE = "fld_ovrd";
        public const string XML_ELE_SYNCDIRECTION = "syncdir";
        public const string XML_ELE_SYNCUPDATETYPE = "syncut";
        public const string XML_ELE_DATATABLETYPE = "dttype";
        public const string XML_ELE_SESSIONINDEX = "s_idx";
        public const string XML_ELE_DDFIELDINDEX = "dd_idx";
        public const string XML_ELE_FIELDS = "flds";
        public const string XML_ELE_FIELD = "fld";
        public const string XML_ELE_FIELDNAME = "fn";
        public const string XML_ELE_RECORDEDIT = "re";
        public const string XML_ATTRIB_FIELDINDEX = "f_idx";
        public const string XML_ATTRIB_FILTERID = "flt_id";
        public const string XML_ATTRIB_FILTERTYPE = "flt_type";
        public const string XML_ATTRIB_FILTEROP = "flt_op";
        public const string XML_ATTRIB_PROFILEID = "prof_id";
        public const string XML_ATTRIB_PROCESSID = "proc_id";
        public const string XML_ELE_RECORDS = "recs";
        public const string XML_ATTRIB_RECORDSINMSG = "recsinmsg";
        public const string XML_ELE_RECORD = "rec";
        public const string XML_ATTRIB_DATATYPE = "dtype";
        /// <summary>
        /// Same text as XML_ELE_KEY; the element and the attribute differ only by node kind, and
        /// editing one constant leaves the other unchanged.
        /// </summary>
        public const string XML_ATTRIB_UPDATEFIELD = "key";
        public const string XML_ATTRIB_DELETEFIELD = "delkey";
        public const string XML_ELE_UPDFIELDS = "updatefields";
        public const string XML_ELE_DELFIELDS = "deletefields";
        public const string XML_ATTRIB_APPENDIFNOTFOUND = "apndnotfnd";
        public const string XML_ELE_RECORDCOUNTONLY = "rcnt_only";
        public const string XML_ELE_RECORDSPERMSG = "recs_pmsg";
        public const string XML_ELE_TOTALRECORDS = "ttlrecs";

        public const string XML_ELE_DEVICELIST = "devicelist";

        public const string XML_ELE_DEVICE = "device";
        /// <summary>
        /// Same text as XML_ATTRIB_VERSION, used here as an element name rather than an attribute.
        /// </summary>
        public const string XML_ELE_VERSION = "version";
        public const string XML_ATTRIB_READERID = "id";
        public const string XML_ATTRIB_GROUPID = "groupid";
        public const string XML_ATTRIB_COMMANDTYPE = "type";
        public const string XML_ATTRIB_DEVICENAME = "name";
        public const string XML_ATTRIB_DEVICEDESC = "description";
        public const string XML_ATTRIB_STARTEVENT = "startevent";
        public const string XML_ATTRIB_DEV_ACTIVE = "active";
        public const string XML_ATTRIB_DEV_HOST = "host";
        public const string XML_ATTRIB_DEV_PORT = "port";
        public const string XML_ATTRIB_DEV_TYPE = "type";

        public const string XML_ELE_STARTSTOPRESULT = "result";
        public const string XML_ELE_DEVICERUNNING = "devicerunning";
        public const string XML_ELE_LASTLOGINMSG = "lastloginmsg";

        /// <summary>
        /// Each 0 forces a digit, so formatting (int)eTPC_MsgID.DataRecords gives 016; larger
        /// numbers print in full rather than being cut. Pass an integer, since an enum value
        /// rejects this custom format with a FormatException.
        /// </summary>
        public const string STR_FORMATTER_MSGID = "{0:000}";
        public const string STR_FORMATTER_MSGTYPE = "{0:000}";
        /// <summary>
        /// Pads to exactly ten digits, e.g. 1234 becomes 0000001234, giving a fixed width up to
        /// 9999999999; larger values print in full and widen the field.
        /// </summary>
        public const string STR_FORMATTER_MSGLEN = "{0:0000000000}";

    }                  // final class

    /// <summary>
    /// Leading zeros in C# integer literals are not octal, so 0010 is ten and LoginRequest equals
    /// 10. Explicit values keep each member's number if members are reordered.
    /// </summary>
    public enum eTPC_MsgID
    {
        Unassigned = 0000, Error = 0001, OK = 0002,
        HeartBeat = 0003, StatusRequest = 0004, Start = 0005, Stop = 0006, Restart = 0007, LoadProfile = 0008, StatusResponse = 0009,
        LoginRequest = 0010, LoginResponse = 0011,
        Logout=0012, BeginSyncRequest=0013, RequestData=0014, 
        ResponseData=0015, DataRecords=0016, PostData=0017, DeleteData=0018, SyncComplete=0019,
        BeginSyncResponse=0020,
        CommandRequest = 0021,
        DeviceListResponse = 0022,
        /// <summary>
        /// No member has the value 23; casting 23 still succeeds, Enum.IsDefined returns false for
        /// it and ToString gives 23.
        /// </summary>
        VersionResponse = 0024,
        DeviceStartStopResponse = 0025,
        DeviceStatusResponse = 0026,
        DeviceLastLoginMsgResponse = 0027,
        LiveRecordCount=0028, LiveSelect=0029,
    }

    /// <summary>
    /// Unassigned is 0, so an unset field or default(eTPC_MsgType) reads as Unassigned.
    /// </summary>
    public enum eTPC_MsgType
    {
        Unassigned = 0, Header = 1, System = 2, Data = 3
    }
    /// <summary>
    /// Verbose is 0, so an unset info level reads as Verbose.
    /// </summary>
    public enum eTPC_MsgStatus_InfoLevel
    {
        Verbose = 0, Terse = 1

    }

    public enum eTPC_TPDataTableType { Session = 0, DropDown = 1 }
    /// <summary>
    /// GetDeviceList is 0, so an unset command type reads as GetDeviceList rather than as no
    /// command.
    /// </summary>
    public enum eTPC_CommandRequestType
    {
        GetDeviceList = 0,
        InitiateAllDevices = 1,
        InitiateDevice = 2,
        StopAllDevices = 3,
        StopDevice = 4,
        GetDeviceStatus = 5,
        GetVersion = 6,
        GetDeviceLastLoginMessage = 7
    }

    /// <summary>
    /// FromServer is 0, so an unset direction defaults to FromServer.
    /// </summary>
    public enum eTPC_SyncDirection { FromServer = 0, ToServer = 1 }
}
