using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using MIROLIX.Helpers.Core;

namespace MIROLIX.Logging.Core
{
    public class MIROLIX_EventLogger
    {
        #region helper params
        /// <summary>
        /// This is the rollover threshold: once the log file grows past 1024 * 1024 = 1,048,576
        /// bytes, it is renamed and a new file is started.
        /// </summary>
        private static long LONG_MEGABYTES = (1024 * 1024);
        private static string DATETIME_FORMAT = "_yyyy.MM.dd-HH.mm.ss_";
        private static string STR_EVENTLOG_FILENAME = "tpc{0}_eventlog.txt";
        #endregion
        #region XML constants
        public static string XML_NODE_LOG = "log";
        private static string XML_NODE_LOGFILEPATH = "path";
        private static string XML_ATTRIB_LOGLEVEL = "level";
        #endregion
        #region members
        private TextWriterTraceListener m_pTraceListener = null;
        private FileStream m_pFileStream = null;
        private string m_sCurrentVersion = null;
        private string m_sLogFilename = null;
        private string m_sLogFilepath = null;
        private eMIROLIX_SSLoggingLevel m_eLoggingLevel = (eMIROLIX_SSLoggingLevel.Verbose);
        private object m_lEventLoggerLock = new object();
        #endregion

        #region ctor
        public MIROLIX_EventLogger()
        {
            // Every FireEventLog call goes through this handler, which writes the message to the
            // file before raising EventLogged to outside subscribers.
            EventLogging += new MIROLIX_EventLoggingHandler(MIROLIX_EventLogger_EventLogging);
        }
        #endregion
        #region events
        public void FirePropertyChanged(String sPropertyName)
        {
        }

        public event MIROLIX_EventLoggedHandler EventLogged;
        public void FireEventLogged(eMIROLIX_SSLoggingLevel eLevel, string sEventDescription)
        {
            EventLogged?.Invoke(eLevel, sEventDescription);
        }

        public event MIROLIX_EventLoggingHandler EventLogging;
        public void FireEventLog(eMIROLIX_SSLoggingLevel eLevel, string sEventDescription)
        {
            EventLogging?.Invoke(eLevel, sEventDescription);
        }
        #endregion

