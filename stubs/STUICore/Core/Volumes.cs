// Stand-in for the maker's STUICore.Core volume helpers (absent): device-event switch, volume identity, recovery partitions.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace STUICore.Core
{
    /// <summary>
    /// Device arrival/removal notifications can be suspended (e.g. while a folder dialog is open).
    /// The stand-in watches no devices, so there is nothing to suspend or resume.
    /// </summary>
    public sealed class DeviceDetectionHelper
    {
        private static readonly DeviceDetectionHelper _instance = new DeviceDetectionHelper();

        public static DeviceDetectionHelper GetInstance()
        {
            return _instance;
        }

        public void DisableEvent()
        {
        }

        public void EnableEvent()
        {
        }
    }

    /// <summary>
    /// The identity of the volume holding a root path: the volume GUID path on Windows,
    /// the mounted device elsewhere.
    /// </summary>
    public class VolumeDataEx
    {
        public string VolumeID { get; private set; }

        public void Initialize(string rootPath)
        {
            VolumeID = string.Empty;
            if (string.IsNullOrEmpty(rootPath))
                return;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var name = new StringBuilder(64);
                string root = rootPath.EndsWith("\\") ? rootPath : rootPath + "\\";
                if (GetVolumeNameForVolumeMountPoint(root, name, (uint)name.Capacity))
                    VolumeID = name.ToString();
            }
            else if (File.Exists("/proc/self/mounts"))
            {
                // The mount whose mount point is the longest prefix of the path.
                var mount = File.ReadAllLines("/proc/self/mounts")
                    .Select(l => l.Split(' '))
                    .Where(f => f.Length > 1 && rootPath.StartsWith(f[1], StringComparison.Ordinal))
                    .OrderByDescending(f => f[1].Length)
                    .FirstOrDefault();
                if (mount != null)
                    VolumeID = mount[0];
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetVolumeNameForVolumeMountPoint(string mountPoint, StringBuilder volumeName, uint length);
    }

    /// <summary>
    /// A partition found on the machine; an absent one has no letter path.
    /// </summary>
    public class PartitionInfo
    {
        private readonly string _root;

        public PartitionInfo(string root)
        {
            _root = root;
        }

        /// <summary>
        /// The partition's root (e.g. "E:\"), or "" when there is no such partition.
        /// </summary>
        public string GetLetterPath()
        {
            return _root ?? string.Empty;
        }
    }

    /// <summary>
    /// The machine's recovery partitions, found by volume label among the ready drives.
    /// </summary>
    public sealed class SystemEnvironment
    {
        private static SystemEnvironment _instance;

        public PartitionInfo RecoveryPartition { get; private set; }

        public PartitionInfo RecoveryImagePartition { get; private set; }

        public static SystemEnvironment GetInstance()
        {
            if (_instance == null)
            {
                var drives = DriveInfo.GetDrives().Where(d => d.IsReady).ToList();
                _instance = new SystemEnvironment
                {
                    RecoveryImagePartition = new PartitionInfo(drives
                        .Where(d => Label(d).Contains("RECOVERY") && Label(d).Contains("IMAGE"))
                        .Select(d => d.RootDirectory.FullName).FirstOrDefault()),
                    RecoveryPartition = new PartitionInfo(drives
                        .Where(d => Label(d).Contains("RECOVERY") && !Label(d).Contains("IMAGE"))
                        .Select(d => d.RootDirectory.FullName).FirstOrDefault())
                };
            }
            return _instance;
        }

        private static string Label(DriveInfo drive)
        {
            try
            {
                return (drive.VolumeLabel ?? string.Empty).ToUpperInvariant();
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return string.Empty;
            }
        }
    }
}
