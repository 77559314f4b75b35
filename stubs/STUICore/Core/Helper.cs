// Stand-in for the maker's STUICore.Core helpers (absent): product version, opening an address, the clock format.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using STUICore.Logging;

namespace STUICore.Core
{
    public static class Helper
    {
        /// <summary>
        /// The installed version ("Version" under the product key), else the version of the running program.
        /// </summary>
        public static string GetVersion()
        {
            string version = RegistryHelper.ReadInRegistryDataSafe("Version");
            if (version.Length > 0)
                return version;
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(Helper).Assembly;
            return assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Hands the address to the system's opener (the default browser for web addresses).
        /// </summary>
        public static void OpenUrl(Uri url)
        {
            UILoger.Log("OpenUrl: " + url);
            try
            {
                Process.Start(url.AbsoluteUri);
            }
            catch (Exception ex)
            {
                UILoger.Log("OpenUrl failed: " + ex.Message, LogLevelEnum.Error);
            }
        }
    }

    public static class DateHelper
    {
        public static string GetStringFromDate(DateTime date, string format)
        {
            return date.ToString(format, CultureInfo.CurrentCulture);
        }
    }

    public static class EnvironmentHelper
    {
        /// <summary>
        /// True when the current culture's short time pattern has no 12-hour field ('h') and no AM/PM marker ('t').
        /// </summary>
        public static bool Is24Hours()
        {
            // Quoted literals (e.g. the "h" of "HH' h 'mm") are not fields.
            string pattern = Regex.Replace(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern, "'[^']*'", string.Empty);
            return pattern.IndexOf('h') < 0 && pattern.IndexOf('t') < 0;
        }
    }
}
