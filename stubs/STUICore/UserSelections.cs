// Stand-in for the maker's STUICore session selections (absent): the choices a user makes for a rescue disk or system backup run.
using STUICore.Backup.SystemBackup;

namespace STUICore
{
    /// <summary>
    /// What the rescue-disk process is asked to do: the target drive and whether recovery points
    /// are moved to it and/or created on it.
    /// </summary>
    public class RescueDiskUserSelection
    {
        public BkpDrvInfo SelectedDrive { get; set; }

        public bool IsRecoveryPointsMoveRequested { get; set; }

        public bool IsRecoveryPointsCreationRequested { get; set; }
    }

    /// <summary>
    /// The choices of a system backup session (none are read yet).
    /// </summary>
    public class SystemBackupUserSelection
    {
    }
}
