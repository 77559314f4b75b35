using System.IO;
using System.IO.Compression;
using STUICore.Core;
using STUICore.Backup.Cdp;
using STCommonData.Context;
using STUIViews.Backup.LocalDataBackup;
using STUICore;
using STUICore.ActivityLog;
using STUIViews.Backup.SystemBackup;
using STUIViews.Backup.CDP;
using STUIViews.Restore.SystemRestore;
using STUIViews.Backup.CloudBackup;
using STUICore.Backup.SystemBackup;
using STUICore.RecoveryMedia;
using STUIMvvmCommon;

namespace BelmeRa.Implementation
{
    /// <summary>
    /// Process-wide singleton that holds the user selections of each backup and restore workflow
    /// and sets up translation on first use.
    /// </summary>
    public sealed class ApplicationEnvironment
    {

        #region Params

        /// <summary>
        /// Both paths are computed once in the static initializer from the InstallPath registry
        /// value, so a change of that value during the run is not seen.
        /// </summary>
        private static string FILE_PATH_TRANS = Path.Combine(RegistryHelper.ReadInRegistryDataSafe("InstallPath"), @"Locale\dbr.xml");
        private static string FILE_PATH_TAG = Path.Combine(RegistryHelper.ReadInRegistryDataSafe("InstallPath"), @"Locale\LGG_tags.xml");
        #endregion

        #region Properties

        /// <summary>
        /// the instance of Application environment
        /// </summary>
        private static ApplicationEnvironment _applicationEnvironment;

        /// <summary>
        /// Gets / sets the Rescue disk session parameters
        /// </summary>
        public RescueDiskUserSelection RescueDiskUserSelection { get; private set; }

        /// <summary>
        /// Gets / sets the System Backup user selection
        /// </summary>
        public SystemBackupUserSelection SystemBackupUserSelection { get; private set; }

        /// <summary>
        /// Gets / sets the recovery media user selection
        /// </summary>
        public RecoveryMediaUserSelection RecoveryMediaUserSelection { get; private set; }

        /// <summary>
        /// Gets / sets applications drivers restore session parameters
        /// </summary>
        public BelmeRa.Implementation.Restore.Adr.AppDrvRestoreUserSelection AppDrvRestoreUserSelection { get; private set; }

        /// <summary>
        /// Drive where to store the FSB
        /// </summary>
        public BkpDrvInfo FsbLocation { get; set; }
        
        /// <summary>
        /// Flag to check if some process is running on the environment
        /// </summary>
        public bool IsSomeProcessRunning { get; set; }
        #endregion

        #region CTor

        /// <summary>
        /// Point of Access for this instance
        /// </summary>
        /// <returns></returns>
        public static ApplicationEnvironment GetInstance()
        {
            // Lazy creation without locking; it assumes every call comes from the UI thread, since
            // two threads could otherwise each build an instance.
            if (_applicationEnvironment == null)
            {
                _applicationEnvironment = new ApplicationEnvironment();
                // Initialize runs right after construction so the selections exist and the
                // translation file paths are in the work context before the language refresh.
                _applicationEnvironment.Initialize(); 
            }
            return _applicationEnvironment;
        }

        /// <summary>
        /// Gets or sets the restore profile for edrive
        /// </summary>
        public STUICore.Restore.Common.RestoreProfile RestoreProfile { get; set; }

        private ApplicationEnvironment()
        {
            
        }

        /// <summary>
        /// Initialize all Properties of the current environment
        /// </summary>
        private void Initialize()
        {
            RescueDiskUserSelection = new RescueDiskUserSelection();
            SystemBackupUserSelection = new SystemBackupUserSelection();
            RecoveryMediaUserSelection = new RecoveryMediaUserSelection();
            AppDrvRestoreUserSelection = new BelmeRa.Implementation.Restore.Adr.AppDrvRestoreUserSelection();

            // These context entries must be set before the translation manager refreshes, as it
            // reads its file paths from them.
            WorkContext.Instance.ContextSettings["TranslateFilePath"] = FILE_PATH_TRANS;
            WorkContext.Instance.ContextSettings["TagsFilePath"] = FILE_PATH_TAG;

            var translateManager = (TranslateFrmk.TranslateManager)TranslateFrmk.GenericTranslateManager.Instance;
            // The language follows the current UI culture, e.g. "fr-FR", at the moment the
            // singleton is first created.
            translateManager.SetCurrentCulture(System.Globalization.CultureInfo.CurrentUICulture.ToString());
            //Refreshing Language
            translateManager.Refresh();
        }

        #endregion

    }
}
