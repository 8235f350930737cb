using System;
using System.Collections.Generic;
using System.IO;

namespace astroGodzilla
{
    /// <summary>
    /// What the parts of the program share: the window, the night's state machine, settings, the
    /// database, the planner, the FITS folder watcher and the log.
    /// </summary>
    public static class Globals
    {
        public const int LOG_INFO = 0;
        public const int LOG_DEBUG = 1;

        public static MainForm form;
        public static Godzilla god;
        public static Tune tune;
        public static string path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        public static string pathCygwin;
        internal static Db db;
        internal static Planner planner;
        internal static Watcher watcher;
        public static Dictionary<string, DateTime> refresh = new Dictionary<string, DateTime>();
        public static bool filesInRefresh;
        public static Dictionary<string, object> config = new Dictionary<string, object>();

        private static readonly object logLock = new object();

        /// <summary>
        /// LOG_INFO goes to the window's log list and the log file, LOG_DEBUG to the file only.
        /// </summary>
        public static void log(int level, string line)
        {
            lock (logLock)
            {
                try
                {
                    File.AppendAllText(path + "astroGodzilla.log", string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, line, Environment.NewLine));
                }
                catch { }
            }
            if (level == LOG_INFO && form != null)
                form.log(level, line);
        }

        /// <summary>
        /// Changes a setting in the loaded copy and in its database row.
        /// </summary>
        public static void setConfig(string name, object value)
        {
            config[name] = value;
            new Repo.config().update(name, value);
        }
    }
}
