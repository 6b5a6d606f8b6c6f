namespace MIROLIX.Data
{
    public class MIROLIX_Session_Consts
    {
        // Session consts
        public const string XML_ELE_SESSION = "session";        // A session element
        public const string XML_ATTRIB_SESSIONNAME = "name";    // The session name

        public const string XML_ATTRIB_SESSIONFILENAME = "filename";    // The session file name

        public const string XML_ELE_GENERAL = "general";    // The general child element which providdes short cuts to the config values
        public const string XML_ATTRIB_INDEX = "index";
        public const string XML_ATTRIB_ENABLED = "enabled";    // Whether the session is enabled
        public const string XML_ATTRIB_READONLY = "readonly";    // Whether the session is readonly

        /// <summary>
        /// The HTML attributes use a "data-" prefix, while the XML attribute names do not.
        /// </summary>
        public const string HTML_ATTRIB_INDEX = "data-sessionindex";
        public const string HTML_ATTRIB_ENABLED = "data-sessionenabled";    // Whether the session is enabled
        public const string HTML_ATTRIB_TPCLIVEENABLED = "data-tpcliveenabled";      // Whether tpc live mode is enabled for the session
        public const string HTML_ATTRIB_TPCLIVEHOSTID = "data-tpclivehostid";      // The host id to use for tpc live mode for the session
        public const string HTML_ATTRIB_TPCLIVEPROFILEID = "data-tpcliveprofileid";      // The profile id to use for tpc live mode for the session

        // Field consts
        public const string XML_ELE_FIELDS = "fields";      // THe fields element

        // Formatting strings
        public const string STR_FORMATTER_SESSIONNAME = "Session {0:00}";    // A session nanme value
        /// <summary>
        /// The table name takes the index unpadded, so index 5 gives "Session5", while the display
        /// name and config file name pad to two digits ("Session 05", "S05_config.tsc").
        /// </summary>
        public const string STR_FORMATTER_SESSIONTABLENAME = "Session{0}";    // A table name for sessions
        public const string STR_FORMATTER_FIELDNAME = "Field{0}";    // A field name for sessions and their auxilliary tables
        public const string STR_FORMATTER_DROPDOWNTABLENAME = "Session{0}_DD";    // A table name for drop down lists for various fields
        public const string STR_FORMATTER_BLOBTABLENAME = "Session{0}_Blob";    // A table name for chunks of unstructured data e.g. charts
        /// <summary>
        /// The {0:00} pad only sets a minimum width; an index of 100 or more gives three digits,
        /// e.g. "S100_config.tsc".
        /// </summary>
        public const string STR_FORMATTER_XMLFILENAME = "S{0:00}_config.tsc";

        // Field consts
        public static string FIELDNAME_RECID = "rec_id";     // The record ID, which is the primary key in each of the session tables
        public const int INT_ABS_MIN_FIELDS = 0;
        /// <summary>
        /// With Field{0}, field names run from "Field0" up to "Field999" within these bounds.
        /// </summary>
        public const int INT_ABS_MAX_FIELDS = 999;
    }
}
