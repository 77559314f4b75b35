// Stand-in for the maker's STUIViews.RecoveryMedia and STUIViews.Common.Burning views (absent): recovery-media pages that only hold their view model.
using STUIMvvmCommon.View;

namespace STUIViews.Common.Burning
{
    public class DeviceTypeSelectionView : ViewBase
    {
    }

    public class DriveSelectionView : ViewBase
    {
    }

    public class UsbDriveSelectionView : ViewBase
    {
    }

    public class MediaCreationView : ViewBase
    {
    }
}

namespace STUIViews.RecoveryMedia
{
    public class RecoveryMediaMainView : ViewBase
    {
    }
}

namespace STUIViews.RecoveryMedia.Adr
{
    public class DisclaimerView : ViewBase
    {
    }

    public class ExcludedView : ViewBase
    {
    }
}
