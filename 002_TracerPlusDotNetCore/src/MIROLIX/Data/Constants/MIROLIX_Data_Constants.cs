namespace MIROLIX.Data
{
    /// <summary>
    /// Members have explicit int values, so any number already produced from this enum keeps its
    /// meaning only while these values stay unchanged.
    /// </summary>
    public enum eMIROLIX_PrintingState : int
    {
        NotStarted = 0,
        Printing = 1,
        Finished = 2,
        Cancelling = 3,
        Cancelled = 4,
        Error = 5,
    }

    /// <summary>
    ///     Enumeration for the current stage of report processing.
    /// </summary>
    public enum eMIROLIX_ReportProcessingState : int
    {
        /// <summary>
        /// Values rise in the order a report is produced: format header, page header, then begin,
        /// body and end for each record, page footer and format footer. Keep this numbering in
        /// stage order if stages are ever compared numerically.
        /// </summary>
        Starting = 0,
        FormatHeader = 1,
        PageHeader = 2,
        RecordBegin = 3,
        RecordBody = 4,
        RecordEnd = 5,
        PageFooter = 6,
        FormatFooter = 7,
        Finished = 8,
    }

    /// <summary>
    ///     Enumeration for the types of variables that can be stored in a MIROLIX_Variable.
    /// </summary>
    public enum eMIROLIX_VariableDataType : int
    {
        String = 0,
        Int = 1,
        Double = 2,
        Date = 3,
    }

    /// <summary>
    ///     Enumeration for the types of variables that can be stored in a MIROLIX_Variable.
    /// </summary>
    public enum eMIROLIX_VariableType : int
    {
        DB = 0,
        Calc = 1,
        Const = 2,
        Param = 3,
        Parse = 4,
        FieldState = 5,
        Binary = 6,
    }
}

namespace MIROLIX.Data.Constants
{
    public static class MIROLIX_Data_Constants
    {
        /// <summary>
        /// Keys for a data column's extended properties. Whatever writes a property and whatever
        /// reads it must use the same key string.
        /// </summary>
        public const string COL_EXTENDEDPROP_DATATYPE = "datatype";
        public const string COL_EXTENDEDPROP_FIELDINDEX = "fieldindex";
        public const string COL_EXTENDEDPROP_DISPLAYNAME = "displayname";
        public const string COL_EXTENDEDPROP_ODBCDATATYPE = "odbcdatatype";
        public const string COL_EXTENDEDPROP_INCLUDEINMERGE = "includeinmerge";
        public const string COL_EXTENDEDPROP_NONMAPPABLE = "nonmappable";
        public const string COL_EXTENDEDPROP_DATEFORMAT = "dateformat";
        public const string COL_EXTENDEDPROP_TIMEFORMAT = "timeformat";
        public const string COL_EXTENDEDPROP_VALIDATED = "validated";
        public const string COL_EXTENDEDPROP_KEYFIELDVALUE = "keyfieldvalue";
        /// <summary>
        /// Composite format string that takes one argument: string.Format(FMT_TMP_LIVEMODE_RECID,
        /// 12) gives "_livemode_recid_12".
        /// </summary>
        public const string FMT_TMP_LIVEMODE_RECID = "_livemode_recid_{0}";
        public const string DATACOLUMN_RECID = "rec_id";
    }

    /// <summary>
    ///     Enumeration to store the odbc extended property of data types
    /// </summary>
    public enum eMIROLIX_ColExtendedProps_ODBCDataTypes : int
    {
        Text = 0,
        Binary = 1,
    }

    /// <summary>
    ///     Enumeration to store the custom extended property of data types
    /// </summary>
    public enum eMIROLIX_ColExtendedProps_TPDataTypes : int
    {
        /// <summary>
        /// Numbers line up with eMIROLIX_FieldType. Values 6 and 7 are Lookup and CalculatedLookup
        /// there and have no entry here, so an int from either enum maps to the same-named member
        /// of the other.
        /// </summary>
        Text = 0,
        DropDown = 1,
        Checkbox = 2,
        Variable = 3,
        Signature = 4,
        Calculated = 5,
        Image = 8,
        RadioButton = 9,
    }

