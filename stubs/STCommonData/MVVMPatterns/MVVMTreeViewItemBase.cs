// Stand-in for the maker's STCommonData.MVVMPatterns (absent): the base of the file-selection tree nodes.
namespace STCommonData.MVVMPatterns
{
    public class MVVMTreeViewItemBase
    {
    }
}
