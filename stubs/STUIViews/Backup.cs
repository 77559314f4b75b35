// Stand-in for the maker's STUIViews.Backup views (absent, cloud backup apart): pages that only hold their view model.
using STUIMvvmCommon.View;

namespace STUIViews.Backup
{
    public class BackupMainView : ViewBase
    {
    }
}

namespace STUIViews.Backup.SystemBackup
{
    public class SystemBackupMainView : ViewBase
    {
    }

    public class ExclusionsView : ViewBase
    {
    }

    public class LocationView : ViewBase
    {
    }

    public class MoveProcessView : ViewBase
    {
    }

    public class BackupProcessView : ViewBase
    {
    }
}

namespace STUIViews.Backup.DataBackup
{
    public class DataBackupMainView : ViewBase
    {
    }

    public class DataBackupContentView : ViewBase
    {
    }

    public class BackupProcessView : ViewBase
    {
    }
}

namespace STUIViews.Backup.LocalDataBackup
{
    public class LocalDataBackupMainView : ViewBase
    {
    }
}

namespace STUIViews.Backup.CDP
{
    public class CDPMainView : ViewBase
    {
    }

    public class CDPContentView : ViewBase
    {
    }

    public class CDPExcludeView : ViewBase
    {
    }
}

namespace STUIViews.Common.Backup
{
    public class FrequencyView : ViewBase
    {
    }
}
