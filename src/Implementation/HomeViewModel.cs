/*
 * Backs the home screen: each page command replaces the main view with a newly built page view and
 * attaches a new view model, so no page state carries over between visits. The layout direction
 * comes from the current UI culture when the model is created. Status values are fixed: protection
 * index 5, upgrade visible, all recovery media done, cloud account active and activity log
 * enabled. Every can-execute delegate returns true, and the notification command has none.
 */
#region
using System.Threading;
using System.Windows;
using STUICore;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.ActivityLog;
using STUIViews.Backup;
using STUIViews.DiskMaster;
using STUIViews.Manage;
using STUIViews.ProtectionIndex;
using STUIViews.Restore;
using STUIViews.Update;
using STUIViews.Upgrade;
using STUIViewModels.Implementation.ActivityLog;
using BelmeRa.Implementation.Backup;
using BelmeRa.Implementation.DiskMaster;
using BelmeRa.Implementation.Manage;
using BelmeRa.Implementation.ProtectionIndex;
using BelmeRa.Implementation.Restore;
using BelmeRa.Implementation.Update;
using BelmeRa.Implementation.Upgrade;
using TranslateFrmk;

#endregion

namespace BelmeRa.Implementation
{
    public class HomeViewModel : ViewModelBase
    {
        #region Properties

        private bool _upgradeVisible;
        private bool _allRecoveryMediaDone;
        private bool isActivityLogEnable;
        private FlowDirection flowDirection;
        private bool isCloudAccountActive;

        public System.Windows.Input.ICommand OpenBackupPageCommand { get; set; }
        public System.Windows.Input.ICommand OpenRescueDiskPageCommand { get; set; }
        public System.Windows.Input.ICommand OpenRecoveryMediaPageCommand { get; set; }
        public System.Windows.Input.ICommand OpenRestorePageCommand { get; set; }
        public System.Windows.Input.ICommand OpenProtectionIndexPageCommand { get; set; }
        public System.Windows.Input.ICommand OpenManagePageCommand { get; set; }
        public System.Windows.Input.ICommand OpenUpgradePageCommand { get; set; }
        public System.Windows.Input.ICommand OpenUpdatePageCommand { get; set; }
        public System.Windows.Input.ICommand OpenActivityLogPageCommand { get; set; }
        public System.Windows.Input.ICommand OpenNotificationCommand { get; set; }
        /// <summary>
        /// Plain auto-property set to 5 in the constructor; changing it later raises no
        /// PropertyChanged.
        /// </summary>
        public int ProtectionIndex { get; set; }

        public bool UpgradeVisible
        {
            get { return _upgradeVisible; }
            set
            {
                _upgradeVisible = value;
                OnPropertyChanged("UpgradeVisible");
            }
        }

        /// <summary>
        /// Always false, independent of UpgradeVisible, which the constructor sets to true.
        /// </summary>
        public bool ShowUpgrade
        {
            get { return false; }
        }

        public bool AllRecoveryMediaDone
        {
            get { return _allRecoveryMediaDone; }
            set
            {
                _allRecoveryMediaDone = value;
                OnPropertyChanged("AllRecoveryMediaDone");
            }
        }

        public bool IsActivityLogEnable
        {
            get { return isActivityLogEnable; }
            set
            {
                isActivityLogEnable = value;
                OnPropertyChanged("IsActivityLogEnable");
            }
        }

        public FlowDirection FlowUIDirection
        {
            get { return flowDirection; }
            set
            {
                flowDirection = value;
                OnPropertyChanged("FlowUIDirection");
            }
        }

        /// <summary>
        /// Constant true; no state affects it.
        /// </summary>
        public bool CanUpgradeOnline { get { return true; } }

        public bool IsCloudAccountActive
        {
            get { return isCloudAccountActive; }
            set
            {
                isCloudAccountActive = value;
                OnPropertyChanged("IsCloudAccountActive");
            }
        }

        /// <summary>
        /// Constant true; unlike the flags above it never raises PropertyChanged.
        /// </summary>
        public bool IsNotificationsAvailable { get { return true; } }
        #endregion

