// Stand-in for the maker's STUICore.Eula (absent): EULA texts from an XML file under the install path, usage-data consent in the registry.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using STUICore.Core;
using STUICore.Logging;

namespace STUICore.Eula
{
    /// <summary>
    /// Texts come from &lt;InstallPath&gt;/Locale/Eula.xml, of the form
    /// &lt;Eula&gt;&lt;Text key="Title" lang="en"&gt;...&lt;/Text&gt;&lt;/Eula&gt;. A key with no text gives the key back.
    /// </summary>
    public sealed class EULAManager
    {
        private static readonly EULAManager _instance = new EULAManager();

        public static EULAManager Instance
        {
            get { return _instance; }
        }

        public string GetTextFromXml(string key, string language)
        {
            string path = Path.Combine(RegistryHelper.ReadInRegistryDataSafe("InstallPath"), "Locale", "Eula.xml");
            if (!File.Exists(path))
                return key;
            XDocument doc;
            try
            {
                doc = XDocument.Load(path);
            }
            catch (XmlException ex)
            {
                UILoger.Log("EULA file unreadable: " + path + ": " + ex.Message, LogLevelEnum.Error);
                return key;
            }
            // The text in the asked language, else the first one given for the key.
            XElement text = doc.Root.Elements("Text")
                .Where(t => (string)t.Attribute("key") == key)
                .OrderByDescending(t => string.Equals((string)t.Attribute("lang"), language, StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault();
            return text == null ? key : text.Value;
        }

        /// <summary>
        /// Keeps the user's choice about sending usage data ("EulaUsageData" = 1 or 0 under the product key).
        /// </summary>
        public void SetEulaUsageData(bool allowed)
        {
            RegistryHelper.WriteInRegistryData("EulaUsageData", allowed ? "1" : "0");
        }
    }
}
