namespace TracerPlus_DotNetCore.Properties
{
    /// <summary>
    /// Folder and file names used by the engine. The first four must match the desktop wrapper's
    /// own resources, because both build the same AppData paths.
    /// </summary>
    public static class Resources
    {
        public const string SUBDIR_APPDATA_COMPANY = "MIROLIX";
        // {0} is the major version.
        public const string SUBDIR_FMT_APP_DATA_APP = "TracerPlus{0}";
        public const string SUBDIR_DATA = "Data";
        public const string SUBDIR_SYSTEMINFO_SYSTEM = "SystemInfo";

        public const string SUBDIR_DATA_EXPORTED = "Exported";
        public const string SUBDIR_DATA_FORIMPORT = "ForImport";

        // {0} is the one-based session number and {1} the file extension without its dot.
        public const string FILENAME_FMT_SESSIONEXPORT = "Session{0}.{1}";
        // {0} is the one-based session number.
        public const string FILENAME_FMT_SESSIONIMPORT = "Session{0}.txt";
        public const string FILENAME_FMT_SESSIONIMPORT_AUTO = "Session{0}_Auto.txt";
        // {0} is the one-based session number and {1} the one-based field number.
        public const string FILENAME_FMT_DROPDOWNIMPORT = "Session{0}_DD{1}.txt";
        public const string FILENAME_FMT_DROPDOWNIMPORT_AUTO = "Session{0}_DD{1}_Auto.txt";
    }
}