        /// <summary>
        /// Reads the culture of the thread running the constructor. A right-to-left culture such as
        /// ar-SA gives RightToLeft, and en-US gives LeftToRight.
        /// </summary>
        public HomeViewModel()
        {
            FlowUIDirection = Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft
                             ? FlowDirection.RightToLeft
                             : FlowDirection.LeftToRight;

            ProtectionIndex = 5;
            UpgradeVisible = true;
            AllRecoveryMediaDone = true;
            IsCloudAccountActive = true;

            // Built without a can-execute delegate, unlike the other page commands.
            OpenNotificationCommand = new DelegateCommand<object>((OpenNotification));
            OpenBackupPageCommand = new DelegateCommand<object>(OpenBackupPage, OnCanOpenBackupPage);
            OpenRescueDiskPageCommand = new DelegateCommand<object>(OpenRescueDiskPage, OnCanOpenRescueDiskPage);
            OpenRecoveryMediaPageCommand = new DelegateCommand<object>(OpenRecoveryMediaPage, OnCanOpenRecoveryMediaPage);
            OpenRestorePageCommand = new DelegateCommand<object>(OpenRestorePage, OnCanOpenRestorePage);
            OpenProtectionIndexPageCommand = new DelegateCommand<object>(OpenProtectionIndexPage,
                                                                         OnCanOpenProtectionIndexPage);
            OpenManagePageCommand = new DelegateCommand<object>(OpenManagePage, OnCanOpenManagePage);
            OpenUpdatePageCommand = new DelegateCommand<object>(OpenUpdatePage, OnCanOpenUpdatePage);
            OpenUpgradePageCommand = new DelegateCommand<object>(OpenUpgradePage, OnCanOpenUpgradePage);
            OpenActivityLogPageCommand = new DelegateCommand<object>(OpenActivityLogPage, OnCanOpenActivityLogPage);
            IsActivityLogEnable = true;
            // Assigns the value already set above, so it stays true and raises PropertyChanged a
            // second time.
            AllRecoveryMediaDone = true;
        }

        /// <summary>
        /// The view model is attached before ChangeMainView, the reverse of the order used by the
        /// other page handlers.
        /// </summary>
        private void OpenNotification(object obj)
        {
            var view = new STUIViews.Notification.NotificationMainView();
            view.VM = new BelmeRa.Implementation.Notification.NotificationMainViewModel();
            ViewBase.ChangeMainView(view, false);
        }

        /// <summary>
        /// Here the view goes to ChangeMainView first and gets its VM afterwards; the other page
        /// handlers below follow the same order.
        /// </summary>
        private void OpenBackupPage(object o)
        {
            var view = new BackupMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new BackupMainViewModel();
        }

        static bool OnCanOpenBackupPage(object o)
        {
            return true;
        }

        /// <summary>
        /// The rescue-disk page is a RescueMediaMain view backed by a DiskMasterMainViewModel.
        /// </summary>
        private void OpenRescueDiskPage(object o)
        {
            var view = new RescueMediaMain();
            ViewBase.ChangeMainView(view, false);
            view.VM = new DiskMasterMainViewModel();
        }

        static bool OnCanOpenRescueDiskPage(object o)
        {
            return true;
        }

        /// <summary>
        /// Uses the RecoveryMedia namespaces by partial qualification instead of using directives.
        /// </summary>
        private void OpenRecoveryMediaPage(object o)
        {
            var view = new STUIViews.RecoveryMedia.RecoveryMediaMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new RecoveryMedia.RecoveryMediaMainViewModel();
        }

        static bool OnCanOpenRecoveryMediaPage(object o)
        {
            return true;
        }

        private void OpenRestorePage(object o)
        {
            var view = new RestoreMain();
            ViewBase.ChangeMainView(view, false);
            view.VM = new RestoreMainViewModel();
        }

        static bool OnCanOpenRestorePage(object o)
        {
            return true;
        }

        private void OpenManagePage(object o)
        {
            var view = new ManageMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new ManageMainViewModel();
        }

        static bool OnCanOpenManagePage(object o)
        {
            return true;
        }

        private void OpenProtectionIndexPage(object o)
        {
            var view = new ProtectionIndexMain();
            ViewBase.ChangeMainView(view, false);
            view.VM = new ProtectionIndexMainViewModel();
        }

        static bool OnCanOpenProtectionIndexPage(object o)
        {
            return true;
        }

        private void OpenUpgradePage(object o)
        {
            var view = new UpgradeMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new UpgradeMainViewModel();
        }

        static bool OnCanOpenUpgradePage(object o)
        {
            return true;
        }

        private void OpenUpdatePage(object o)
        {
            var view = new UpdateMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new UpdateMainViewModel();
        }

        static bool OnCanOpenUpdatePage(object o)
        {
            return true;
        }

        /// <summary>
        /// ActivityLogViewModel comes from the STUIViewModels namespace, not from
        /// BelmeRa.Implementation like the other page models.
        /// </summary>
        private void OpenActivityLogPage(object o)
        {
            var view = new ActivityLogMainView();
            ViewBase.ChangeMainView(view, false);
            view.VM = new ActivityLogViewModel();
        }

        static bool OnCanOpenActivityLogPage(object o)
        {
            return true;
        }
    }
}
