// Stand-in for the host program's process-wide services: the event log, the program-data folder
// of the plug-in manager and the database configuration.
using System;
using System.Diagnostics;
using System.IO;

namespace ELBETO.UniversalProgrammer.Base
{
    /// <summary>
    /// Writes each event with its time and level to LogFileRootDir/Logs/plugin.log, or to standard
    /// error while no LogFileRootDir is set.
    /// </summary>
    public sealed class Logging
    {
        private static readonly object _lock = new object();

        public static Logging Instance { get; } = new Logging();

        public static string LogFileRootDir { get; set; }

        /// <summary>The file events go to, or null while they go to standard error.</summary>
        public static string LogFilePath
        {
            get { return string.IsNullOrEmpty(LogFileRootDir) ? null : Path.Combine(LogFileRootDir, "Logs", "plugin.log"); }
        }

        private Logging() { }

        public void LogEvent(object sender, TraceEventType level, string format, params object[] args)
        {
            string text = format ?? string.Empty;
            if (args != null && args.Length > 0)
            {
                try { text = string.Format(format, args); }
                catch (FormatException) { text = format + " " + string.Join(", ", args); }
            }
            Write(sender, level, text);
        }

        public void LogException(object sender, TraceEventType level, Exception ex)
        {
            Write(sender, level, ex == null ? "(null exception)" : ex.ToString());
        }

        private static void Write(object sender, TraceEventType level, string text)
        {
            string source = sender == null ? "-" : (sender as Type ?? sender.GetType()).Name;
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, level, source, text);
            lock (_lock)
            {
                string path = LogFilePath;
                try
                {
                    if (path != null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.AppendAllText(path, line + Environment.NewLine);
                        return;
                    }
                }
                catch (Exception ioEx)
                {
                    line += " (not written to " + path + ": " + ioEx.Message + ")";
                }
                Console.Error.WriteLine(line);
            }
        }
    }

    public static class PluginManager
    {
        /// <summary>The program-data folder the host gave the plug-ins.</summary>
        public static string RootProgramDataDir { get; set; }
    }

    public static class SQLiteDbConfiguration
    {
        public static string ConnString { get; private set; }

        public static void SetConnString(string connString) { ConnString = connString; }
    }
}
