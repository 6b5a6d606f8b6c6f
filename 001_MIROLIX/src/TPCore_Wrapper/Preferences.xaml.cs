/*
 * Edits the wrapper's settings in a dialog. The constructor fills each control from
 * Settings.Default, and OK copies the controls back, saves them and closes the dialog with a true
 * result. Before anything is overwritten, OK compares the four values the engine is started with
 * (install path, project path, logging level and the connection string flag) against the stored
 * ones, so the caller can choose between a restart and a reload. Closing the dialog any other way
 * leaves the stored settings untouched.
 */
using System;
using System.Windows;
using MIROLIX.Logging.Core;
using TPCore_Wrapper.Properties;

namespace TPCore_Wrapper
{
    /// <summary>
    /// Edits the wrapper's settings. OK saves them; EngineRefreshRequired tells MainWindow whether
    /// a setting the engine is started with changed, so that it restarts the engine rather than
    /// only reloading the start page.
    /// </summary>
    public partial class Preferences : Window
    {
        public bool EngineRefreshRequired { get; set; } = false;

        public Preferences()
        {
            InitializeComponent();

            // The combo box lists the enum's member names as strings, so the stored LoggingLevel
            // text selects its entry by string equality.
            cboLoggingLevel.ItemsSource = Enum.GetNames( typeof( eMIROLIX_SSLoggingLevel ) );

            txtTPCoreInstallPath.Text = Settings.Default.TPCoreInstallPath;
            txtTPProjectPath.Text = Settings.Default.TPProjectPath;
            cboLoggingLevel.SelectedItem = Settings.Default.LoggingLevel;
            chkUseUserDefinedConnectionString.IsChecked = Settings.Default.UseUserDefinedConnectionString;

            txtTPCoreHost.Text = Settings.Default.TPCoreHost;
            txtTPCorePort.Text = Settings.Default.TPCorePort.ToString();
            txtRegistrationCode.Text = Settings.Default.RegistrationCode;
            chkLicenseByDevice.IsChecked = Settings.Default.LicenseByDevice;
            chkAllowStandardRegistration.IsChecked = Settings.Default.AllowStandardRegistration;
            chkEnableExternalAuthentication.IsChecked = Settings.Default.EnableExternalAuthentication;
        }

        private void btnOK_Click( object sender, RoutedEventArgs e )
        {
            String sLoggingLevel = (String)cboLoggingLevel.SelectedItem;
            // IsChecked is a nullable bool; comparing it with true turns an unset (null) state
            // into false.
            bool fUseUserDefinedConnectionString = chkUseUserDefinedConnectionString.IsChecked == true;

            // This must run before the assignments below, because it compares the controls with
            // the values still stored. For example, changing only the port leaves it false, while
            // changing the project path sets it true.
            EngineRefreshRequired = txtTPCoreInstallPath.Text != Settings.Default.TPCoreInstallPath
                                    || txtTPProjectPath.Text != Settings.Default.TPProjectPath
                                    || sLoggingLevel != Settings.Default.LoggingLevel
                                    || fUseUserDefinedConnectionString != Settings.Default.UseUserDefinedConnectionString;

            Settings.Default.TPCoreInstallPath = txtTPCoreInstallPath.Text;
            Settings.Default.TPProjectPath = txtTPProjectPath.Text;
            Settings.Default.LoggingLevel = sLoggingLevel;
            Settings.Default.UseUserDefinedConnectionString = fUseUserDefinedConnectionString;

            Settings.Default.TPCoreHost = txtTPCoreHost.Text;
            // A port that is not a number keeps the one before.
            int nPort;
            if ( Int32.TryParse( txtTPCorePort.Text, out nPort ) )
                Settings.Default.TPCorePort = nPort;
            Settings.Default.RegistrationCode = txtRegistrationCode.Text;
            Settings.Default.LicenseByDevice = chkLicenseByDevice.IsChecked == true;
            Settings.Default.AllowStandardRegistration = chkAllowStandardRegistration.IsChecked == true;
            Settings.Default.EnableExternalAuthentication = chkEnableExternalAuthentication.IsChecked == true;

            // Save writes the user-scoped values to the user's config. Setting DialogResult then
            // closes the window, so ShowDialog returns true to the caller.
            Settings.Default.Save();
            DialogResult = true;
        }
    }
}
