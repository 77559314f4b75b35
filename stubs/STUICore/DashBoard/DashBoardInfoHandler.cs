// Stand-in for the maker's STUICore.DashBoard (absent): the dashboard summary, read from an XML file under the stand-ins' data root.
using System;
using System.IO;
using System.Xml.Serialization;

namespace STUICore.DashBoard
{
    public class DashBoardInfo
    {
        /// <summary>
        /// When the last data backup ran; null when none ran.
        /// </summary>
        public DateTime? DataBackup { get; set; }
    }

    public static class DashBoardInfoHandler
    {
        /// <summary>
        /// The saved summary (dashboard.xml), or an empty one when nothing was saved.
        /// </summary>
        public static DashBoardInfo GetDashBoardInfo()
        {
            string path = Path.Combine(Stubs.StubSettings.DataRoot, "dashboard.xml");
            if (!File.Exists(path))
                return new DashBoardInfo();
            using (FileStream stream = File.OpenRead(path))
            {
                return (DashBoardInfo)new XmlSerializer(typeof(DashBoardInfo)).Deserialize(stream);
            }
        }
    }
}
