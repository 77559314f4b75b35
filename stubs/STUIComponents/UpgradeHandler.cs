// Stand-in for the maker's STUIComponents.Upgrade (absent): the edition check; no licence is held, so the product is not upgraded.
namespace STUIComponents.Upgrade
{
    public static class UpgradeHandler
    {
        /// <summary>
        /// Whether the product is a paid (upgraded) edition. The stand-in holds no licence, so it is not.
        /// </summary>
        public static bool IsSystemUpgraded()
        {
            return false;
        }
    }
}
