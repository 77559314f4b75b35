// Stand-in for the maker's TranslateFrmk (absent): key lookup over a translation XML file named in the work context.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using STCommonData.Context;
using STUICore.Logging;

namespace TranslateFrmk
{
    /// <summary>
    /// The one translation manager of the process. Texts are looked up by key (e.g. IDS_HOME_003);
    /// a key with no text gives the key back.
    /// </summary>
    public abstract class GenericTranslateManager
    {
        private static readonly GenericTranslateManager _instance = new TranslateManager();

        public static GenericTranslateManager Instance
        {
            get { return _instance; }
        }

        public static GenericTranslateManager GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// The neutral language of the current culture (e.g. "fr" for "fr-FR").
        /// </summary>
        public abstract string BaseLanguage { get; }

        public abstract string getValueByKey(string key);
    }

    /// <summary>
    /// Reads the file named by WorkContext "TranslateFilePath", of the form
    /// &lt;Translations&gt;&lt;Entry key="IDS_X"&gt;&lt;Text lang="fr-FR"&gt;...&lt;/Text&gt;&lt;/Entry&gt;&lt;/Translations&gt;.
    /// For each key the text of the exact culture is taken, else the one of its neutral language.
    /// </summary>
    public sealed class TranslateManager : GenericTranslateManager
    {
        private volatile Dictionary<string, string> _texts = new Dictionary<string, string>();
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        public override string BaseLanguage
        {
            get { return _culture.IsNeutralCulture || _culture.Parent.Equals(CultureInfo.InvariantCulture) ? _culture.Name : _culture.Parent.Name; }
        }

        public void SetCurrentCulture(string cultureName)
        {
            try
            {
                _culture = CultureInfo.GetCultureInfo(cultureName);
            }
            catch (CultureNotFoundException)
            {
                _culture = CultureInfo.InvariantCulture;
            }
        }

        public void Refresh()
        {
            var texts = new Dictionary<string, string>();
            string path;
            if (WorkContext.Instance.ContextSettings.TryGetValue("TranslateFilePath", out path) && !string.IsNullOrEmpty(path))
            {
                // The path may be written with Windows separators.
                if (!File.Exists(path))
                    path = path.Replace('\\', Path.DirectorySeparatorChar);
                if (File.Exists(path))
                {
                    try
                    {
                        ReadFile(path, texts);
                    }
                    catch (XmlException ex)
                    {
                        UILoger.Log("Translation file unreadable: " + path + ": " + ex.Message, LogLevelEnum.Error);
                    }
                }
            }
            _texts = texts;
        }

        private void ReadFile(string path, Dictionary<string, string> texts)
        {
            XDocument doc = XDocument.Load(path);
            foreach (XElement entry in doc.Root.Elements("Entry"))
            {
                string key = (string)entry.Attribute("key");
                if (string.IsNullOrEmpty(key))
                    continue;
                var byLang = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (XElement text in entry.Elements("Text"))
                    byLang[(string)text.Attribute("lang") ?? string.Empty] = text.Value;
                string value;
                if (byLang.TryGetValue(_culture.Name, out value) || byLang.TryGetValue(BaseLanguage, out value))
                    texts[key] = value;
            }
        }

        public override string getValueByKey(string key)
        {
            string text;
            if (key != null && _texts.TryGetValue(key, out text))
                return text;
            return key;
        }
    }
}
