// Stand-in for the maker's STUIViews.Manage views (absent): backup-management pages that only hold their view model.
using STUIMvvmCommon.View;

namespace STUIViews.Manage
{
    public class ManageMainView : ViewBase
    {
    }
}

namespace STUIViews.Manage.Quotas
{
    public class QuotasMainView : ViewBase
    {
    }
}

namespace STUIViews.Manage.Delete
{
    public class DeleteMainView : ViewBase
    {
    }
}

namespace STUIViews.Manage.Merge
{
    public class MergeMainView : ViewBase
    {
    }

    public class MergeProcessView : ViewBase
    {
    }
}

namespace STUIViews.Manage.Archive
{
    public class ArchiveMainView : ViewBase
    {
    }
}

namespace STUIViews.Manage.Cloud
{
    public class CloudMainView : ViewBase
    {
    }

    public class CloudDataManageContentView : ViewBase
    {
    }

    public class CloudDeleteFileProcessView : ViewBase
    {
    }
}