    /// <summary>
    ///     Enumeration for comparison operator types on a DataSetFilter
    /// </summary>
    public enum eMIROLIX_ComparisonOperator : int
    {
        /// <summary>
        /// Each Description holds the operator as written in a filter expression; for example,
        /// Greater_Than_Equal carries "&gt;=". Changing a Description changes that operator text.
        /// </summary>
        [System.ComponentModel.Description("=")]
        Equal = 0,

        [System.ComponentModel.Description("<>")]
        Not_Equal = 1,

        [System.ComponentModel.Description("LIKE")]
        LIKE = 2,

        [System.ComponentModel.Description("NOT LIKE")]
        NOTLIKE = 3,

        [System.ComponentModel.Description(">")]
        Greater_Than = 4,

        [System.ComponentModel.Description(">=")]
        Greater_Than_Equal = 5,

        [System.ComponentModel.Description("<")]
        Less_Than = 6,

        [System.ComponentModel.Description("<=")]
        Less_Than_Equal = 7,
    }

    /// <summary>
    ///     Enumeration for whether a filter is static or dynamic
    /// </summary>
    public enum eMIROLIX_DataSetFilterStaticDynamic : int
    {
        Static = 0,
        Dynamic = 1,
    }

    /// <summary>
    ///     Enumeration for how a filter is specified AND, OR or NOTSET
    /// </summary>
    public enum eMIROLIX_DataSetFilterType : int
    {
        /// <summary>
        /// NOTSET (2) is a third state alongside AND and OR, separate from both.
        /// </summary>
        AND = 0,
        OR = 1,
        NOTSET = 2,
    }

    /// <summary>
    ///     Enumeration to store the custom extended property of data types
    /// </summary>
    public enum eMIROLIX_DataType : int
    {
        General = 0,
        Number = 1,
        DateTime = 2,
    }

    /// <summary>
    ///     Enumeration for filter value types
    /// </summary>
    public enum eMIROLIX_FilterValueType : int
    {
        General = 0,
        TPClientID = 1,
        Date = 2,
    }

    /// <summary>
    ///     Defines the way a sync dataset will be applied to the destination
    /// </summary>
    public enum eMIROLIX_SyncUpdateType : int
    {
        /// <summary>
        /// Descriptions are the readable labels; "Update Existing, Append If Not Found" corresponds
        /// to UpdateExistingAppendIfNotFound.
        /// </summary>
        [System.ComponentModel.Description("Append")]
        Append = 0,

        [System.ComponentModel.Description("Overwrite")]
        Overwrite = 1,

        [System.ComponentModel.Description("Update Existing")]
        UpdateExisting = 2,

        [System.ComponentModel.Description("Update Existing, Append If Not Found")]
        UpdateExistingAppendIfNotFound = 3,

        [System.ComponentModel.Description("Delete Existing")]
        DeleteExisting = 4,
    }
}

namespace MIROLIX.Data.Core
{
    public delegate void MIROLIX_OnAlert(object sender, MIROLIX.Data.Constants.MIROLIX_DataSet_EventArgs eEventInfo);

    public delegate void FieldTypeChangedEventHandler(object sender, MIROLIX_Field_TP_EventArgs e);

    public enum eMIROLIX_AlertType : int
    {
        /// <summary>
        /// Description is the label. MIROLIX_EnumEnabled(false) marks DataInsert_Source,
        /// DataUpdateModeStart and DataUpdateModeEnd; every other alert type is marked true.
        /// </summary>
        [System.ComponentModel.Description("Destination Data Insert")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(true)]
        DataInsert_Dest = 0,

        [System.ComponentModel.Description("Destination Data Update")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(true)]
        DataUpdate_Dest = 1,

        [System.ComponentModel.Description("Source Data Insert")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(false)]
        DataInsert_Source = 2,

