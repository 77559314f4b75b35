using STUICore.RecoveryMedia.Adr;
using STUIComponents.AppDrvRestore;

namespace BelmeRa.Implementation.Restore.Adr
{
    /// <summary>
    /// Shared state carried between ADR screens through the application environment: the recovery
    /// type, driver category and item chosen so far.
    /// </summary>
    public class AppDrvRestoreUserSelection
    {
        /// <summary>
        /// The selected recovery type
        /// </summary>
        public RecoveryType RecoveryType { get; set; }

        /// <summary>
        /// The selected driver category
        /// </summary>
        public DriverType DriverType { get; set; }

        /// <summary>
        /// The selected recovery item
        /// </summary>
        public RecoveryItem RestoreItem { get; set; }

        /// <summary>
        /// Initializes all the user selection
        /// </summary>
        public void Initialize()
        {
            // Empty is the value for "nothing chosen yet"; the list title switch leaves Title
            // unset for it.
            RecoveryType = STUIComponents.AppDrvRestore.RecoveryType.Empty;
            DriverType = STUIComponents.AppDrvRestore.DriverType.Empty;
            RestoreItem = null;
        }
    }

}
