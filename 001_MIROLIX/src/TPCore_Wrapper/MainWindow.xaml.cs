/*
 * Hosts a browser-based front end for a local engine process inside a WPF window. When the window
 * initializes, it probes the engine's start URL over HTTP. If the probe fails, it launches the
 * engine executable with command-line arguments built from settings and resource strings, then
 * points the embedded WebBrowser at the start page. After each page load, the window pushes the
 * engine address, registration, licensing and user values into the page through script calls. A
 * FileSystemWatcher on the project's system-info folder reveals a refresh panel on any change,
 * while F5, the refresh menu and the preferences dialog either renavigate or restart the engine.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Net.NetworkInformation;
using MIROLIX.Helpers;
using forms = System.Windows.Forms;
using MIROLIX.Logging.Core;
using mshtml;
using System.Runtime.ExceptionServices;

namespace TPCore_Wrapper
{
    public partial class MainWindow : System.Windows.Window
    {
        #region Public Properties

        /// <summary>
        /// Once a name is stored here, later page loads reuse it and do not show the login dialog
        /// again.
        /// </summary>
        public string LoggedInUser { get; set; }
        /// <summary>
        /// Lets one refresh through: TPCoreBrowser_Navigating reads this flag and then clears it on
        /// every Navigating event, whatever that event's mode.
        /// </summary>
        public bool UserRefreshClicked { get; set; } = false;
        /// <summary>
        /// Only _startEngine assigns this. It stays null when the engine was already answering at
        /// startup, so closing the window does not kill an engine this window did not launch.
        /// </summary>
        public Process TPEngine { get; set; } = null;
        private MIROLIX_EventLogger m_pEventLogger = null;
        /// <summary>
        /// Created lazily on first read and then cached. A value set through the setter replaces
        /// the cached logger and skips this setup.
        /// </summary>
        public MIROLIX_EventLogger EventLogger
        {
            get
            {
                if ( m_pEventLogger == null )
                {
                    // Initialize
                    m_pEventLogger = new MIROLIX_EventLogger();
                    String sLogPath = "";

                    // Set log filepath
                    sLogPath = System.Environment.GetFolderPath( System.Environment.SpecialFolder.CommonApplicationData );
                    // The log folder sits directly under the common application data company
                    // folder, without the per-version folder that CommonAppDataAppRootPath adds.
                    sLogPath = Path.Combine( sLogPath, Properties.Resources.SUBDIR_APPDATA_COMPANY );
                    String sSubDir = Properties.Resources.SUBDIR_SYSTEMINFO;
                    sLogPath = Path.Combine( sLogPath, sSubDir );

                    m_pEventLogger.LogFilepath = sLogPath;
                    m_pEventLogger.LogFilename = Properties.Resources.FILENAME_EVENTLOGGER;
                    // The level is fixed here and does not follow the LoggingLevel setting, which
                    // goes only to the engine's arguments.
                    m_pEventLogger.LoggingLevel = eMIROLIX_SSLoggingLevel.Verbose;
                }

                return m_pEventLogger;
            }
            set { m_pEventLogger = value; }
        }

        public string TPCoreRootPath
        {
            get
            {
                return String.Format( "{0}:{1}{2}",
                                        Properties.Settings.Default.TPCoreHost,
                                        Properties.Settings.Default.TPCorePort,
                                        Properties.Resources.URL_ENGINE_STARTPAGE );
            }
        }

        public string TPCoreServerPath
        {
            get
            {
                // This is the bare host:port without the start page. It is the value handed to the
                // page scripts in TPCoreBrowser_LoadCompleted.
                return String.Format( "{0}:{1}",
                                        Properties.Settings.Default.TPCoreHost,
                                        Properties.Settings.Default.TPCorePort );
            }
        }

        public string DeviceId
        {
            get
            {
                // A new helper is built on every read, so the identifier is fetched again each
                // time it is used.
                MIROLIX_RegistrationHelper pRegHelper = new MIROLIX_RegistrationHelper();
                return pRegHelper.PCIdentifier;
            }
        }

        public Int32 AppMajorVersion
        {
            get
            {
                // Only the major number is used. Versions 3.0 and 3.9 share one data folder.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
            }
        }

        private string CommonAppDataAppRootPath
        {
            get
            {
                // The major version fills the placeholder of the SUBDIR_FMT_APP_DATA_APP format
                // under the company folder in common application data.
                return Path.Combine( Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.CommonApplicationData ), Properties.Resources.SUBDIR_APPDATA_COMPANY ),
                                                    String.Format( Properties.Resources.SUBDIR_FMT_APP_DATA_APP, AppMajorVersion ) );
            }
        }

        private string AppDataPath
        {
            get
            {
                return Path.Combine( CommonAppDataAppRootPath, Properties.Resources.SUBDIR_DATA );
            }
        }

        public string ProjectPath
        {
            get
            {
                // A saved path wins. Only an empty setting falls back to the per-version default
                // folder.
                String sProjectPath = Properties.Settings.Default.TPProjectPath;

                if ( String.IsNullOrEmpty( sProjectPath ) )
                {
                    sProjectPath = CommonAppDataAppRootPath;
                    sProjectPath = Path.Combine( sProjectPath, Properties.Resources.SUBDIR_PROJECTFILES );
                }

                return sProjectPath;
            }
        }

        public string ProjectSystemInfoSystemPath
        {
            get
            {
                return Path.Combine( ProjectPath, Properties.Resources.SUBDIR_SYSTEMINFO );
            }
        }

        public string AppSystemInfoSystemPath
        {
            get
            {
                return Path.Combine( CommonAppDataAppRootPath, Properties.Resources.SUBDIR_SYSTEMINFO_SYSTEM );
            }
        }

        public string DataPathWithFileName
        {
            get
            {
                // This works like ProjectPath, but the default ends in a database file name rather
                // than a folder.
                String sDataPath = Properties.Settings.Default.TPDataPath;

                if ( String.IsNullOrEmpty( sDataPath ) )
                {
                    sDataPath = CommonAppDataAppRootPath;
                    sDataPath = Path.Combine( sDataPath, Properties.Resources.SUBDIR_DATA );
                    sDataPath = Path.Combine( sDataPath, Properties.Resources.FILENAME_BASE_TPDB );
                }

                return sDataPath;
            }
        }

        public string TPCoreProjectPathArg
        {
            get
            {
                // This is empty only when ProjectPath is, and the fallback above normally prevents
                // that.
                if ( String.IsNullOrEmpty( ProjectPath ) )
                    return "";
                else
                    return String.Format( "/projectpath=\"{0}\"", ProjectPath );
            }
        }

        public string TPCoreDataPathArg
        {
            get
            {
                // The engine takes the folder of the database file; without a configured data
                // path this is the default AppDataPath.
                if ( String.IsNullOrEmpty( DataPathWithFileName ) )
                    return "";
                else
                    return String.Format( "/databasepath=\"{0}\"", Path.GetDirectoryName( DataPathWithFileName ) );
            }
        }

        public string TPCoreLoggingLevelArg
        {
            get
            {
                // The setting is passed through as it is. It does not affect the wrapper's own
                // logger.
                return String.Format( "/Logging:Level=\"{0}\"", Properties.Settings.Default.LoggingLevel );
            }
        }

        public string TPCoreAppSystemInfoSystemPathArg
        {
            get
            {
                // The engine logs into the per-version system-info folder, which is not the folder
                // EventLogger writes to.
                return String.Format( "/Logging:Path=\"{0}\"", AppSystemInfoSystemPath );
            }
        }

        public string UseUserDbArg
        {
            get
            {
                return String.Format( "/userdefineddb=\"{0}\"", Properties.Settings.Default.UseUserDefinedConnectionString );
            }
        }

        public string TPCoreStartupArgs
        {
            get
            {
                // The five switches are joined by single spaces, and an empty switch leaves a
                // doubled space. Each path is quoted so that folders with spaces stay one
                // argument.
                return String.Format( "{0} {1} {2} {3} {4}",
                    TPCoreProjectPathArg,
                    TPCoreDataPathArg,
                    TPCoreLoggingLevelArg,
                    TPCoreAppSystemInfoSystemPathArg,
                    UseUserDbArg );
            }
        }
        #endregion

        #region Private Properties

        private TP_Application m_pApp = null;
        private FileSystemWatcher m_watcher = null;
        /// <summary>
        /// _initDefaultSettings builds this once from the saved project path. The watcher instead
        /// reads ProjectSystemInfoSystemPath fresh each time it is set up.
        /// </summary>
        private String m_sProjectSystemPath = "";

        #endregion

        /// <summary>
        /// After restoring the saved bounds, the constructor fills default settings, then creates
        /// folders, then starts the watcher. The watcher needs its folder to exist, so this order
        /// matters.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            _disableJavaScriptErrorReporting();
            pnlProjectChangesDetected.Visibility = Visibility.Collapsed;    // set panel for project refresh as hidden
            pnlErrorLoading.Visibility = Visibility.Collapsed;              // set panel for loading error as hidden
            UserRefreshClicked = false;

            // set window location to saved values
            this.Top = Properties.Settings.Default.Top;
            this.Left = Properties.Settings.Default.Left;
            this.Height = Properties.Settings.Default.Height;
            this.Width = Properties.Settings.Default.Width;

            // The restored Top, Left, Height and Width act as the normal bounds that the window
            // returns to when it is un-maximized.
            if ( Properties.Settings.Default.Maximized )
            {
                this.WindowState = WindowState.Maximized;
            }

            // init default settings
            _initDefaultSettings();

            // ensure needed directories exist
            _initDirectories();

            // set FileWatcher to monitor project files for changes to provide user notification to refresh
            _initProjectWatcher();
        }

        /// <summary>
        /// This method is used to disable JS error prompting so
        /// you don't get repeated dialogs warning about JS errors
        /// in your APP
        /// </summary>
        private void _disableJavaScriptErrorReporting()
        {
            // Any failure here is swallowed. Script error dialogs then stay enabled, but startup
            // continues.
            try
            {
                // This reads the WPF WebBrowser's non-public ActiveXInstance property to reach the
                // underlying COM browser object, which exposes Silent.
                dynamic axIWebBrowser2 = TPCoreBrowser.GetType().InvokeMember(
                    "ActiveXInstance",
                    System.Reflection.BindingFlags.GetProperty |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.NonPublic,
                    null, TPCoreBrowser, new object[] { });

                // Silent suppresses the script error dialogs of the hosted browser.
                axIWebBrowser2.Silent = true;
            }
            catch
            {
                // don't need to stop app from launching
            }
        }

        private void _handleProjectChangedEvent( object sender, EventArgs e )
        {
            // Marshals onto the UI thread, because the panel may only be touched there.
            pnlProjectChangesDetected.Dispatcher.Invoke( new Action( () => {
                pnlProjectChangesDetected.Visibility = Visibility.Visible;
            } ) );
        }

        /// <summary>
        /// This fills empty path settings with their defaults and persists them, so later reads and
        /// the preferences see concrete values.
        /// </summary>
        private void _initDefaultSettings()
        {
            bool fSaveSettings = false;

            if ( String.IsNullOrEmpty( Properties.Settings.Default.TPProjectPath ) )
            {
                // ProjectPath returns its computed default here, because the setting is still
                // empty at this point.
                Properties.Settings.Default.TPProjectPath = ProjectPath;
                fSaveSettings = true;
            }

            if ( String.IsNullOrEmpty( Properties.Settings.Default.TPCoreInstallPath ) )
            {
                // The default is relative to the current working directory, not necessarily the
                // executable's folder.
                Properties.Settings.Default.TPCoreInstallPath = Path.Combine( Directory.GetCurrentDirectory(), Properties.Resources.SUBDIR_TPCORE_ENGINE );
                fSaveSettings = true;
            }

            if ( fSaveSettings )
            {
                // Settings are saved only when a default was actually filled in.
                Properties.Settings.Default.Save();
            }

            String sSubDir = Properties.Resources.SUBDIR_SYSTEMINFO;
            m_sProjectSystemPath = Path.Combine( Properties.Settings.Default.TPProjectPath, sSubDir );
        }

        /// <summary>
        /// The first folder that fails to be created stops the rest, logs the error and returns
        /// false.
        /// </summary>
        private bool _initDirectories()
        {
            bool fSuccess = true;

            try
            {
                if ( !System.IO.Directory.Exists( CommonAppDataAppRootPath ) )
                    System.IO.Directory.CreateDirectory( CommonAppDataAppRootPath );

                if ( !System.IO.Directory.Exists( AppDataPath ) )
                    System.IO.Directory.CreateDirectory( AppDataPath );

                // ProjectPath may lie outside the application root when the setting points
                // elsewhere.
                if ( !System.IO.Directory.Exists( ProjectPath ) )
                    System.IO.Directory.CreateDirectory( ProjectPath );

                if ( !System.IO.Directory.Exists( ProjectSystemInfoSystemPath ) )
                    System.IO.Directory.CreateDirectory( ProjectSystemInfoSystemPath );
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
                fSuccess = false;
            }

            return fSuccess;
        }

        /// <summary>
        /// This can be called again after the project path changes, as MenuToolsPrefs_Click does.
        /// </summary>
        private void _initProjectWatcher()
        {
            try
            {
                // The previous watcher stops and lets go of its folder before a new one is made.
                if ( m_watcher != null )
                {
                    // Events are disabled before disposal, so the old watcher raises no more
                    // notifications.
                    m_watcher.EnableRaisingEvents = false;
                    m_watcher.Dispose();
                    m_watcher = null;
                }

                if ( String.IsNullOrEmpty( ProjectSystemInfoSystemPath ) )
                    return;

                // If the folder is missing, no watcher exists and no change notifications appear.
                if ( !System.IO.Directory.Exists( ProjectSystemInfoSystemPath ) )
                    return;

                m_watcher = new FileSystemWatcher();
                m_watcher.Path = ProjectSystemInfoSystemPath;
                // Changes in nested folders also count, as well as last-access updates, so merely
                // reading a file can reveal the panel.
                m_watcher.IncludeSubdirectories = true;

                /* Watch for changes in LastAccess and LastWrite times, and
                   the renaming of files or directories. */
                m_watcher.NotifyFilter = NotifyFilters.LastAccess
                                        | NotifyFilters.LastWrite
                                        | NotifyFilters.FileName
                                        | NotifyFilters.DirectoryName;
                m_watcher.Filter = "*.*";

                // Add event handlers.
                m_watcher.Changed += new FileSystemEventHandler( OnChanged );
                // Created and Deleted share the change handler. Every kind of event ends in the
                // same panel being shown.
                m_watcher.Created += new FileSystemEventHandler( OnChanged );
                m_watcher.Deleted += new FileSystemEventHandler( OnChanged );
                m_watcher.Renamed += new RenamedEventHandler( OnRenamed );

                // Begin watching.
                m_watcher.EnableRaisingEvents = true;
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }
        }

        /// <summary>
        /// FileSystemWatcher raises this on a thread-pool thread. Invoke blocks that thread until
        /// the UI has shown the panel.
        /// </summary>
        private void OnRenamed( object sender, System.IO.RenamedEventArgs e )
        {
            pnlProjectChangesDetected.Dispatcher.Invoke( new Action( () => {
                pnlProjectChangesDetected.Visibility = Visibility.Visible;
            } ) );
        }

        /// <summary>
        /// The panel stays visible until _refreshTP collapses it. Repeated events only set it
        /// visible again.
        /// </summary>
        private void OnChanged( object sender, System.IO.FileSystemEventArgs e )
        {
            pnlProjectChangesDetected.Dispatcher.Invoke( new Action( () => {
                pnlProjectChangesDetected.Visibility = Visibility.Visible;
            } ) );
        }

        /// <summary>
        /// Decides whether an engine is already listening before navigating, so a second engine is
        /// not started.
        /// </summary>
        private void wndMainWindow_Initialized( object sender, EventArgs e )
        {
            string TPCoreUrl = TPCoreRootPath;
            bool fTPCoreRunning = false;

            try
            {
                using ( WebClient w = new WebClient() )
                {
                    // A refused connection or an HTTP error throws. It lands in the catch and
                    // counts as not running.
                    w.DownloadData( TPCoreUrl );
                    // Only a response with a text content type counts as a running engine. Other
                    // content leaves the flag false, and the engine is started anyway.
                    if ( w.ResponseHeaders[ "content-type" ].StartsWith( "text/" ) )
                    {
                        fTPCoreRunning = true;
                    }
                }
            }
            catch ( Exception ex )
            {
                fTPCoreRunning = false;
                EventLogger.logException( ex );
            }

            try
            {
                // If not running, start it
                if ( !fTPCoreRunning )
                {
                    // _startEngine blocks this thread for three seconds, so the navigation below
                    // starts only after that pause.
                    _startEngine();
                }

                gotoTPCoreHomePage();
            }
            catch (Exception ex )
            {
                EventLogger.logException( ex );
            }
        }

        private void gotoTPCoreHomePage()
        {
            try
            {
                // Navigation is asynchronous. Its results arrive in TPCoreBrowser_Navigated and
                // TPCoreBrowser_LoadCompleted.
                this.TPCoreBrowser.Navigate( new Uri( this.TPCoreRootPath ) );
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }
        }

        /// <summary>
        /// This runs after every completed load, including each refresh, so all page state is
        /// pushed again every time. A missing script function throws and skips the remaining calls
        /// and the visibility change.
        /// </summary>
        private void TPCoreBrowser_LoadCompleted( object sender, NavigationEventArgs e )
        {
            try
            {
                this.TPCoreBrowser.InvokeScript( "setEnginePath", new object[] { this.TPCoreServerPath } );
                TPCoreBrowser.InvokeScript( "initExternalRequirements", new object[] { TPCoreServerPath } );

                /* Get Registration Information */
                TPCoreBrowser.InvokeScript( "setRegistration", new object[] { DeviceId, Properties.Settings.Default.RegistrationCode } );
                // Boolean settings are lowercased, because bool.ToString gives True and False
                // while the page expects true and false.
                TPCoreBrowser.InvokeScript( "setLicenseByDevice", new object[] { Properties.Settings.Default.LicenseByDevice.ToString().ToLower() } );
                TPCoreBrowser.InvokeScript( "setAllowStandardRegistration", new object[] { Properties.Settings.Default.AllowStandardRegistration.ToString().ToLower() } );

                /* Get user information if using external authentication */
                String sLoggedInUser = this.LoggedInUser;
                // The dialog appears only when no user is known yet and external authentication is
                // enabled.
                if ( String.IsNullOrWhiteSpace( this.LoggedInUser ) &&  Properties.Settings.Default.EnableExternalAuthentication )
                {
                    /* Prompt for user name */
                    ADLogin loginDialog = new ADLogin();
                    loginDialog.Owner = this;
                    loginDialog.ShowDialog();

                    // A cancelled or empty login leaves the name blank. The page is then not told
                    // a user, and the next load prompts again.
                    sLoggedInUser = loginDialog.UserName;
                }

                if ( !String.IsNullOrWhiteSpace( sLoggedInUser ) )
                {
                    this.LoggedInUser = sLoggedInUser;
                    TPCoreBrowser.InvokeScript( "setCurrentUser", new object[] { LoggedInUser } );
                }

                // This is called last, after all the setters above, so the page starts with its
                // configuration in place.
                TPCoreBrowser.InvokeScript( "_handleDeviceReady" );

                // The window becomes visible only after a load succeeds through every script call.
                this.Visibility = Visibility.Visible;
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }
        }

        private void wndMainWindow_Closing( object sender, CancelEventArgs e )
        {
            try
            {
                // This kills only a process launched by this window. An engine that was running
                // before startup keeps running.
                if ( this.TPEngine != null )
                    this.TPEngine.Kill();
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }

            // Save window size/location
            try
            {
                // While maximized, Top, Left, Height and Width describe the maximized frame.
                // RestoreBounds holds the normal bounds, which the constructor can restore before
                // it re-applies maximized.
                if ( this.WindowState == WindowState.Maximized )
                {
                    // save window location as non-maximized using RestoreBounds instead of the min/max values
                    Properties.Settings.Default.Top = RestoreBounds.Top;
                    Properties.Settings.Default.Left = RestoreBounds.Left;
                    Properties.Settings.Default.Height = RestoreBounds.Height;
                    Properties.Settings.Default.Width = RestoreBounds.Width;
                    Properties.Settings.Default.Maximized = true;
                }
                else
                {
                    // A minimized window also goes through this branch and saves its current
                    // values.
                    Properties.Settings.Default.Top = this.Top;
                    Properties.Settings.Default.Left = this.Left;
                    Properties.Settings.Default.Height = this.Height;
                    Properties.Settings.Default.Width = this.Width;
                    Properties.Settings.Default.Maximized = false;
                }

                Properties.Settings.Default.Save();
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }
        }

        /// <summary>
        /// Starts a fresh navigation to the start page, not a browser refresh, and hides the change
        /// panel.
        /// </summary>
        private void _refreshTP()
        {
            try
            {
                // The flag is set before navigating, because TPCoreBrowser_Navigating consumes it.
                UserRefreshClicked = true;
                gotoTPCoreHomePage();
                // The panel is collapsed right after the navigation starts, not when the load
                // finishes.
                pnlProjectChangesDetected.Visibility = Visibility.Collapsed;
            }
            catch ( Exception ex)
            {
                EventLogger.logException( ex );
            }
        }

        /// <summary>
        /// Exceptions are logged and swallowed, so callers navigate regardless of whether the
        /// engine started.
        /// </summary>
        private void _startEngine()
        {
            try
            {
                String sEngineDir = Path.Combine( Directory.GetCurrentDirectory(), Properties.Resources.SUBDIR_TPCORE_ENGINE );

                // A non-empty install path setting replaces the default engine folder under the
                // current directory.
                if ( !String.IsNullOrEmpty( Properties.Settings.Default.TPCoreInstallPath ) )
                {
                    sEngineDir = Properties.Settings.Default.TPCoreInstallPath;
                }

                this.TPEngine = new Process();
                this.TPEngine.StartInfo.WorkingDirectory = sEngineDir;
                this.TPEngine.StartInfo.FileName = Path.Combine( sEngineDir, Properties.Resources.FILENAME_TP_EXE );
                this.TPEngine.StartInfo.Arguments = TPCoreStartupArgs;
                this.TPEngine.StartInfo.CreateNoWindow = true;
                // CreateNoWindow only takes effect when UseShellExecute is false.
                this.TPEngine.StartInfo.UseShellExecute = false;
                this.TPEngine.Start();
                // Blocks the calling thread, which is the UI thread here, for three seconds after
                // launch.
                Thread.Sleep( 3000 );
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }
        }

        /// <summary>
        /// Stops the launched engine, waits, starts a new one with freshly built arguments, and
        /// renavigates.
        /// </summary>
        private void _restartEngine()
        {
            try
            {
                // The busy cursor shows during the blocking waits and is reset in finally, even on
                // failure.
                this.Cursor = System.Windows.Input.Cursors.AppStarting;

                if ( this.TPEngine != null )
                {
                    this.TPEngine.Kill();
                    // The wait after Kill gives the old process time to exit before a new one
                    // starts with the same host and port.
                    Thread.Sleep( 3000 );
                }
                _startEngine();
                gotoTPCoreHomePage();
            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }
            finally
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Hides the browser and shows the error panel when the browser lands on its built-in error
        /// page.
        /// </summary>
        private void TPCoreBrowser_Navigated( object sender, NavigationEventArgs e )
        {
            try
            {
                WebBrowser pWebBrowser = sender as WebBrowser;

                if ( pWebBrowser != null )
                {
                    mshtml.HTMLDocument pDoc = (mshtml.HTMLDocument)pWebBrowser.Document;

                    if ( pDoc != null )
                    {
                        if ( pDoc.url.StartsWith( "res://ieframe.dll" ) )
                        {
                            this.TPCoreBrowser.Visibility = Visibility.Hidden;
                            this.pnlErrorLoading.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.pnlErrorLoading.Visibility = Visibility.Collapsed;
                            this.TPCoreBrowser.Visibility = Visibility.Visible;
                        }
                    }
                }

            }
            catch ( Exception ex )
            {
                EventLogger.logException( ex );
            }
        }

        /// <summary>
        /// Refresh navigations are cancelled unless UserRefreshClicked is set. The flag is then
        /// cleared whether or not it was used.
        /// </summary>
        private void TPCoreBrowser_Navigating( object sender, NavigatingCancelEventArgs e )
        {
            if ( e.NavigationMode == NavigationMode.Refresh )
            {
                if ( !UserRefreshClicked )
                {
                    // Cancel WebBrowser refresh which was caused by SSR engine
                    e.Cancel = true;
                }
            }

            // The clear runs on every Navigating event, so a set flag never outlives the next
            // navigation.
            UserRefreshClicked = false;
        }

        private void TPCoreBrowser_PreviewKeyDown( object sender, KeyEventArgs e )
        {
            // Trap F5 Press and handle as Refresh TP
            if ( e.Key == Key.F5 )
            {
                _refreshTP();
                // Marking the key handled keeps the browser from running its own F5 refresh.
                e.Handled = true;
            }
        }

        private void menuViewRefresh_Click( object sender, RoutedEventArgs e )
        {
            _refreshTP();
        }

        /// <summary>
        /// Only an accepted dialog has any effect, and it reads its flags after ShowDialog returns.
        /// </summary>
        private void MenuToolsPrefs_Click( object sender, RoutedEventArgs e )
        {
            Preferences prefsWindow = new Preferences();
            prefsWindow.Owner = this;
            prefsWindow.ShowDialog();

            if ( prefsWindow.DialogResult == true )
            {
                // A restart is needed to pass new startup arguments. The watcher is then rebuilt,
                // because ProjectSystemInfoSystemPath may now resolve to a different folder.
                if ( prefsWindow.EngineRefreshRequired == true )
                {
                    _restartEngine();
                    _initProjectWatcher();
                }
                else
                {
                    // Settings that need no restart only reload the start page, so LoadCompleted
                    // pushes the current values again.
                    _refreshTP();
                }
            }
        }

        private void MenuFileExit_Click( object sender, RoutedEventArgs e )
        {
            // Close raises wndMainWindow_Closing, which kills the engine and saves the bounds.
            this.Close();
        }

        private void MenuHelpAbout_Click( object sender, RoutedEventArgs e )
        {
            AboutWindow about = new AboutWindow();
            about.Owner = this;
            about.ShowDialog();
        }
    }
}
