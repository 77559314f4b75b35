// Stand-in for the maker's STUICore.Backup.DataBackup (absent): the local data backup profile, load/save over an XML file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using STUICore.Backup.Common;

namespace STUICore.Backup.DataBackup
{
    public class ProfileInfo
    {
        public ProfileInfo()
        {
            ListFiles = new List<FileSystemInfo>();
        }

        public string ArchiveName { get; set; }
        public string ProfileName { get; set; }
        public string DestinationFolder { get; set; }
        public bool IsAudio { get; set; }
        public bool IsDocument { get; set; }
        public bool IsEmail { get; set; }
        public bool IsFinancial { get; set; }
        public bool IsPicture { get; set; }
        public bool IsSpecific { get; set; }
        public bool IsVideo { get; set; }
        public SchedulerInfo SchedulerInfo { get; set; }

        // Where the profile is stored; set by load and save.
        [XmlIgnore]
        public string ProfileFilePath { get; set; }

        [XmlIgnore]
        public List<FileSystemInfo> ListFiles { get; set; }

        // The paths of ListFiles, as the XML file keeps them.
        [XmlArray("ListFiles")]
        [XmlArrayItem("Path")]
        public string[] ListFilePaths
        {
            get { return (ListFiles ?? new List<FileSystemInfo>()).Select(f => f.FullName).ToArray(); }
            set
            {
                ListFiles = (value ?? new string[0])
                    .Select(p => Directory.Exists(p) ? (FileSystemInfo)new DirectoryInfo(p) : new FileInfo(p))
                    .ToList();
            }
        }
    }

    public static class ProfileManagement
    {
        private const string FileName = "DataProfile.xml";

        public static string GetProfilesFolderPath()
        {
            return ProfileStore.FolderPath;
        }

        // Null when nothing was saved; every caller checks for it.
        public static ProfileInfo LoadProfileInfo()
        {
            var profile = ProfileStore.Load<ProfileInfo>(FileName);
            if (profile != null)
            {
                profile.ProfileFilePath = ProfileStore.PathOf(FileName);
            }
            return profile;
        }

        public static void SaveProfileInfo(ProfileInfo profile)
        {
            if (ProfileStore.Save(FileName, profile))
            {
                profile.ProfileFilePath = ProfileStore.PathOf(FileName);
            }
        }
    }

    public static class DataBackupHandler
    {
        // The exclusion list the content selection controls read and write.
        public static string GetExclusionsFilePath()
        {
            return ProfileStore.PathOf("DataExclusions.xml");
        }
    }
}
