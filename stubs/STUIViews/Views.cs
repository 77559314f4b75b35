// Stand-in for the maker's STUIViews pages and windows outside Backup, Restore, Manage, DiskMaster and RecoveryMedia (absent): views that only hold their view model.
using STUIMvvmCommon.View;
using Stubs;

namespace STUIViews
{
    public class Home : ViewBase
    {
    }

    public class DataRestoreSettings : ViewBase
    {
    }
}

namespace STUIViews.About
{
    /// <summary>
    /// The modal About box.
    /// </summary>
    public class About : DialogWindow
    {
    }
}

namespace STUIViews.ActivityLog
{
    public class ActivityLogMainView : ViewBase
    {
    }
}

namespace STUIViews.Notification
{
    public class NotificationMainView : ViewBase
    {
    }
}

namespace STUIViews.ProtectionIndex
{
    public class ProtectionIndexMain : ViewBase
    {
    }
}

namespace STUIViews.Update
{
    public class UpdateMainView : ViewBase
    {
    }
}

namespace STUIViews.Upgrade
{
    public class UpgradeMainView : ViewBase
    {
    }
}

namespace STUIViews.Scenario
{
    /// <summary>
    /// The modal test-scenario picker; its view model is a ScenarioViewModel.
    /// </summary>
    public class ScenariosMainView : DialogWindow
    {
    }
}
