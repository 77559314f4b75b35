// Stand-in for the maker's STUICore.Backup.SystemBackup (absent): one full system backup as shown in the restore list.
using System;

namespace STUICore.Backup.SystemBackup
{
    public class Description
    {
        public int Id { get; set; }
        public DateTime CreationDate { get; set; }
        public DriveTypeEnum Location { get; set; }
        public int NbFiles { get; set; }
        public long Size { get; set; }
        public string Value { get; set; }
    }
}
