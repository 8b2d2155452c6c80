/*
 * Writes timestamped, level-tagged lines to one log file whose location, threshold and on/off
 * switch come from LogConfigure.xml beside the executing assembly. Setup must run first. It calls
 * LoadSettingsFromXML, which fills the static _logEnabled and _logLevel fields and returns a dated
 * folder. Setup then creates that folder and an empty log file named after the assembly. The
 * LogLine overloads filter by _logLevel and reopen the file in append mode for each line, and they
 * write nothing while _logFile is null.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Xml;

namespace ProfileManagement
{
    public class LogFile
    {
        /// <summary>
        /// Ordered from least to most severe; the filters compare levels numerically, so a line is
        /// written only at or above _logLevel.
        /// </summary>
        public enum LogLevel
        {
            LogLevel_Information,
            LogLevel_Trace,
            LogLevel_Warn,
            LogLevel_Error,
            LogLevel_Fatal
        };
        private static FileInfo _logFile = null;
        private static LogLevel _logLevel;
        private static bool _logEnabled;
        public static void Setup()
        {
            bool bLoggingEnabled = false;

            try
            {
                // Setup LogFile
                string Logpath = LoadSettingsFromXML(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\LogConfigure.xml");
                // _logEnabled is valid only after LoadSettingsFromXML has run on the line above,
                // so these two steps must stay in this order.
                if (_logEnabled)
                {
                    System.IO.Directory.CreateDirectory(Logpath);
                    String logFileName = System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location) + ".log";
                    _logFile = new FileInfo(Logpath + logFileName);
                    // CreateText truncates any existing file, so each Setup starts a fresh log in
                    // the day's folder.
                    StreamWriter writer = _logFile.CreateText();
                    writer.Close();
                    bLoggingEnabled = true;
                }
            }
            catch
            {
                // A failure before the file was created clears _logFile, so later LogLine calls
                // return without writing.
                if (!bLoggingEnabled)
                    _logFile = null;
            }
            LogLine(LogLevel.LogLevel_Trace, Environment.OSVersion.ToString());
        }
  

        static public string ConvertLogLevelToString(LogLevel logLevel)
        {
            string logLevelName = "";
            switch (logLevel)
            {
                case LogLevel.LogLevel_Error:
                    logLevelName = "Error";
                    break;
                case LogLevel.LogLevel_Fatal:
                    logLevelName = "Fatal";
                    break;
                case LogLevel.LogLevel_Trace:
                    logLevelName = "Trace";
                    break;
                case LogLevel.LogLevel_Warn:
                    // Padded to five characters like the other names, so the message column lines
                    // up.
                    logLevelName = "Warn ";
                    break;
                // Information lines are labelled Trace, so the two levels look the same in the
                // file.
                case LogLevel.LogLevel_Information:
                    logLevelName = "Trace";
                    break;
                default:
                    logLevelName = "Trace";
                    break;
            }

            return logLevelName;
        }

        static public void LogLine(LogLevel logLevel, string line)
        {
            if (_logFile == null || logLevel < _logLevel || logLevel > LogLevel.LogLevel_Fatal)
                return;

            // The file is opened per line with FileShare.ReadWrite so others can read or write it
            // meanwhile. Closing the writer also closes the stream before using disposes it.
            using (FileStream stream = _logFile.Open(FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            {
                StreamWriter writer = new StreamWriter(stream);
                // Gives "<month/day/year hour:min:sec:hundredths> : Trace : text", with the hour
                // lacking a leading zero.
                string line2 = string.Format("{0} : {1} : {2}", DateTime.Now.ToString("MM/dd/yyyy h:mm:ss:ff"), ConvertLogLevelToString(logLevel), line);
                writer.WriteLine(line2);

                writer.Close();
            }
        }
        static public void LogLine(LogLevel logLevel, string function, string line)
        {
            // This check only avoids formatting filtered lines; the _logFile null check happens in
            // the two-argument overload, which receives function and line joined by a space.
            if (logLevel < _logLevel || logLevel > LogLevel.LogLevel_Fatal)
                return;

            LogLine(logLevel, string.Format("{0} {1}", function, line));
        }

        /// <summary>
        /// This overload writes nothing for a level below the configured one or outside the enum
        /// range.
        /// </summary>
        static public void LogLine(LogLevel logLevel, string function, string text, Exception e)
        {
            if (_logFile == null || logLevel < _logLevel || logLevel > LogLevel.LogLevel_Fatal)
                return;

            using (FileStream stream = _logFile.Open(FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            {
                StreamWriter writer = new StreamWriter(stream);
                string line2 = string.Format("{0} : {1} : {2} {3} - {4}", DateTime.Now.ToString("MM/dd/yyyy h:mm:ss:ff"), ConvertLogLevelToString(logLevel), function, text, e.Message);
                writer.WriteLine(line2);

                Exception exInner = e.InnerException;
                int indent = 0;

                // Call Stack and Target Site
                if (e.TargetSite != null)
                {
                    string line3 = string.Format("Method Name: {0}", e.TargetSite.Name);
                    writer.WriteLine(line3);
                }

                // With no inner exception the outer stack trace is logged; otherwise the loop
                // writes only the innermost exception's trace.
                if (exInner == null)
                {
                    string line4 = string.Format("Call Stack: {0}", e.StackTrace);
                    writer.WriteLine(line4);
                }

                // Each nesting level indents two more spaces. An exception wrapping A, which wraps
                // B, gives "  Inner Exception: A", then "    Inner Exception: B" and "    Call
                // Stack:" with B's trace.
                while (exInner != null)
                {
                    indent++;

                    StringBuilder builder = new StringBuilder();
                    builder.Append(' ', indent * 2);
                    string line5 = string.Format("{0}Inner Exception: {1}", builder.ToString(), exInner.Message);
                    writer.WriteLine(line5);
                    Exception exPrevious = exInner;

                    exInner = exInner.InnerException;

                    if (exInner == null)
                    {
                        string line6 = string.Format("{0}Call Stack: {1}", builder.ToString(), exPrevious.StackTrace);
                        writer.WriteLine(line6);
                    }
                }

                writer.Close();
            }
        }
        public static string LoadSettingsFromXML(string xmlFileName)
        {
            // These defaults stand if the file is missing or unreadable: logging off, threshold
            // Trace, and a fixed folder under the common application data folder.
            _logEnabled = false;
            _logLevel = LogLevel.LogLevel_Trace;
            string sLogPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SyraRia\";
            try
            {
                XmlDocument doc = new XmlDocument();
                // Clearing the resolver stops the loader from fetching DTDs or other external
                // resources the document refers to.
                doc.XmlResolver = null;

                doc.Load(xmlFileName);
                XmlNode node = doc.SelectSingleNode(@"TSLog");
                // A missing TSLog root or enable attribute throws here; the catch below swallows
                // it and the defaults stand.
                if (node.Attributes["enable"].InnerText == "1")
                {
                    _logEnabled = true;
                    //Log Enable
                    node = doc.SelectSingleNode(@"TSLog/log");
                    //Set Log Level.
                    string iLogLevel = node.Attributes["loglevel"].InnerText;
                    // Any loglevel other than "0" to "4" keeps the Trace default.
                    if (iLogLevel == "0") _logLevel = LogLevel.LogLevel_Information;
                    else if (iLogLevel == "1") _logLevel = LogLevel.LogLevel_Trace;
                    else if (iLogLevel == "2") _logLevel = LogLevel.LogLevel_Warn;
                    else if (iLogLevel == "3") _logLevel = LogLevel.LogLevel_Error;
                    else if (iLogLevel == "4") _logLevel = LogLevel.LogLevel_Fatal;

                    //log file path
                    string Logfilepath = node.Attributes["filepath"].InnerText;
                    // A macro is replaced only at the very start of filepath; $(COMMON_DOCUMENTS)
                    // maps to SpecialFolder.Personal. Other paths are used as written.
                    if (Logfilepath.StartsWith("$(COMMON_APPDATA)"))
                    {
                        sLogPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        Logfilepath = Logfilepath.Replace("$(COMMON_APPDATA)", sLogPath);
                    }
                    else if (Logfilepath.StartsWith("$(PROGRAM_FILES_COMMON)"))
                    {
                        sLogPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                        Logfilepath = Logfilepath.Replace("$(PROGRAM_FILES_COMMON)", sLogPath);
                    }
                    else if (Logfilepath.StartsWith("$(LOCAL_APPDATA)"))
                    {
                        sLogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        Logfilepath = Logfilepath.Replace("$(LOCAL_APPDATA)", sLogPath);
                    }
                    else if (Logfilepath.StartsWith("$(COMMON_DOCUMENTS)"))
                    {
                        sLogPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        Logfilepath = Logfilepath.Replace("$(COMMON_DOCUMENTS)", sLogPath);
                    }

                    sLogPath = Logfilepath;
                    if (!sLogPath.EndsWith("\\"))
                        sLogPath += "\\";

                    // For example, "$(LOCAL_APPDATA)\Logs" becomes the local application data
                    // folder plus "\Logs\" and a yyyy-MM-dd folder, so each day logs to a new
                    // directory.
                    sLogPath = sLogPath + DateTime.Now.ToString("yyyy-MM-dd")+ @"\";
                }
            }
            catch
            {
            }
            // A failure after enable="1" was read leaves _logEnabled true, so Setup still logs
            // into the default folder, with no date subfolder.
            return sLogPath;
        }
    }
}
