// Stand-in for the maker's STUICore.Manage.Quotas (absent): the backup space quota, kept in an XML file under the stand-ins' data root.
using System;
using System.IO;
using System.Xml.Serialization;

namespace STUICore.Manage.Quotas
{
    public class StQuotaInfo
    {
        public int AvailableSize { get; set; }
    }

    public static class StQuotaManagement
    {
        private static string FilePath
        {
            get { return Path.Combine(Stubs.StubSettings.DataRoot, "quotas.xml"); }
        }

        /// <summary>
        /// The saved quota, or null when none was saved.
        /// </summary>
        public static StQuotaInfo LoadStQuotaInfos()
        {
            if (!File.Exists(FilePath))
                return null;
            using (FileStream stream = File.OpenRead(FilePath))
            {
                return (StQuotaInfo)new XmlSerializer(typeof(StQuotaInfo)).Deserialize(stream);
            }
        }

        public static void SaveStQuotaInfos(StQuotaInfo info)
        {
            using (FileStream stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(StQuotaInfo)).Serialize(stream, info);
            }
        }
    }
}
