// Stand-in for the maker's STUICore.Logging (absent): the UI trace log, a text file under the stand-ins' data root.
using System;
using System.Globalization;
using System.IO;

namespace STUICore.Logging
{
    public enum LogLevelEnum
    {
        Debug,
        Info,
        Warn,
        Error
    }

    public static class UILoger
    {
        private static readonly object _lock = new object();

        public static void Log(string message)
        {
            Log(message, LogLevelEnum.Info);
        }

        public static void Log(string message, LogLevelEnum level)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}",
                DateTime.Now, level, message, Environment.NewLine);
            try
            {
                lock (_lock)
                {
                    File.AppendAllText(Path.Combine(Stubs.StubSettings.DataRoot, "ui.log"), line);
                }
            }
            catch (IOException)
            {
                // A log line that cannot be written is dropped; logging must not break the UI.
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
