// Stand-in for the maker's STUIViews.Restore views (absent): restore pages that only hold their view model.
using STUIMvvmCommon.View;

namespace STUIViews.Restore
{
    public class RestoreMain : ViewBase
    {
    }
}

namespace STUIViews.Restore.SystemRestore
{
    public class SystemRestoreMain : ViewBase
    {
    }
}

namespace STUIViews.Restore.DataRestore
{
    public class DataRestoreMain : ViewBase
    {
    }

    public class DataRestoreContentView : ViewBase
    {
    }

    public class DataRestoreRepoContentView : ViewBase
    {
    }

    public class DataIndexRestoreContentView : ViewBase
    {
    }

    public class ProcessView : ViewBase
    {
    }
}

namespace STUIViews.Restore.AdrRestore
{
    public class MainView : ViewBase
    {
    }

    public class AdrListView : ViewBase
    {
    }

    public class DriversCategoryView : ViewBase
    {
    }

    public class RestoreProcessView : ViewBase
    {
    }
}

namespace STUIViews.Restore.MyTorritixDownload
{
    public class MainView : ViewBase
    {
    }
}
