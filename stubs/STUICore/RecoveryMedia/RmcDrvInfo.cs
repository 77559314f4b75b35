// Stand-in for the maker's STUICore.RecoveryMedia (absent): a drive that can take recovery media.
using STUICore.Backup.SystemBackup;

namespace STUICore.RecoveryMedia
{
    public enum MediaStatus
    {
        Empty,
        MEDIA_EMPTY = Empty,
        NotEmpty,
        MediaUsed = NotEmpty,
        MEDIA_CDRECORDABLE,
        MediaStatusWritable,
        MediaStatusWriteProtected,
        MediaReadOnly = MediaStatusWriteProtected
    }

    public enum MediaType
    {
        AdrUsb,
        AdrCdDvd,
        MEDIA_TYPE_CD,
        MediaTypeUsb,
        MediaTypeDriveDVD,
        RMC_SPECIFIC
    }

    public class RmcDrvInfo
    {
        public string DriveLetter { get; set; }

        public string DriveName { get; set; }

        public long Capacity { get; set; }

        public MediaStatus MediaStatus { get; set; }

        public int DeviceIndex { get; set; }

        public int Index { get; set; }

        public bool MediaAllowed { get; set; }

        public MediaType MediaType { get; set; }

        public long TotalMedia { get; set; }

        public DriveTypeEnum Type { get; set; }
    }
}
