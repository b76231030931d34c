/*
 * Hands out one file-backed logger per name from a shared dictionary, so every caller asking for
 * the same name writes through the same object and the same lock. Each call appends one line: the
 * time to the millisecond, the level, the message and, when given, the exception's text, with the
 * Log folder created first if missing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ValnoLio.Frameworks.Logger
{
    /// <summary>
    /// Creates the logger of a name: it appends timestamped lines to Log/&lt;name&gt;.log under the
    /// program's base directory. One logger (and one file) per name.
    /// </summary>
    public static class LoggerFileFactory
    {
        private static readonly Dictionary<string, ILogger> loggers = new Dictionary<string, ILogger>();

        public static ILogger Create(string name)
        {
            // Makes the lookup and add one step; without it two threads could both miss the name
            // and the second Add would throw on the duplicate key.
            lock (loggers)
            {
                ILogger logger;
                if (!loggers.TryGetValue(name, out logger))
                {
                    // The name becomes the file name as is; e.g. "Gis" gives Log\Gis.log under the
                    // base directory.
                    logger = new FileLogger(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", name + ".log"));
                    loggers.Add(name, logger);
                }
                return logger;
            }
        }

        private class FileLogger : ILogger
        {
            private readonly string path;

            public FileLogger(string path)
            {
                this.path = path;
            }

            public void Debug(string message) { Write("DEBUG", message, null); }
            public void Debug(string message, Exception ex) { Write("DEBUG", message, ex); }
            public void Info(string message) { Write("INFO", message, null); }
            public void Warn(string message) { Write("WARN", message, null); }
            public void Warn(string message, Exception ex) { Write("WARN", message, ex); }
            public void Error(string message) { Write("ERROR", message, null); }
            public void Error(Exception ex) { Write("ERROR", null, ex); }
            public void Error(string message, Exception ex) { Write("ERROR", message, ex); }

            private void Write(string level, string message, Exception ex)
            {
                // A log call must never break its caller (it also runs from finalizers at shutdown).
                try
                {
                    // Locking the logger serialises writes from this process's threads to its
                    // file, so lines are not interleaved.
                    lock (this)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        // A null message formats as empty, so Error(ex) writes the time, "ERROR",
                        // two spaces, then the exception's ToString text.
                        File.AppendAllText(path, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}{4}", DateTime.Now, level,
                            message, ex == null ? "" : " " + ex, Environment.NewLine));
                    }
                }
                catch
                {
                }
            }
        }
    }
}
