// Stand-in for the maker's STUICore.MasterDisk (absent): one computer stored on a rescue disk.
namespace STUICore.MasterDisk
{
    public class ComputerInfo
    {
        public int Index { get; set; }

        public long Size { get; set; }

        public string MotherBoard { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public string ServiceTag { get; set; }
    }
}
