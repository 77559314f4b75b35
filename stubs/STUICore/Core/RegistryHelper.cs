// Stand-in for the maker's STUICore.Core registry access (absent): values under HKCU\Software\BelmeRa.
using System;
using System.Security;
using Microsoft.Win32;

namespace STUICore.Core
{
    public static class RegistryHelper
    {
        private const string ProductKey = @"Software\BelmeRa";

        /// <summary>
        /// The value under the product key as a string; "" when the key or value is absent or unreadable.
        /// </summary>
        public static string ReadInRegistryDataSafe(string name)
        {
            try
            {
                using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ProductKey))
                {
                    object value = key == null ? null : key.GetValue(name);
                    return value == null ? string.Empty : value.ToString();
                }
            }
            catch (Exception ex) when (ex is SecurityException || ex is UnauthorizedAccessException || ex is System.IO.IOException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Writes a string value under the product key, creating the key when needed.
        /// </summary>
        internal static void WriteInRegistryData(string name, string value)
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(ProductKey))
            {
                key.SetValue(name, value);
            }
        }
    }
}
