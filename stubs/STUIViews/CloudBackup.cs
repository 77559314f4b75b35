// Stand-in for the maker's STUIViews.Backup.CloudBackup views (absent): pages that only hold their view model, and the account form kinds.
using STUIMvvmCommon.View;

namespace STUIViews.Backup.CloudBackup
{
    /// <summary>
    /// Which form the cloud account page shows.
    /// </summary>
    public enum AccountContextEnum
    {
        LoginForm,
        CreateForm,
        EditAccountForm,
        NewAccountForm
    }

    public class CloudBackupMainView : ViewBase
    {
    }

    public class CloudBackupProcessView : ViewBase
    {
    }
}

namespace STUIViews.Backup.CloudBackup.CDP
{
    public class CloudBackupCDPContentView : ViewBase
    {
    }

    public class CloudBackupCDPSettingsView : ViewBase
    {
    }
}

namespace STUIViews.Backup.CloudBackup.Schedule
{
    public class CloudBackupScheduleMainView : ViewBase
    {
    }

    public class CloudBackupScheduleContentView : ViewBase
    {
    }
}

namespace STUIViews.Backup.CloudBackup.UserAccount
{
    public class CloudBackupUserAccountView : ViewBase
    {
    }

    public class CloudBackupUserAccountSettingsView : ViewBase
    {
    }
}
