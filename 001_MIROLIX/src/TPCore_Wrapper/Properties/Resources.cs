namespace TPCore_Wrapper.Properties
{
    /// <summary>
    /// Folder, file and URL names used by the wrapper. SUBDIR_APPDATA_COMPANY,
    /// SUBDIR_FMT_APP_DATA_APP, SUBDIR_DATA and SUBDIR_SYSTEMINFO_SYSTEM must match the engine's
    /// own resources, because both build the same AppData paths.
    /// </summary>
    public static class Resources
    {
        public const string SUBDIR_APPDATA_COMPANY = "MIROLIX";
        // {0} is the major version.
        public const string SUBDIR_FMT_APP_DATA_APP = "TracerPlus{0}";
        public const string SUBDIR_DATA = "Data";
        public const string SUBDIR_SYSTEMINFO_SYSTEM = "SystemInfo";

        // The project's system folder, which project files name as /system/.
        public const string SUBDIR_SYSTEMINFO = "system";
        public const string SUBDIR_PROJECTFILES = "ProjectFiles";
        // The engine's folder, beside the wrapper's working directory.
        public const string SUBDIR_TPCORE_ENGINE = "TPCore";

        public const string FILENAME_EVENTLOGGER = "eventlog.txt";
        public const string FILENAME_BASE_TPDB = "TracerPlus.db";
        public const string FILENAME_TP_EXE = "TracerPlus_DotNetCore.exe";

        // The engine serves its start page, wwwroot/index.html, at /.
        public const string URL_ENGINE_STARTPAGE = "/";
    }
}