        [System.ComponentModel.Description("Data Update Mode Start")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(false)]
        DataUpdateModeStart = 3,

        [System.ComponentModel.Description("Data Update Mode End")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(false)]
        DataUpdateModeEnd = 4,

        [System.ComponentModel.Description("Destination Data Delete")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(true)]
        DataDelete_Dest = 5,

        [System.ComponentModel.Description("Tag Read")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(true)]
        TagRead = 6,

        [System.ComponentModel.Description("Moderated Tag in Buffer")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(true)]
        ModeratedTagInBuffer = 7,

        [System.ComponentModel.Description("API")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(true)]
        API = 8,

        [System.ComponentModel.Description("Send Complete")]
        [MIROLIX.Helpers.Core.MIROLIX_EnumEnabled(true)]
        SendComplete = 9,
    }

    /// <summary>
    ///     Supported field types
    /// </summary>
    public enum eMIROLIX_FieldType : int
    {
        /// <summary>
        /// Lookup (6) and CalculatedLookup (7) carry no Description attribute, unlike every other
        /// member here. Reading the Description attribute for them returns null.
        /// </summary>
        [System.ComponentModel.Description("Text")]
        Text = 0,

        [System.ComponentModel.Description("Drop Down")]
        DropDown = 1,

        [System.ComponentModel.Description("Checkbox")]
        CheckBox = 2,

        [System.ComponentModel.Description("Variable")]
        Variable = 3,

        [System.ComponentModel.Description("Signature")]
        Signature = 4,

        [System.ComponentModel.Description("Calculated")]
        Calculated = 5,

        Lookup = 6,

        CalculatedLookup = 7,

        [System.ComponentModel.Description("Image")]
        Image = 8,

        [System.ComponentModel.Description("Radio Button")]
        RadioButton = 9,
    }
}

namespace MIROLIX.Helpers
{
    public delegate void ProgressCompleteEventHandler(object sender, MIROLIX_Progress_EventArgs e);
    public delegate void ProgressMadeEventHandler(object sender, MIROLIX_Progress_EventArgs e);
    public delegate void ProgressStartEventHandler(object sender, MIROLIX_Progress_EventArgs e);

    /// <summary>
    ///     Interface for adding clients to a license manager
    /// </summary>
    public interface IPTS_LicenseMgr_AddClients
    {
        /// <summary>
        ///     Method to add a client to the license manager
        /// </summary>
        /// <param name="sClientID" type="string">
        ///     <para>
        ///         Client to add
        ///     </para>
        /// </param>
        /// <param name="dtLastConnected" type="System.DateTime">
        ///     <para>
        ///         Last time client connected
        ///     </para>
        /// </param>
        void addClientByUniqueID(string sClientID, System.DateTime dtLastConnected);
    }
}

namespace MIROLIX.Helpers.Core
{
    public interface IPTS_XMLReader 
    {
        void fromXML(System.Xml.XmlNode xmlSource);
    }

    public interface IPTS_XMLWriter
    {
        void toXML(System.Xml.XmlTextWriter xmlDest, bool bAsExport);
        void toXML_v1(System.Xml.XmlTextWriter xmlDest);
    }
}

namespace MIROLIX.IO.Core
{
    public enum eMIROLIX_LiveSyncProcessDirection : int
    {
        ToPDA = 0,
        FromPDA = 1,
    }

    public enum eMIROLIX_SortBy : int
    {
        sbNoSort = 0,
        sbSortAscending = 1,
        sbSortDescending = 2,
    }
}

namespace MIROLIX.Logging.Core
{
    /// <summary>
    ///     Delegate for events and sinks
    /// </summary>
    public delegate void MIROLIX_EventLoggedHandler(eMIROLIX_SSLoggingLevel eLoggingLevel, string sMessage);

    /// <summary>
    ///     Delegate for events and sinks
    /// </summary>
    public delegate void MIROLIX_EventLoggingHandler(eMIROLIX_SSLoggingLevel eLevel, string sMessage);

