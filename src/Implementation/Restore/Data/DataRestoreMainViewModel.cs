/*
 * Offers three ways to start a data restore: from backed-up data, from a repository, or from the
 * index. Each command first replaces the shared RestoreProfile in ApplicationEnvironment with an
 * empty one. It then swaps the main view for the matching content screen, built with a new view
 * model. Every can-execute check returns true, so all three commands stay available.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using TranslateFrmk;
using STUICore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUICore.Backup.DataBackup;
using STUIViews.Restore.DataRestore;
using STUIComponents.SelectiveRecovery;
using BelmeRa.Implementation.Scenarios;
using STUIViews;
using STUIViews.Backup.DataBackup;
using STUIViews.Restore;
using STUIViews.Scenario;
using STDataManagementLogic.ViewModels;
using STCommonData.MVVMPatterns;

namespace BelmeRa.Implementation.Restore.Data
{
    internal class DataRestoreMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the DataRestoreMainViewModel class.
        /// </summary>
        public DataRestoreMainViewModel()
        {
            OpenBackedUpDataContentCommand = new DelegateCommand<object>(OpenBackedUpDataContent, OnCanOpenBackedUpDataContent);
            OpenBackedUpDataFromRepoContentCommand = new DelegateCommand<object>(OpenBackedUpDataFromRepoContent, OnCanOpenBackedUpDataFromRepoContent);
            OpenIndexContentCommand = new DelegateCommand<object>(OpenIndexContent, OnCanOpenIndexContent);
        }

        public ICommand OpenBackedUpDataContentCommand { get; set; }
        public ICommand OpenBackedUpDataFromRepoContentCommand { get; set; }
        public ICommand OpenIndexContentCommand { get; set; }

        private void OpenBackedUpDataContent(object o)
        {
            // The reset has to come before the new ContentViewModel below, because that
            // constructor copies the current profile into ProfileInfo and stores its file path in
            // the work context settings.
            ApplicationEnvironment.GetInstance().RestoreProfile = new STUICore.Restore.Common.RestoreProfile();
            ViewBase.ChangeMainView(new DataRestoreContentView { VM = new ContentViewModel() }, true);
        }

        private void OpenBackedUpDataFromRepoContent(object o)
        {
            ApplicationEnvironment.GetInstance().RestoreProfile = new STUICore.Restore.Common.RestoreProfile();
            // The repository screen switches later screens through ChangeSubView, not through
            // ChangeMainView as used here.
            ViewBase.ChangeMainView(new DataRestoreRepoContentView { VM = new RepoContentViewModel() }, true);
        }

        private void OpenIndexContent(object o)
        {
            ApplicationEnvironment.GetInstance().RestoreProfile = new STUICore.Restore.Common.RestoreProfile();
            // IndexContentViewModel's constructor shows a modal scenario dialog and starts an
            // index search, so both happen here, before the view is shown.
            ViewBase.ChangeMainView(new DataIndexRestoreContentView { VM = new IndexContentViewModel() }, true);
        }

        /// <summary>
        /// Checks if we can open the backed up data content.
        /// </summary>
        /// <param name="o"></param>
        /// <returns>True if opening the content is allowed</returns>
        private static bool OnCanOpenBackedUpDataContent(object o)
        {
            return true;
        }

        private static bool OnCanOpenBackedUpDataFromRepoContent(object o)
        {
            return true;
        }

        private static bool OnCanOpenIndexContent(object o)
        {
            return true;
        }
    }
}