        #region properties
        //eMIROLIX_SSLoggingLevel m_eLoggingLevel
        public eMIROLIX_SSLoggingLevel LoggingLevel
        {
            get { return m_eLoggingLevel; }
            set
            {
                if (value != m_eLoggingLevel)
                {
                    m_eLoggingLevel = value;
                    FirePropertyChanged("LoggingLevel");
                    // This message goes straight to the trace listeners and skips the level check,
                    // so the change is recorded even when the new level is None.
                    _logMessage("Logging level changed to: " + LoggingLevel.ToString());
                }
            }
        }
        //TextWriterTraceListener m_pTraceListener
        public TextWriterTraceListener TraceListener
        {
            get
            {
                // The listener is created and registered with Trace only once the file stream has
                // opened. If the stream fails, this returns null and nothing is added.
                if ((m_pTraceListener == null) && (LogFileStream != null))
                {
                    m_pTraceListener = new TextWriterTraceListener(LogFileStream);
                    Trace.Listeners.Add(m_pTraceListener);
                    // AutoFlush makes each trace write reach the file at once, which the size
                    // check in _logMessage relies on.
                    Trace.AutoFlush = true;
                }
                return m_pTraceListener;
            }
        }
        //FileStream m_pFileStream
        public FileStream LogFileStream
        {
            get
            {
                try
                {
                    if (m_pFileStream == null)
                    {
                        // Append mode keeps earlier entries across restarts. FileShare.ReadWrite
                        // lets other processes read the file while it stays open here.
                        m_pFileStream = new FileStream(LogFilenameWithPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    }
                }
                catch { }//fail silently
                return m_pFileStream;
            }
        }
        public string LogFilenameWithPath
        {
            get { return MIROLIX_GenHelper_Core.MakeDirEndInSlash(LogFilepath) + LogFilename; }
        }
        //string m_sLogFilename
        public string LogFilename
        {
            get
            {
                if (m_sLogFilename == null)
                {
                    // The file name is worked out once and cached, so it keeps the version read on
                    // first use.
                    m_sLogFilename = String.Format(STR_EVENTLOG_FILENAME, MajorVersion);
                }
                return m_sLogFilename;
            }
            set
            {
                if (value != m_sLogFilename)
                {
                    m_sLogFilename = value;
                    FirePropertyChanged("LogFilename");
                }
            }
        }
        //string m_sLogFilepath
        public string LogFilepath
        {
            get
            {
                if (m_sLogFilepath == null)
                {
                    // Without a configured path, the log goes to the application's base directory.
                    String sAssemblyDir = AppDomain.CurrentDomain.BaseDirectory;
                    m_sLogFilepath = MIROLIX_GenHelper_Core.MakeDirEndInSlash(sAssemblyDir);
                }
                return m_sLogFilepath;
            }
            set
            {
                if (value != m_sLogFilepath)
                {
                    m_sLogFilepath = value;
                    FirePropertyChanged("LogFilepath");
                }
            }
        }
        //string m_sCurrentVersion
        public string CurrentVersion
        {
            get
            {
                if (m_sCurrentVersion == null)
                {
                    m_sCurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }
                return m_sCurrentVersion;
            }
        }
        //string MajorVersion
        public string MajorVersion
        {
            get { return CurrentVersion.Substring(0, CurrentVersion.IndexOf(".")); }
        }
        //FileInfo LogFileInfo
        public FileInfo LogFileInfo
        {
            get { return new FileInfo(LogFilenameWithPath); }
        }
        #endregion

        private void MIROLIX_EventLogger_EventLogging(eMIROLIX_SSLoggingLevel eMsgLevel, string sMessage)
        {
            _logMessage(sMessage);
            FireEventLogged(eMsgLevel, sMessage);
        }

        //:Logging functions************************************************
        public void logMessage(String sMsg, eMIROLIX_SSLoggingLevel eMsgLevel)
        {
            try
            {
                if (LoggingLevel == eMIROLIX_SSLoggingLevel.None)
                {
                    return;//don't log anything
                }
                // Lower enum values rank as more severe. A message is written only when its level
                // is at or below the current LoggingLevel.
                if (eMsgLevel <= LoggingLevel)
                {
                    string sLogMsg = "[" + DateTime.Now.ToString("MM-dd-yy|HH:mm:ss.fff") + " - " + CurrentVersion + " - " + eMsgLevel.ToString() + "]: " + sMsg;
                    FireEventLog(eMsgLevel, sLogMsg);
                }
            }
            catch { } //fail silently
        }
        private void _logMessage(object pMsg)
        {
            string msg = (string)pMsg;
            // One message at a time: writes, stream creation and rollover share this logger's
            // stream and listener.
            lock (m_lEventLoggerLock)
            try
            {
                // This logger's file listener is registered before the write, so the first
                // message after start or after a rollover reaches the file too.
                TextWriterTraceListener pFileListener = TraceListener;
                // This writes to every listener registered with Trace, not only the one this
                // logger created.
                foreach (TraceListener pStream in Trace.Listeners)
                {
                    if (pStream != null)
                    {
                        //:Write to the log file
                        if (pStream.IsThreadSafe)
                        {
                            pStream.WriteLine(msg);
                            pStream.Flush();
                        }
                        else
                        {
                            // The global lock is turned on just for listeners that do not report
                            // themselves as thread-safe, and then turned off again.
                            Trace.UseGlobalLock = true;
                            pStream.WriteLine(msg);
                            pStream.Flush();
                            Trace.UseGlobalLock = false;
                        }
                    }
                }
                if (TraceListener != null)
                {
                    TraceListener.Flush();
                }
                //:Check to see if the log file is too large.  If so, 
                //rename the file with a new timestamp and start a new log file.
                if (LogFileInfo.Length > LONG_MEGABYTES)
                {
                    //Close this logger's listener object and take it out of the Trace listeners
                    foreach (TraceListener pStream in Trace.Listeners)
                    {
                        try
                        {
                            if ((pStream != null) && (pStream == m_pTraceListener))
                            {
                                pStream.Close();
                            }
                        }
                        catch (System.Exception) { }
                    }
                    Trace.Listeners.Remove(m_pTraceListener);

                    //Get the renamed log file path
                    string sNewFileWithPath = MIROLIX_GenHelper_Core.MakeDirEndInSlash(LogFilepath)
                        + Path.GetFileNameWithoutExtension(LogFilename)
                        + DateTime.Now.ToString(DATETIME_FORMAT) + ".txt";
                    //Close the file stream.
                    LogFileStream.Close();
                    //Reset the member objects, so a failed rename still leaves the next message
                    //a new stream and listener on the current log file.
                    m_pFileStream = null;
                    m_pTraceListener = null;
                    //Rename the current log file.
                    File.Move(LogFilenameWithPath, sNewFileWithPath);
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// The message is logged at CriticalError, so it is written at every level except None. A
        /// null or empty comment is left out.
        /// </summary>
        public void logException(System.Exception e
                                , String sComment)
        {
            if (LoggingLevel == eMIROLIX_SSLoggingLevel.None)
            {
                return;
            }
            String sExceptionMsg = "**Exception received: " + e.Message;
            sExceptionMsg += "\r\n";
            sExceptionMsg += "Stack Trace:";
            sExceptionMsg += "\r\n";
            sExceptionMsg += e.StackTrace;
            sExceptionMsg += "\r\n";
            if ((sComment != null) && (sComment.Length > 0))
            {
                sExceptionMsg += "Comment: " + sComment;
            }
            sExceptionMsg += "\r\n";
            logMessage(sExceptionMsg, eMIROLIX_SSLoggingLevel.CriticalError);
        }
        public void logException(System.Exception e)
        {
            logException(e, "(no additional detail)");
        }

        //Xml available properties:
        //Logging level
        public void toXml(XmlTextWriter pXMLWriter)
        {
            // A null writer writes nothing.
            if (pXMLWriter == null)
            {
                return;
            }
            pXMLWriter.WriteStartElement(XML_NODE_LOG);
            pXMLWriter.WriteAttributeString(XML_ATTRIB_LOGLEVEL, LoggingLevel.ToString());
            //Event log filepath - log info will be saved in the same file directory.
            pXMLWriter.WriteElementString(XML_NODE_LOGFILEPATH, LogFilepath);
            pXMLWriter.WriteEndElement();
        }
        public void fromXml(XmlNode xmlLog)
        {
            if (xmlLog == null)
            {
                return;
            }
            // A missing or unreadable level attribute falls back to Info. Assigning the level
            // through the property logs the change.
            LoggingLevel = (eMIROLIX_SSLoggingLevel)MIROLIX_XmlHelper.AttributeAsEnum(xmlLog, XML_ATTRIB_LOGLEVEL, typeof(eMIROLIX_SSLoggingLevel), eMIROLIX_SSLoggingLevel.Info);
        }
    }

}
