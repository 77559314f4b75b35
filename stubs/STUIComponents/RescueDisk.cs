// Stand-in for the maker's STUIComponents.RescueDisk (absent): lists the machine's drives as master (rescue) disk candidates.
using System;
using System.Collections.ObjectModel;
using System.IO;
using STUICore.Backup.SystemBackup;

namespace STUIComponents.RescueDisk
{
    public class StMasterDiskHelper
    {
        /// <summary>
        /// Called with the drive list when GetMasterDiskDrivesList ends, on the thread that called it.
        /// </summary>
        public Action<ObservableCollection<BkpDrvInfo>> GetAvailableDrivesListDone { get; set; }

        /// <summary>
        /// Lists the machine's ready fixed and removable drives and reports them through
        /// GetAvailableDrivesListDone.
        /// </summary>
        public void GetMasterDiskDrivesList()
        {
            var drives = new ObservableCollection<BkpDrvInfo>();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if ((drive.DriveType != DriveType.Fixed && drive.DriveType != DriveType.Removable) || !drive.IsReady)
                {
                    continue;
                }
                try
                {
                    drives.Add(new BkpDrvInfo
                    {
                        DriveLetter = drive.Name.TrimEnd('\\'),
                        DriveName = drive.VolumeLabel,
                        FreeSpace = drive.AvailableFreeSpace,
                        TotalSpace = drive.TotalSize,
                        Type = drive.DriveType == DriveType.Fixed ? DriveTypeEnum.Fixed : DriveTypeEnum.Usb
                    });
                }
                catch (IOException)
                {
                    // The drive went away or cannot be read: it is not offered.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }

            var done = GetAvailableDrivesListDone;
            if (done != null)
            {
                done(drives);
            }
        }
    }
}
