// Stand-in for the maker's STUICore.Backup.Cdp (absent): the continuous data protection profile (load/save) and exclusions (load), over XML files.
using System.Collections.Generic;
using STUICore.Backup.Common;

namespace STUICore.Backup.Cdp
{
    public class CDPProfileInfo
    {
        public CDPProfileInfo()
        {
            ListFiles = new List<string>();
            ExcludedExtensions = new List<string>();
        }

        public List<string> ListFiles { get; set; }
        public string DestinationFolder { get; set; }

        // Minutes between two versions of a file.
        public int DelayBetweenVersions { get; set; }

        public List<string> ExcludedExtensions { get; set; }
        public bool IsPicture { get; set; }
        public bool IsAudio { get; set; }
        public bool IsVideo { get; set; }
        public bool IsDocument { get; set; }
        public bool IsEmail { get; set; }
        public bool IsFinancial { get; set; }
        public SchedulerInfo SchedulerInfo { get; set; }
    }

    public static class CDPProfileManagement
    {
        // The name CDPContentViewModel hands to the content controls.
        private const string FileName = "CDPProfile.xml";

        public static string GetProfilesFolderPath()
        {
            return ProfileStore.FolderPath;
        }

        // A new empty profile when nothing was saved (CDPContentViewModel does not check for null).
        public static CDPProfileInfo LoadProfileInfo()
        {
            return ProfileStore.Load<CDPProfileInfo>(FileName) ?? new CDPProfileInfo();
        }

        public static bool SaveProfileInfo(CDPProfileInfo profile)
        {
            return ProfileStore.Save(FileName, profile);
        }
    }

    public class CdpExcludeInfo
    {
        private const string FileName = "CDPExclusions.xml";

        public CdpExcludeInfo()
        {
            ListExcludedExtensions = new List<string>();
        }

        public bool ExcludePictures { get; set; }
        public bool ExcludeMusic { get; set; }
        public bool ExcludeMovies { get; set; }
        public bool ExcludeDocuments { get; set; }
        public bool ExcludeEmails { get; set; }
        public bool ExcludeFinancial { get; set; }
        public bool ExcludeByExtension { get; set; }
        public List<string> ListExcludedExtensions { get; set; }

        // The saved CDP exclusions, or none when nothing was saved.
        public static CdpExcludeInfo GetExcludeInfo()
        {
            return ProfileStore.Load<CdpExcludeInfo>(FileName) ?? new CdpExcludeInfo();
        }
    }
}
