/*
 * Backs the upgrade page, whose only action returns to the home page. NextView names which feature
 * needs the upgrade: FSB, Manage or LocalCDP.
 */
using STUIMvvmCommon.ViewModel;
using STUIMvvmCommon.View;
using STUIViews.Restore.SystemRestore;
using STUIViews.Restore.DataRestore;
using STUIViews.Restore.AdrRestore;
using STUIViews.Restore.MyTorritixDownload;

namespace BelmeRa.Implementation.Upgrade
{
    class UpgradeMainViewModel : ViewModelBase
    {
        /// <summary>
        /// Nothing here sets it, so it stays at FSB, the first enum value, until a caller assigns
        /// it.
        /// </summary>
        public UpgradeMainViewModel.ViewNeedUpgrade NextView { get; set; }

        public System.Windows.Input.ICommand OpenBackCommand { get; set; }

        public UpgradeMainViewModel()
        {
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
        }

        private void OpenBack(object o)
        {
            STUIViews.Home view = new STUIViews.Home();
            view.VM = new HomeViewModel();
            ViewBase.ChangeMainView(view);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        public enum ViewNeedUpgrade { FSB, Manage, LocalCDP  };
}
    }
