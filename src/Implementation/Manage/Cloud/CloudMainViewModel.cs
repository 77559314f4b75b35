/*
 * A view model for the cloud account management page, driven by simulated scenarios instead of
 * live account state. The constructor shows a modal picker with four network and account states.
 * The choice sets which of the cancel and reinstate actions is enabled and whether online settings
 * can change. It then queues two pool work items: one fills the dashboard with fixed sample data,
 * the other loads the current account and its renewal window. Each subscription command shows a
 * two-option outcome dialog, sets the action flags from it and posts a translated message box,
 * whose close handler may swap the main view.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using STUIViews;
using STUIViews.Manage;
using STUIViews.Manage.Cloud;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.CloudBackup.UserAccount;
using STOLIndexManagement;
using TranslateFrmk;
using STUIViews.Scenario;
using BelmeRa.Implementation.Scenarios;
using STUIViewModels.Implementation.Manage.Cloud;
using STUICore.Core;
using STUICore.Logging;
using STUICore.Backup.Cloud;
using STOLIndexManagement.API.Model;


namespace BelmeRa.Implementation.Manage.Cloud
{
    public class CloudMainViewModel : ViewModelBase
    {

        /// <summary>
        /// Backing dependency property for CanModifyOnlineSettings. Its value lives in the
        /// dependency-property system rather than in a field, and with no metadata given it starts
        /// as false.
        /// </summary>
        private static readonly DependencyProperty CanModifyOnlineSettingsProperty =
            DependencyProperty.Register("CanModifyOnlineSettings", typeof(bool), typeof(CloudMainViewModel));
        /// <summary>
        /// Read from the OnlineBackupPortal app setting in the constructor. A missing key leaves it
        /// null, which OnCanOpenPortal treats the same as empty.
        /// </summary>
        private readonly string portal = string.Empty;
        /// <summary>
        /// Checked by OpenUpgrade together with key1 and refId.
        /// </summary>
        private readonly string serviceTag = string.Empty;
        private readonly string offlinePaymentFlag = string.Empty;

        /// <summary>
        /// CloseEvent stops this timer when it is running.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
        private bool isOfflinePaymentSelected;
        private string key1;
        /// <summary>
        /// Purchase id of the current account, written on the UI thread by GetCloudInfo and
        /// required by OpenUpgrade.
        /// </summary>
        private string refId;
        private bool isCancel;
        private CleverbridgePopup popup;

        public CloudMainViewModel()
        {
            // Everything from the scenario dialog through the config read is inside this try. A
            // failure is logged and construction still goes on to create the commands.
            try
            {
                CloudManageIsNotWorking = true;
                ReinstateVisibleProgress = false;
                // Each of the three process lists starts with exactly one Idle entry, and the
                // matching progress flag starts hidden.
                ReinstateProcessInfos = new List<ProcessInfo>
                {
                    new ProcessInfo
                    {
                        State = ProcessControlState.Idle
                    }
                };
                RenewVisibleProgress = false;
                RenewalProcessInfos = new List<ProcessInfo>
                {
                    new ProcessInfo
                    {
                        State = ProcessControlState.Idle
                    }
                };
                CancelVisibleProgress = false;
                CancelProcessInfos = new List<ProcessInfo>
                {
                    new ProcessInfo
                    {
                        State = ProcessControlState.Idle
                    }
                };
                // ShowDialog blocks until RequestClose closes the view, so vm.Scenario holds the
                // user's pick afterwards.
                var vm = new ScenarioViewModel();
                var view = new ScenariosMainView();
                vm.RequestClose += (e, o) => view.Close();
                vm.Scenarios = ConstructScenarios();
                view.VM = vm;
                view.ShowDialog();
                // A null Scenario here would throw on the next line and be swallowed by the catch.
                scenar = vm.Scenario;

                IsRenewalEnabled = true;
                // Actions 1 and 3 are the cancelled-account scenarios, so reinstate is offered and
                // cancel is not. Actions 2 and 4 get the opposite.
                if (scenar.Action == 1 || scenar.Action == 3)
                {
                    // Writes the backing field directly, so no PropertyChanged is raised for it,
                    // unlike the IsCancelAccountEnabled setter on the next line.
                    isReinstateAccountEnabled = true;
                    IsCancelAccountEnabled = false;
                }
                else
                {
                    isReinstateAccountEnabled = false;
                    IsCancelAccountEnabled = true;
                }

                // Only the two network-ok scenarios (3 and 4) allow online settings to be changed.
                // In the others the property keeps its default of false.
                if (scenar.Action == 3 || scenar.Action == 4)
                {
                    this.CanModifyOnlineSettings = true;
                }

                // The two work items run concurrently on pool threads, with no order guaranteed
                // between them.
                ThreadPool.QueueUserWorkItem(BgWorkerDoWork);

                ThreadPool.QueueUserWorkItem(GetCloudInfo);

                // Read after the work items are queued. OpenPortal and OnCanOpenPortal read it
                // later, when a command runs.
                portal = ConfigurationManager.AppSettings["OnlineBackupPortal"];
                WebPortalVisibily = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                UILoger.Log(ex.Message + "\r\n" + ex.StackTrace, LogLevelEnum.Error);
            }

            // Update AccountInfo at view startup
            CloudProfileManagement.InitContext();

            // Created outside the try, so the commands exist even when the scenario step threw.
            OpenPortalCommand = new DelegateCommand<object>(OpenPortal, OnCanOpenPortal);
            OpenManageFileCommand = new DelegateCommand<object>(OpenManageFile);
            CancelSubscriptionCommand = new DelegateCommand<object>(CancelSubscription, OnCanCancelSubscription);
            ReinstateSubscriptionCommand = new DelegateCommand<object>(ReinstateSubscription, OnCanReinstateSubscription);
            RenewCommand = new DelegateCommand<object>(RenewSubscription, OnCanRenewSubscription);
            // No can-execute predicate is given, so the upgrade command is never disabled by the
            // command itself.
            UpgradeStorageCommand = new DelegateCommand<object>(OpenUpgrade);
        }

        #region Properties



        public ICommand OpenPortalCommand { get; private set; }
        public ICommand OpenManageFileCommand { get; private set; }
        public ICommand CancelSubscriptionCommand { get; private set; }
        public ICommand RenewCommand { get; set; }
        public ICommand ReinstateSubscriptionCommand { get; private set; }
        public ICommand UpgradeStorageCommand { get; private set; }


        /// <summary>
        /// Assigned on a pool thread by UpdateInfoDashboard. Notification for it is raised later
        /// from a dispatcher callback.
        /// </summary>
        public OnlineDataStorageInfo PrsterDataInfo { get; private set; }
        public CollectionOnlineBackupHistory PrsterBackupHistory { get; private set; }

        private bool isRenewVisible;
        /// <summary>
        /// Unlike the other flags, this setter raises PropertyChanged on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public bool IsRenewVisible
        {
            get
            {
                return isRenewVisible;
            }
            set
            {
                isRenewVisible = value;
                OnPropertyChanged("IsRenewVisible");
            }
        }

        private bool isReinstateAccountEnabled;
        public bool IsReinstateAccountEnabled
        {
            get
            {
                return isReinstateAccountEnabled;
            }
            set
            {
                if (isReinstateAccountEnabled != value)
                {
                    isReinstateAccountEnabled = value;
                    OnPropertyChanged("IsReinstateAccountEnabled");
                }
            }
        }

        private bool isCancelAccountEnabled;
        public bool IsCancelAccountEnabled
        {
            get
            {
                return isCancelAccountEnabled;
            }
            set
            {
                if (isCancelAccountEnabled != value)
                {
                    isCancelAccountEnabled = value;
                    OnPropertyChanged("IsCancelAccountEnabled");
                }
            }
        }

        private bool isRenewalEnabled;
        public bool IsRenewalEnabled
        {
            get
            {
                return isRenewalEnabled;
            }
            set
            {
                if (isRenewalEnabled != value)
                {
                    isRenewalEnabled = value;
                    OnPropertyChanged("IsRenewalEnabled");
                }
            }
        }

        /// <summary>
        /// The private setter raises no notification. It is set to Collapsed in the constructor and
        /// announced from UpdateInfoDashboard's dispatcher callback.
        /// </summary>
        public Visibility WebPortalVisibily { get; private set; }
        public List<ProcessInfo> ReinstateProcessInfos { get; private set; }
        public List<ProcessInfo> RenewalProcessInfos { get; private set; }
        public List<ProcessInfo> CancelProcessInfos { get; private set; }

        /// <summary>
        /// flag for main busy eg initialize dashboard
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    OnPropertyChanged("IsBusy");
                }
            }
        }

        /// <summary>
        /// Written only in the constructor, on the thread that created this object, as a dependency
        /// property requires.
        /// </summary>
        public bool CanModifyOnlineSettings
        {
            get
            {
                return (bool)GetValue(CanModifyOnlineSettingsProperty);
            }
            set
            {
                SetValue(CanModifyOnlineSettingsProperty, value);
            }
        }

        private bool cancelVisibleProgress;
        public bool CancelVisibleProgress
        {
            get
            {
                return cancelVisibleProgress;
            }
            set
            {
                if (cancelVisibleProgress != value)
                {
                    cancelVisibleProgress = value;
                    OnPropertyChanged("CancelVisibleProgress");
                }
            }
        }

        private bool renewVisibleProgress;
        public bool RenewVisibleProgress
        {
            get
            {
                return renewVisibleProgress;
            }
            set
            {
                if (renewVisibleProgress != value)
                {
                    renewVisibleProgress = value;
                    OnPropertyChanged("RenewVisibleProgress");
                }
            }
        }

        private bool reinstateVisibleProgress;
        public bool ReinstateVisibleProgress
        {
            get
            {
                return reinstateVisibleProgress;
            }
            set
            {
                if (reinstateVisibleProgress != value)
                {
                    reinstateVisibleProgress = value;
                    OnPropertyChanged("ReinstateVisibleProgress");
                }
            }
        }

        private bool cloudManageIsNotWorking;
        public bool CloudManageIsNotWorking
        {
            get
            {
                return cloudManageIsNotWorking;
            }
            set
            {
                if (cloudManageIsNotWorking != value)
                {
                    cloudManageIsNotWorking = value;
                    OnPropertyChanged("CloudManageIsNotWorking");
                }
            }
        }

        #endregion properties

        #region Construct Scenarios

        /// <summary>
        /// Action 1, checked by default, is the success outcome. CancelSubscription treats any
        /// other action as a failure.
        /// </summary>
        public List<Scenario> ConstructCancelScenarios()
        {
            return new List<Scenario>
            {
                new Scenario{Action=1, Checked=true, Label="Cancel OK"},
                new Scenario{Action=2, Checked=false, Label="Cancel Fail"}
            };
        }

        public List<Scenario> ConstructRenewScenarios()
        {
            return new List<Scenario>
            {
                new Scenario{Action=1, Checked=true, Label="Renew OK"},
                new Scenario{Action=2, Checked=false, Label="Renew Fail"}
            };
        }

        public List<Scenario> ConstructReinstateScenarios()
        {
            return new List<Scenario>
            {
                new Scenario{Action=1, Checked=true, Label="Reinstate OK"},
                new Scenario{Action=2, Checked=false, Label="Reinstate Fail"}
            };
        }
        #endregion

        /// <summary>
        /// Stopping the timer is handed to a pool thread through CloseEvent, so this call returns
        /// at once.
        /// </summary>
        public override void ClearEvent()
        {
            ThreadPool.QueueUserWorkItem(CloseEvent);
        }

        #region Commands
        /// <summary>
        /// These always return true, so the commands themselves are never disabled. Which action is
        /// offered is carried by the IsCancelAccountEnabled, IsReinstateAccountEnabled and
        /// IsRenewalEnabled flags instead.
        /// </summary>
        private static bool OnCanCancelSubscription(object o)
        {
            return true;
        }

        private static bool OnCanReinstateSubscription(object o)
        {
            return true;
        }

        private static bool OnCanRenewSubscription(object o)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Shared by the constructor and all three commands. Each dialog overwrites it with the
        /// latest pick.
        /// </summary>
        private Scenario scenar;

        /// <summary>
        /// The four network and account combinations. Action 1 is preselected, and the constructor
        /// branches on the Action number.
        /// </summary>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>
            {
                new Scenario{Action=1, Checked=true, Label="Network Down and Account Cancelled"},
                new Scenario{Action=2, Checked=false, Label="Network Down and Account Activated"},
                new Scenario{Action=3, Checked=false, Label="Network Ok and Account Cancelled"},
                new Scenario{Action=4, Checked=false, Label="Network Ok and Account Activated"}
            };
        }

        /// <summary>
        /// Adapts UpdateInfoDashboard to the WaitCallback signature that
        /// ThreadPool.QueueUserWorkItem expects.
        /// </summary>
        private void BgWorkerDoWork(object state)
        {
            UpdateInfoDashboard(null);
        }
        /// <summary>
        /// Does nothing unless InitContext succeeds. The account refresh blocks this pool thread,
        /// and only the results are marshalled to the UI thread.
        /// </summary>
        private void GetCloudInfo(object state)
        {
            if (CloudProfileManagement.InitContext())
            {
                var am = new OLAccountManager();
                am.RefreshCurrentAccountInfoExtended(false);

                var account = am.CurrentAccount;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.refId = account.PurchaseId;
                    // An account that has already expired fails this check, so IsRenewVisible
                    // keeps its previous value. One expiring in 10 days gives Days = 10, which is
                    // at most 30, so renew is shown.
                    if (account.expireTime > DateTime.Now)
                    {
                        // Days is the whole-day part of the remaining span, so 30 days and 23
                        // hours still counts as 30 and shows renew.
                        if (account.expireTime.Subtract(DateTime.Now).Days <= 30)
                        {
                            this.IsRenewVisible = true;

                        }
                    }
                    UILoger.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "New refId: {0}", account.PurchaseId), LogLevelEnum.Debug);
                    // Queued from inside the dispatcher callback, so PreLoadInfo starts only after
                    // refId and the renew visibility have been set.
                    ThreadPool.QueueUserWorkItem(PreLoadInfo);
                }), null);
            }
        }

        /// <summary>
        /// Returns without doing anything unless key1, serviceTag and refId all hold text.
        /// Otherwise it logs the three values and clears the offline payment choice.
        /// </summary>
        private void OpenUpgrade(object o)
        {
            if (string.IsNullOrEmpty(key1) || string.IsNullOrEmpty(serviceTag) || string.IsNullOrWhiteSpace(refId))
            {
                return;
            }
            UILoger.Log(string.Format(CultureInfo.InvariantCulture, "Upgrade Url request: {0}, {1}, {2}", refId, serviceTag, key1), LogLevelEnum.Debug);
            isOfflinePaymentSelected = false;
        }

        /// <summary>
        /// new Uri throws on a null or relative string. The command's can-execute check,
        /// OnCanOpenPortal, disables it when portal is empty.
        /// </summary>
        private void OpenPortal(object o)
        {
            STUICore.Core.Helper.OpenUrl(new Uri(portal));
        }

        /// <summary>
        /// Replaces the main view with the file management page and hands the new view model this
        /// class's Type.
        /// </summary>
        private void OpenManageFile(object o)
        {
            var mainview = new CloudDataManageContentView();
            mainview.VM = new CloudDataManageContentViewModel(this.GetType());

            ViewBase.ChangeMainView(mainview, false);
        }

        /// <summary>
        /// Runs on a pool thread and sets bound properties from there. The action buttons are
        /// disabled while it runs and get back the states the scenario chose when it ends.
        /// </summary>
        private void PreLoadInfo(object state)
        {
            // The current flags are captured first so the finally block can restore them. For
            // example, cancel true and reinstate false are both forced to false, then put back to
            // true and false.
            bool cancelEnabled = IsCancelAccountEnabled;
            bool reinstateEnabled = IsReinstateAccountEnabled;
            bool renewalEnabled = IsRenewalEnabled;
            // Only property setters run in the try, so the catch can only see exceptions raised by
            // change notification.
            try
            {
                IsBusy = true;
                IsCancelAccountEnabled = false;
                IsReinstateAccountEnabled = false;
                IsRenewalEnabled = false;
            }
            catch (Exception ex)
            {
                UILoger.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Error while retrieving Account Information: {0}", ex.Message), LogLevelEnum.Error);
            }
            finally
            {
                IsCancelAccountEnabled = cancelEnabled;
                IsReinstateAccountEnabled = reinstateEnabled;
                IsRenewalEnabled = renewalEnabled;
                IsBusy = false;
            }
        }

        private void UpdateInfoDashboard(object state)
        {
            // Fixed sample values, with dates computed relative to the current time, so the
            // dashboard shows the same figures on every run.
            this.PrsterDataInfo = new OnlineDataStorageInfo(
                "DBAR Simulator",
                9931312,
                123456123,
                UserAccountStatusType.Active,
                DateTime.Now.AddDays(200),
                DateTime.Now.AddDays(-2),
                true
                );

            // Dummy data for tests
            var tempCollection = new CollectionOnlineBackupHistory();
            tempCollection.Add(new OnlineBackupHistory(12, 12345, DateTime.Now.AddHours(-8)));
            tempCollection.Add(new OnlineBackupHistory(42, 1424242, DateTime.Now.AddDays(-2)));

            this.PrsterBackupHistory = tempCollection;

            // Render priority flushes the dashboard notifications before lower-priority queued
            // work. PreLoadInfo, which may run later, clears IsBusy again itself.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                IsBusy = false;

                // The setter of WebPortalVisibily does not notify, so the change is announced
                // here, together with the two dashboard objects assigned above.
                OnPropertyChanged("WebPortalVisibily");
                OnPropertyChanged("PrsterDataInfo");
                OnPropertyChanged("PrsterBackupHistory");
            }), DispatcherPriority.Render, null);
        }
        #region command staff

        /// <summary>
        /// False when the OnlineBackupPortal setting is missing or empty, which keeps OpenPortal
        /// from building a Uri out of nothing.
        /// </summary>
        private bool OnCanOpenPortal(object o)
        {
            return !string.IsNullOrEmpty(portal);
        }

        #endregion
        /// <summary>
        /// A successful cancel (Action 1) offers reinstate and hides cancel. A failed one keeps
        /// cancel available. Renewal stays enabled in both cases.
        /// </summary>
        private void CancelSubscription(object o)
        {
            string messageKey;

            var vm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            vm.RequestClose += (e, s) => view.Close();
            vm.Scenarios = ConstructCancelScenarios();
            view.VM = vm;
            view.ShowDialog();
            scenar = vm.Scenario;

            if (scenar.Action == 1)
            {
                messageKey = "IDS_MNGE_052";
                IsCancelAccountEnabled = false;
                IsReinstateAccountEnabled = true;
                IsRenewalEnabled = true;
            }
            else
            {
                messageKey = "IDS_MNGE_053";

                IsCancelAccountEnabled = true;
                IsReinstateAccountEnabled = false;
                IsRenewalEnabled = true;
            }

            // The message is looked up by key through the translation manager. Closing the box
            // calls CloseMessage.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                ViewModelSimulationFactory.ShowMessageBox(TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey(messageKey),
                STUIMvvmCommon.Service.MessageBoxButton.OK, CloseMessage)), null);
        }

        /// <summary>
        /// A successful renewal disables further renewals, and a failed one leaves the action
        /// available.
        /// </summary>
        private void RenewSubscription(object o)
        {
            string messageKey;

            var vm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            vm.RequestClose += (e, s) => view.Close();
            vm.Scenarios = ConstructRenewScenarios();
            view.VM = vm;
            view.ShowDialog();
            scenar = vm.Scenario;

            if (scenar.Action == 1)
            {
                messageKey = "IDS_MNGE_056";
                IsRenewalEnabled = false;
            }
            else
            {
                messageKey = "IDS_MNGE_057";
                IsRenewalEnabled = true;
            }

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                ViewModelSimulationFactory.ShowMessageBox(TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey(messageKey),
                STUIMvvmCommon.Service.MessageBoxButton.OK, CloseMessage)), null);
        }

        /// <summary>
        /// Mirrors CancelSubscription: a successful reinstate offers cancel again, and a failure
        /// keeps reinstate available.
        /// </summary>
        private void ReinstateSubscription(object o)
        {
            string messageKey;

            var vm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            vm.RequestClose += (e, s) => view.Close();
            vm.Scenarios = ConstructReinstateScenarios();
            view.VM = vm;
            view.ShowDialog();
            scenar = vm.Scenario;

            if (scenar.Action == 1)
            {
                messageKey = "IDS_MNGE_054";
                IsCancelAccountEnabled = true;
                IsReinstateAccountEnabled = false;
                IsRenewalEnabled = true;
            }
            else
            {
                messageKey = "IDS_MNGE_055";
                IsCancelAccountEnabled = false;
                IsReinstateAccountEnabled = true;
                IsRenewalEnabled = true;
            }

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                ViewModelSimulationFactory.ShowMessageBox(TranslateFrmk.GenericTranslateManager.GetInstance().getValueByKey(messageKey),
                STUIMvvmCommon.Service.MessageBoxButton.OK, CloseMessage)), null);
        }

        /// <summary>
        /// Acts only when isCancel is set. It then picks the manage view or the home view on the UI
        /// thread, depending on whether the system is upgraded. It returns true whatever the
        /// result.
        /// </summary>
        private bool CloseMessage(STUIMvvmCommon.Service.MessageBoxResult messageboxResult)
        {
            if (isCancel)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (STUIComponents.Upgrade.UpgradeHandler.IsSystemUpgraded())
                    {
                        ManageMainView mainView = new ManageMainView();
                        ViewBase.ChangeMainView(mainView, false);
                        mainView.VM = new ManageMainViewModel();
                    }
                    else
                    {
                        var main = new Home();
                        main.VM = new HomeViewModel();
                        ViewBase.ChangeMainView(main, true);
                    }
                }), null);
            }
            return true;
        }

        #region cancellation main flow

        /// <summary>
        /// Checks for null and IsEnabled first, so calling it when the timer is not running does
        /// nothing.
        /// </summary>
        private void CloseEvent(object state)
        {
            if (dispatcherTimer != null && dispatcherTimer.IsEnabled)
            {
                dispatcherTimer.Stop();
            }
        }

        #endregion cancellation main flow
    }
}
