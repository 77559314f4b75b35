// Stand-in for the maker's STUICore.Restore.Common (absent): the user's restore choices shared between screens.
namespace STUICore.Restore.Common
{
    public class RestoreProfile
    {
        public RestoreProfile()
        {
            ProfileFilePath = string.Empty;
        }

        /// <summary>
        /// The backup profile file the restore reads from ("" until one is chosen).
        /// </summary>
        public string ProfileFilePath { get; private set; }
    }
}
