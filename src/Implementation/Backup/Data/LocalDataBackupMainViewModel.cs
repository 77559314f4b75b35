/*
 * Shows the local data backup page, with one summary of the stored backup schedule, another of the
 * CDP schedule, and commands that open the settings, exclusion, backup and upgrade views. Before
 * anything else, the constructor shows a modal scenario picker, and the chosen scenario's Action
 * decides whether CDP is allowed; ShowUpgrade is the inverse of that flag. RefreshDataContent then
 * rebuilds both summaries from ProfileManagement and CDPProfileManagement. Most commands replace
 * the current sub view with a new view and view model, the upgrade command replaces the main view,
 * and the CDP toggle only recomputes its summary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;
using STUICore.Backup.Cdp;
using STUICore.Backup.Common;
using STUICore.Backup.DataBackup;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Backup.CDP;
using BelmeRa.Implementation.Scenarios;
using BelmeRa.Implementation.Upgrade;
using STUIViews.Backup.CDP;
using STUIViews.Backup.DataBackup;
using STUIViews.Scenario;
using STUIViews.Upgrade;
using TranslateFrmk;

namespace BelmeRa.Implementation.Backup.Data
{
    public class LocalDataBackupMainViewModel : ViewModelBase
    {
        #region Attributes
        /// <summary>
        /// Registered as a dependency property with a default of false. ShowUpgrade reads and
        /// writes it through GetValue and SetValue rather than a backing field.
        /// </summary>
        private static readonly DependencyProperty ShowUpgradeProperty = DependencyProperty.Register("ShowUpgrade", typeof(bool), typeof(LocalDataBackupMainViewModel), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The scenario chosen in the constructor's dialog; InitScenar reads its Action once.
        /// </summary>
        private readonly Scenario _scenar;

        #endregion Attributes

        #region Properties

        public bool ShowUpgrade
        {
            get { return (bool)this.GetValue(ShowUpgradeProperty); }
            set { SetValue(ShowUpgradeProperty, value); }
        }
        #endregion Properties

        #region Commands

        public ICommand OpenEditCDPSettingsCommand
        {
            get;
            private set;
        }
        public ICommand OpenEditLocalBackupSettingsCommand
        {
            get;
            private set;
        }

        public ICommand OpenEditExclusionLocalBackupCommand
        {
            get;
            private set;
        }
        public ICommand OpenEditExclusionCDPCommand
        {
            get;
            private set;
        }
        public ICommand LaunchLocalBackupCommand
        {
            get;
            private set;
        }
        public ICommand EnableDisableCDPCommand
        {
            get;
            private set;
        }

        public ICommand OpenUpgradeCommand
        {
            get;
            private set;
        }
        #endregion Commands

        #region Constructors

        public LocalDataBackupMainViewModel()
        {
            ScenarioViewModel viewWithScenras;
            {
                viewWithScenras = new ScenarioViewModel();
                var view = new ScenariosMainView();

                // Closing the window is left to the picker view model: raising RequestClose closes
                // the dialog and lets ShowDialog below return.
                viewWithScenras.RequestClose += (e, o) => view.Close();

                viewWithScenras.Scenarios = ConstructScenarios();
                view.VM = viewWithScenras;

                view.ShowDialog();
            };
            // Read after the dialog closes. InitScenar then reads its Action, so the picker must
            // leave a Scenario selected.
            _scenar = viewWithScenras.Scenario;

            // Runs before RefreshDataContent, which depends on the CDPIsAllowed and
            // LocalCDPEnabled values set here.
            InitScenar(_scenar.Action);
            OpenEditCDPSettingsCommand = new DelegateCommand<object>(OpenEditCDPSettings, OnCanOpenCDPSettings);
            OpenEditLocalBackupSettingsCommand = new DelegateCommand<object>(OpenEditLocalBackupSettings, OnCanEditLocalBackupSettings);
            OpenEditExclusionLocalBackupCommand = new DelegateCommand<object>(OpenEditExclusionLocalBackup, OnCanOpenEditExclusionLocalBackup);
            OpenEditExclusionCDPCommand = new DelegateCommand<object>(OpenEditExclusionCDP, OnCanOpenEditExclusionCDP);
            EnableDisableCDPCommand = new DelegateCommand<object>(EnableDisableCDP, OnCanEnableDisableCDP);
            LaunchLocalBackupCommand = new DelegateCommand<object>(LaunchLocalBackup, OnCanLaunchLocalBackup);
            OpenUpgradeCommand = new DelegateCommand<object>(OpenUpgrade, OnCanOpenUpgrade);


            RefreshDataContent();
        }
        #endregion Constructors

        #region Methods
        public override void RefreshDataContent()
        {

            // The upgrade offer is shown exactly when CDP is not allowed.
            ShowUpgrade = !CDPIsAllowed;
            // The notifications are raised through the application dispatcher, whose Invoke runs
            // them synchronously on the UI thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                OnPropertyChanged("CDPIsAllowed");
                OnPropertyChanged("ShowUpgrade");
            }));

            // The local summary comes first, then the CDP one, which may also clear
            // _LocalCDPEnabled.
            SummaryLocalBackupScheduleInfo();
            SummaryCDPScheduleInfo();
        }

        private List<Scenario> ConstructScenarios()
        {
            // In InitScenar, Action 1 allows CDP and Action 2 forbids it; only the first entry has
            // Checked set.
            var scenarios = new List<Scenario>()
            {
                new Scenario() { Action =1, Checked=true, Label = "Upgrade view" },
                new Scenario() { Action =2, Checked=false, Label = "Not Upgrade view" },
            };
            return scenarios;
        }

        private void InitScenar(int ActionType)
        {
            var CDPisFree = ActionType;

            // Every Action other than 2 allows CDP, and only 2 forbids it.
            switch (CDPisFree)
            {
                case 1:
                    CDPIsAllowed = true;
                    break;
                case 2:
                    CDPIsAllowed = false;
                    break;
                default:
                    CDPIsAllowed = true;
                    break;
            }
            // The setter ignores this when CDP is not allowed, so in that case the field keeps its
            // initial true until SummaryCDPScheduleInfo clears it.
            LocalCDPEnabled = false;
        }
        private void UpdateServiceState()
        {
        }

        private void UpdateService(object state)
        {
        }

        private void SummaryLocalBackupScheduleInfo()
        {
            // Re-read from ProfileManagement on every refresh; without a profile or a schedule,
            // the translated fallback text is shown.
            var localBackupInfos = ProfileManagement.LoadProfileInfo();
            if (localBackupInfos != null && localBackupInfos.SchedulerInfo != null)
            {
                SummaryLocalBackupSchedule = DataBackupMainViewModel.RenderSchedule(localBackupInfos.SchedulerInfo);
            }
            else
            {
                SummaryLocalBackupSchedule = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
            }
            OnPropertyChanged("SummaryLocalBackupSchedule");
        }

        private void SummaryCDPScheduleInfo()
        {
            if (CDPIsAllowed)
            {

                // There are three outcomes. Allowed and enabled shows the stored CDP schedule.
                // Allowed but disabled shows the fallback text. Not allowed forces the flag off
                // and shows the fallback text.
                if (_LocalCDPEnabled)
                {
                    var cdpBackupInfos = CDPProfileManagement.LoadProfileInfo();
                    // If no CDP profile or schedule exists, SummaryCDPSchedule keeps its previous
                    // value.
                    if (cdpBackupInfos != null && cdpBackupInfos.SchedulerInfo != null)
                    {
                        SummaryCDPSchedule = CDPMainViewModel.RenderSchedulerInfoProfile(cdpBackupInfos);
                    }
                }
                else
                {
                    SummaryCDPSchedule = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
                }
            }
            else
            {
                // Written to the field directly because the LocalCDPEnabled setter refuses changes
                // while CDP is not allowed.
                _LocalCDPEnabled = false;
                SummaryCDPSchedule = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
            }
            // Raised in every case because the field may have changed without going through its
            // setter.
            OnPropertyChanged("CDPIsAllowed");
            OnPropertyChanged("LocalCDPEnabled");
            OnPropertyChanged("SummaryCDPSchedule");
        }

        #region Commands 'Actions
        private bool OnCanOpenUpgrade(object o)
        {
            return true;
        }
        private void OpenUpgrade(object o)
        {
            var upgradeViewModel = new UpgradeMainViewModel();
            // Tells the upgrade view which view to show next. Unlike the other commands, this one
            // replaces the main view rather than the sub view.
            upgradeViewModel.NextView = UpgradeMainViewModel.ViewNeedUpgrade.LocalCDP;
            var subView = new UpgradeMainView
            {
                VM = upgradeViewModel,
            };
            ViewBase.ChangeMainView(subView, true);
        }
        private bool OnCanEnableDisableCDP(object o)
        {
            return true;
        }
        /// <summary>
        /// Doesn't change LocalCDPEnabled itself; it rebuilds the summary from the value the flag
        /// already holds when the command runs.
        /// </summary>
        private void EnableDisableCDP(object o)
        {
            SummaryCDPScheduleInfo();
        }

        private void OpenEditExclusionLocalBackup(object o)
        {
            // The current sub view is handed to the new view model; the "as" cast gives null if it
            // isn't a ViewBase.
            var currentView = ViewBase.CurrentSubView as ViewBase;
            var newViewModel = new ContentViewModel(currentView);
            var subView = new DataBackupContentView
            {
                VM = newViewModel,
            };
            ViewBase.ChangeSubView(subView, true);
        }
        private bool OnCanOpenEditExclusionLocalBackup(object o)
        {
            return true;
        }
        private void OpenEditExclusionCDP(object o)
        {
            // The current sub view is passed on in the same way as for the local exclusion
            // command.
            var currentView = ViewBase.CurrentSubView as ViewBase;
            var newViewModel = new CDPContentViewModel(currentView);
            var subView = new CDPContentView
            {
                VM = newViewModel,
            };
            ViewBase.ChangeSubView(subView, true);
        }
        private bool OnCanOpenEditExclusionCDP(object o)
        {
            return true;
        }
        private void LaunchLocalBackup(object o)
        {
            // The progress view model also receives the current sub view, or null if that view
            // isn't a ViewBase.
            var currentView = ViewBase.CurrentSubView as ViewBase;
            var newViewModel = new CreateProcessViewModel(currentView);
            var subView = new BackupProcessView
            {
                VM = newViewModel,
            };
            ViewBase.ChangeSubView(subView, true);
        }
        private bool OnCanLaunchLocalBackup(object o)
        {
            return true;
        }
        private void OpenEditCDPSettings(object o)
        {
            var subView = new CDPMainView
            {
                VM = new CDPMainViewModel(),
            };
            ViewBase.ChangeSubView(subView, true);
        }
        private void OpenEditLocalBackupSettings(object o)
        {
            var subView = new DataBackupMainView
            {
                VM = new DataBackupMainViewModel(),
            };
            ViewBase.ChangeSubView(subView, true);
        }

        private bool OnCanEditLocalBackupSettings(object o)
        {
            return true;
        }
        private bool OnCanOpenCDPSettings(object o)
        {
            return true;
        }
        #endregion Commands' Actions
        #endregion

        #region Properties
        public bool LocalCDPEnabled
        {
            get
            {
                return _LocalCDPEnabled;
            }
            set
            {
                // Changes are ignored while CDP is not allowed, so the flag can't be turned on in
                // that state.
                if (CDPIsAllowed)
                {
                    _LocalCDPEnabled = value;
                    OnPropertyChanged("LocalCDPEnabled");
                }
            }
        }
        /// <summary>
        /// Starts as true, but construction always leaves it false: through the setter in
        /// InitScenar when CDP is allowed, and otherwise in SummaryCDPScheduleInfo.
        /// </summary>
        private bool _LocalCDPEnabled = true;
        /// <summary>
        /// Set only by InitScenar, from the chosen scenario.
        /// </summary>
        public bool CDPIsAllowed { get; private set; }

        public String SummaryLocalBackupSchedule { get; private set; }
        public String SummaryCDPSchedule { get; private set; }
        #endregion Properties
    }
}
