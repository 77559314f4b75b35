// Stand-in for the maker's STUICore.Backup.SystemBackup (absent): a backup drive and its kinds.
namespace STUICore.Backup.SystemBackup
{
    // The files spell one kind several ways; each spelling is an alias of one value. No name has
    // the value 0, which default(DriveTypeEnum) gives for an unknown kind.
    public enum DriveTypeEnum
    {
        Fixed = 1,
        Internal_Fixed_Drive = Fixed,
        Hdd = Fixed,
        Sata = Fixed,
        Usb = 2,
        External_Removable_USB_Drive = Usb,
        DriveRemovable = Usb,
        DRVT_REMOVABLE_DISK = Usb,
        Cdrom = 3,
        DriveCdRom = Cdrom,
        Esata = 4
    }

    public class BkpDrvInfo
    {
        public string DriveLetter { get; set; }
        public string DriveName { get; set; }
        public long FreeSpace { get; set; }
        public long TotalSpace { get; set; }
        public bool IsMasterDisk { get; set; }
        public DriveTypeEnum Type { get; set; }
    }
}
