/*
 * Declares the wrapper's typed user settings on ApplicationSettingsBase. Each property reads and
 * writes the base indexer under its own name. When no stored value exists, its DefaultSettingValue
 * text is converted to the property's type. One shared instance is reached through Default, and
 * values persist only when Save is called on it.
 */
using System.Configuration;

namespace TPCore_Wrapper.Properties
{
    /// <summary>
    /// The wrapper's user settings, kept in the user's user.config. The defaults point at the
    /// engine on this machine (the engine listens on port 5000 by default); empty paths fall back
    /// to the folders MainWindow derives under CommonApplicationData.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access to its values is serialised across
        /// threads. Every caller shares this one object, so a value set anywhere is seen
        /// everywhere, even before it is saved.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized( new Settings() );

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        // The scheme belongs in the host, because MainWindow builds "{host}:{port}{start page}".
        [UserScopedSetting]
        [DefaultSettingValue( "http://127.0.0.1" )]
        public string TPCoreHost
        {
            // The indexer key must equal the property name, because the base class builds its
            // setting list from the property names; renaming one without the other makes the
            // lookup fail.
            get { return (string)this[ "TPCoreHost" ]; }
            set { this[ "TPCoreHost" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "5000" )]
        public int TPCorePort
        {
            // The default text "5000" is converted to an int, and the setter only accepts an int,
            // so the cast here meets an int. Preferences writes this value only when its text box
            // parses.
            get { return (int)this[ "TPCorePort" ]; }
            set { this[ "TPCorePort" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "" )]
        public string TPProjectPath
        {
            get { return (string)this[ "TPProjectPath" ]; }
            set { this[ "TPProjectPath" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "" )]
        public string TPCoreInstallPath
        {
            get { return (string)this[ "TPCoreInstallPath" ]; }
            set { this[ "TPCoreInstallPath" ] = value; }
        }

        /// <summary>
        /// Preferences neither shows nor edits this setting, so it keeps its default unless other
        /// code sets it.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue( "" )]
        public string TPDataPath
        {
            get { return (string)this[ "TPDataPath" ]; }
            set { this[ "TPDataPath" ] = value; }
        }

        // A name of eMIROLIX_SSLoggingLevel, passed to the engine as /Logging:Level.
        [UserScopedSetting]
        [DefaultSettingValue( "Info" )]
        public string LoggingLevel
        {
            get { return (string)this[ "LoggingLevel" ]; }
            set { this[ "LoggingLevel" ] = value; }
        }

        /// <summary>
        /// Preferences treats a change to this flag as needing an engine restart, as it does for
        /// the two paths and LoggingLevel.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue( "False" )]
        public bool UseUserDefinedConnectionString
        {
            get { return (bool)this[ "UseUserDefinedConnectionString" ]; }
            set { this[ "UseUserDefinedConnectionString" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "" )]
        public string RegistrationCode
        {
            get { return (string)this[ "RegistrationCode" ]; }
            set { this[ "RegistrationCode" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "False" )]
        public bool LicenseByDevice
        {
            get { return (bool)this[ "LicenseByDevice" ]; }
            set { this[ "LicenseByDevice" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "True" )]
        public bool AllowStandardRegistration
        {
            // This flag defaults to true, unlike the other flags in this class.
            get { return (bool)this[ "AllowStandardRegistration" ]; }
            set { this[ "AllowStandardRegistration" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "False" )]
        public bool EnableExternalAuthentication
        {
            get { return (bool)this[ "EnableExternalAuthentication" ]; }
            set { this[ "EnableExternalAuthentication" ] = value; }
        }

        // Window bounds; height and width match MainWindow.xaml.
        [UserScopedSetting]
        [DefaultSettingValue( "100" )]
        public double Top
        {
            // Top and Left are in WPF device-independent units; the defaults of 100 place the
            // window's corner 100 units from the screen's top-left corner.
            get { return (double)this[ "Top" ]; }
            set { this[ "Top" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "100" )]
        public double Left
        {
            get { return (double)this[ "Left" ]; }
            set { this[ "Left" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "600" )]
        public double Height
        {
            get { return (double)this[ "Height" ]; }
            set { this[ "Height" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "800" )]
        public double Width
        {
            get { return (double)this[ "Width" ]; }
            set { this[ "Width" ] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue( "False" )]
        public bool Maximized
        {
            // Kept apart from the four bounds, so the bounds can hold a normal-size window
            // position while this flag records the maximised state.
            get { return (bool)this[ "Maximized" ]; }
            set { this[ "Maximized" ] = value; }
        }
    }
}
