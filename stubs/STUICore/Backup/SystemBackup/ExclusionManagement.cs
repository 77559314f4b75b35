// Stand-in for the maker's STUICore.Backup.SystemBackup (absent): system backup exclusions load/save over an XML file.
using STUICore.Backup.Common;

namespace STUICore.Backup.SystemBackup
{
    public class ExclusionInfo
    {
        public bool IsAudios { get; set; }
        public bool IsPictures { get; set; }
        public bool IsVideos { get; set; }

        // Files above this size (MB) are excluded; 0 means no size rule.
        public long Size { get; set; }

        public bool IsSize
        {
            get { return Size > 0; }
        }

        public void SetNoSize()
        {
            Size = 0;
        }
    }

    public static class ExclusionManagement
    {
        private const string FileName = "SystemExclusions.xml";

        // A new empty record when nothing was saved (ExclusionsViewModel saves it without a null check).
        public static ExclusionInfo LoadExclusionInfo()
        {
            return ProfileStore.Load<ExclusionInfo>(FileName) ?? new ExclusionInfo();
        }

        public static void SaveExclusionInfo(ExclusionInfo info)
        {
            ProfileStore.Save(FileName, info);
        }
    }
}
