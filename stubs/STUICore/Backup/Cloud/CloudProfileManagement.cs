// Stand-in for the maker's STUICore.Backup.Cloud (absent): the cloud backup profile and exclusions over XML files; no account is ever signed in.
using System;
using System.Collections.Generic;
using System.IO;
using STUICore.Backup.Common;

namespace STUICore.Backup.Cloud
{
    public enum CloudBackupCPUAllocation
    {
        VeryLow,
        Low,
        Medium,
        High
    }

    public class CloudProfileInfo
    {
        public CloudProfileInfo()
        {
            SelectionList = new List<string>();
            ListFiles = new List<string>();
            hours = new bool[168];
            SchedulerInfo = new SchedulerInfo();
        }

        // Online CDP: minutes between versions, versions kept, temporary folder ("" = none),
        // blocked-out hours of the week (168 entries) and the selected paths.
        public int VersionDelayOF { get; set; }
        public int VersionCount { get; set; }
        public string TempFolderPath { get; set; }
        public bool[] hours { get; set; }
        public List<string> SelectionList { get; set; }

        // Scheduled backup: schedule, content types and listed files.
        public SchedulerInfo SchedulerInfo { get; set; }
        public bool IsPicture { get; set; }
        public bool IsAudio { get; set; }
        public bool IsVideo { get; set; }
        public bool IsDocument { get; set; }
        public bool IsEmail { get; set; }
        public bool IsFinancial { get; set; }
        public List<string> ListFiles { get; set; }

        // Account settings: "1"/"0", CPU throttle, proxy.
        public string EnableBrowser { get; set; }
        public CloudBackupCPUAllocation CloudCPUAllocation { get; set; }
        public string ProxyHost { get; set; }
        public string ProxyPort { get; set; }
    }

    public static class CloudProfileManagement
    {
        // The name the cloud content screens hand to the content controls.
        private const string FileName = "profile.xml";

        // Sets up the profiles folder. Returns whether a signed-in account is available, which
        // the stand-in never has: its sign-in always refuses.
        public static bool InitContext()
        {
            Directory.CreateDirectory(ProfileStore.FolderPath);
            return false;
        }

        public static string GetProfilesFolderPath()
        {
            return ProfileStore.FolderPath;
        }

        // A new empty profile when nothing was saved (most cloud screens do not check for null).
        public static CloudProfileInfo LoadProfileInfo()
        {
            return ProfileStore.Load<CloudProfileInfo>(FileName) ?? new CloudProfileInfo();
        }

        public static bool SaveProfileInfo(CloudProfileInfo profile)
        {
            return ProfileStore.Save(FileName, profile);
        }

        // The online copies of these files were deleted: mark them (and the files inside the
        // folders) with the archive attribute, so the next backup takes them again.
        public static void LaunchUpdateFileAttribute(List<FileSystemInfo> items)
        {
            foreach (var item in items)
            {
                try
                {
                    var files = item is DirectoryInfo
                        ? ((DirectoryInfo)item).EnumerateFiles("*", SearchOption.AllDirectories)
                        : new[] { (FileInfo)item };
                    foreach (var file in files)
                    {
                        if (file.Exists)
                        {
                            file.Attributes |= FileAttributes.Archive;
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }

    public class CLoudExcludeInfo
    {
        private const string FileName = "CloudExclusions.xml";

        public CLoudExcludeInfo()
        {
            ListExcludedExtensions = new List<string>();
        }

        // Extensions without the dot.
        public List<string> ListExcludedExtensions { get; set; }

        // The saved cloud exclusions, or none when nothing was saved.
        public static CLoudExcludeInfo GetExcludeInfo()
        {
            return ProfileStore.Load<CLoudExcludeInfo>(FileName) ?? new CLoudExcludeInfo();
        }
    }
}