    /// <summary>
    ///     Enumeration for error log levels
    /// </summary>
    public enum eMIROLIX_SSLoggingLevel : int
    {
        /// <summary>
        /// The numbers do not follow severity: Warning (4) sits above Info (3). A numeric cutoff
        /// such as level &lt;= Info therefore excludes warnings.
        /// </summary>
        None = 0,
        CriticalError = 1,
        Error = 2,
        Info = 3,
        Warning = 4,
        Verbose = 5,
    }
}

namespace MIROLIX.Net
{
    public delegate void EndpointSendComplete(object sender);

    /// <summary>
    ///     Basic interface for an endpoint where transaction messages can be sent.
    ///     This interface should be implemented by classes that derive from individual endpoint types.
    /// </summary>
    public interface IPTS_Endpoint
    {
        /// <summary>
        ///     Method to return the endpoint type
        /// </summary>
        eMIROLIX_EndPointType getEndPointType();

        /// <summary>
        ///     Event to indicate that the endpoint has completed sending a message
        /// </summary>
        event EndpointSendComplete OnSendComplete;

        /// <summary>
        ///     Method to send data to the destination defined in the endpoint.
        /// </summary>
        bool send(string sMessage);

        /// <summary>
        ///     Method to load the endpoint settings from xml
        /// </summary>
        /// <param name="pNode" type="System.Xml.XmlNode">
        ///     <para>
        ///         xml node describing endpoint information
        ///     </para>
        /// </param>
        void fromXml(System.Xml.XmlNode pNode);

        /// <summary>
        ///     Method to write the class properties to xml
        /// </summary>
        /// <param name="xmlWriter" type="System.Xml.XmlWriter">
        ///     <para>
        ///         Xml Writer
        ///     </para>
        /// </param>
        void toXml(System.Xml.XmlWriter xmlWriter);
    }

    /// <summary>
    ///     Enumeration to store endpoint types
    /// </summary>
    public enum eMIROLIX_EndPointType : int
    {
        eEndPointType_Email = 0,
        eEndPointType_Url = 1,
        eEndPointType_Printer = 2,
    }
}

namespace MIROLIX.Net.Core
{
    public interface ITPC_MsgHandler
    {
        MIROLIX.TracerPlus.IO.Core.TPC_Msg_Base NextExpectedMessage { get; set; }
        MIROLIX_SocketServer SocketServer { get; }
        bool sendData(MIROLIX.TracerPlus.IO.Core.TPC_Msg_Base pMsg);
        MIROLIX.TracerPlus.IO.Core.TPC_Msg_Base getNextMessageFromStream();
    }

    public delegate void SocketClientConnectionAccepted(object sender, 
                                   System.Net.Sockets.TcpClient pNewClient);
    public delegate void SocketClientConnectionClosed(object sender, 
                                    System.Net.Sockets.TcpClient pClient);
    /// <summary>
    /// nDataLen gives how many bytes of pData to read.
    /// </summary>
    public delegate void SocketClientDataReceived(object sender, 
                                                  System.Net.Sockets.TcpClient pClient,
                                                  byte[] pData, 
                                     int nDataLen);
    public delegate void SocketClientDataSent(object sender, 
                                              System.Net.Sockets.TcpClient pClient,
                                              byte[] pData, 
                                               int nDataLen);
    public delegate void SocketServerStarted(object sender);
    public delegate void SocketServerStopped(object sender);

    public enum eMIROLIX_ServerState : int
    {
        Stopped = 0,
        Running = 1,
        Paused = 2,
    }
}

namespace MIROLIX.TracerPlus.Connect.Core
{
    public delegate void ServerMsgReceivedEventHandler(MIROLIX.TracerPlus.IO.Core.TPC_Msg_Base pIncomingMsg);
    public delegate void SocketClientClosed(object sender);
    public delegate void SocketClientConnected(object sender);
    public delegate void SocketClientReceivedData(object sender, 
                                                   byte[] pData, 
                                            int nDataLen);
}
