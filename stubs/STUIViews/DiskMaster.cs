// Stand-in for the maker's STUIViews.DiskMaster views (absent): rescue-disk pages that only hold their view model.
using STUIMvvmCommon.View;

namespace STUIViews.DiskMaster
{
    public class RescueMediaMain : ViewBase
    {
    }
}

namespace STUIViews.DiskMaster.Create
{
    public class MainView : ViewBase
    {
    }

    public class DriveSelectionView : ViewBase
    {
    }

    public class ProcessView : ViewBase
    {
    }
}

namespace STUIViews.DiskMaster.Manage
{
    public class ManageView : ViewBase
    {
    }
}

namespace STUIViews.DiskMaster.Repair
{
    public class RepairMainView : ViewBase
    {
    }
}

namespace STUIViews.DiskMaster.Relink
{
    public class RelinkMainView : ViewBase
    {
    }
}
