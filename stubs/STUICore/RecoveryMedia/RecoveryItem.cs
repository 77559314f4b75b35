// Stand-in for the maker's STUICore.RecoveryMedia.Adr (absent): an application or driver on the recovery media.
namespace STUICore.RecoveryMedia.Adr
{
    public class DescItem
    {
        public string Version { get; set; }

        public int ArchiveCount { get; set; }
    }

    public class RecoveryItem
    {
        public int Index { get; set; }

        public DescItem DescItem { get; set; }

        public string Description { get; set; }
    }
}
