/// <summary>
/// Defines the <see cref="CloudBackupScheduleMainViewModel" />
/// </summary>

namespace BelmeRa.Implementation.Backup.CloudBackup.Schedule
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.ComponentModel;
    using global::System.Globalization;
    using global::System.Threading;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Input;
    using global::System.Windows.Media.Animation;
    using global::System.Windows.Threading;
    using DbrResources;
    using STUIMvvmCommon.View;
    using ViewBase = STUIMvvmCommon.View.ViewBase;
    using STUIMvvmCommon.ViewModel;
    using STUIViews;
    using STUIViews.Backup.CloudBackup;
    using STUIViews.Backup.CloudBackup.Schedule;
    using STUIViews.Common.Backup;
    using BelmeRa.Implementation.Scenarios;
    using STUICore.Backup.Cloud;
    using STUICore.Backup.Common;
    using STUICore.Core;
    using STUICore.DashBoard;
    using STUICore.MonitorNetwork;
    using STUIViews.Scenario;
    using TranslateFrmk;

    /// <summary>
    /// Defines the <see cref="CloudBackupScheduleMainViewModel" />
    /// </summary>
    public class CloudBackupScheduleMainViewModel : ViewModelBase
    {
        #region "DependencyProperty"

        /// <summary>
        /// Defines the CanModifyOnlineSettingsProperty
        /// </summary>
        private static readonly DependencyProperty CanModifyOnlineSettingsProperty =
            DependencyProperty.Register("CanModifyOnlineSettings", typeof(bool), typeof(CloudBackupScheduleMainViewModel));

        /// <summary>
        /// Defines the ProfileIsValidProperty
        /// </summary>
        private static readonly DependencyProperty ProfileIsValidProperty =
            DependencyProperty.Register("ProfileIsValid", typeof(bool), typeof(CloudBackupScheduleMainViewModel));

        /// <summary>
        /// Defines the ScheduleIsAllowedProperty
        /// </summary>
        private static readonly DependencyProperty ScheduleIsAllowedProperty =
            DependencyProperty.Register("IsSchedulingAllowed", typeof(bool), typeof(CloudBackupScheduleMainViewModel));

        /// <summary>
        /// Defines the scenar
        /// </summary>
        private readonly Scenario scenar;

        #endregion

        #region "attributes"

        /// <summary>
        /// Defines the lastbackup
        /// </summary>
        private string lastbackup;

        /// <summary>
        /// Defines the nextbackup
        /// </summary>
        private string nextbackup;

        /// <summary>
        /// Defines the currentSchedule
        /// </summary>
        private string currentSchedule;

        /// <summary>
        /// Defines the backupContent
        /// </summary>
        private ObservableCollection<StringWrapper> backupContent;

        /// <summary>
        /// Defines the currentCloudProfile
        /// </summary>
        private CloudProfileInfo currentCloudProfile;

        /// <summary>
        /// Defines the cns
        /// </summary>
        private CheckNetworkStatus cns;

        /// <summary>
        /// Defines the bgWorker
        /// </summary>
        private BackgroundWorker bgWorker;

        /// <summary>
        /// Defines the scenarBackupNowIsAllowed
        /// </summary>
        private bool scenarBackupNowIsAllowed;

        /// <summary>
        /// Defines the scenarNoData
        /// </summary>
        private bool scenarNoData;

        /// <summary>
        /// Defines the scenarMachineId
        /// </summary>
        private bool scenarMachineId;

        /// <summary>
        /// Defines the scenarCanModifyOnlineSettings
        /// </summary>
        private bool scenarCanModifyOnlineSettings;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudBackupScheduleMainViewModel"/> class.
        /// </summary>
        public CloudBackupScheduleMainViewModel()
        {
            // A modal scenario picker opens before anything else is set up: ShowDialog blocks
            // until the picker raises RequestClose, which the lambda turns into closing the view.
            // The choice made there drives every permission flag of this view model.
            ScenarioViewModel scenarioVm = new ScenarioViewModel();
            ScenariosMainView scenarioView = new ScenariosMainView();
            scenarioVm.RequestClose += (e, o) => scenarioView.Close();
            scenarioVm.Scenarios = this.ConstructScenarios();
            scenarioView.VM = scenarioVm;
            scenarioView.ShowDialog();

            // This reads the Scenario the picker exposes once the dialog has closed. InitScenar
            // then reads its Action, so a selection must be present by this point.
            this.scenar = scenarioVm.Scenario;

            // The scenario flags are filled here, before RefreshDataContent queues the worker that
            // copies them into the bindable properties. If this ran later, the worker could
            // publish the default false values.
            this.InitScenar(this.scenar.Action);

            // Each command's can-execute callback returns true, so all five commands stay enabled
            // whatever the scenario or profile state.
            this.OpenEditContentCommand = new DelegateCommand<object>(OpenEditExclusion, OnCanOpenEditExclusion);
            this.OpenEditFrequencyCommand = new DelegateCommand<object>(OpenEditFrequency, OnCanOpenEditFrequency);
            this.OpenCreateCommand = new DelegateCommand<object>(OpenCreate, OnCanCreate);
            this.OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            this.GoBackCommand = new DelegateCommand<object>(GoBack, OnCanGoBack);

            // RenderContent calls BackupContent.Clear() before it replaces the collection, so the
            // collection has to exist before RefreshDataContent runs below.
            this.BackupContent = new ObservableCollection<StringWrapper>();

            // Both start as false so the buttons stay off until the queued update sets the values
            // chosen by the scenario, about a second after the constructor returns.
            this.BackupNowIsAllowed = false;

            this.IsSchedulingAllowed = false;

            // Loads the profile, fills the text and content list synchronously, and queues the
            // delayed permission update.
            this.RefreshDataContent();
        }

        #region "DependencyProperty"

        /// <summary>
        /// Gets or sets a value indicating whether CanModifyOnlineSettings
        /// </summary>
        public bool CanModifyOnlineSettings
        {
            get
            {
                // The property is registered as bool with no metadata, so an unset value reads
                // back as false and the cast always succeeds.
                return (bool)this.GetValue(CanModifyOnlineSettingsProperty);
            }

            set
            {
                this.SetValue(CanModifyOnlineSettingsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ProfileIsValid
        /// </summary>
        public bool ProfileIsValid
        {
            get
            {
                return (bool)this.GetValue(ProfileIsValidProperty);
            }

            set
            {
                this.SetValue(ProfileIsValidProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsSchedulingAllowed
        /// </summary>
        public bool IsSchedulingAllowed
        {
            get
            {
                // The field is named ScheduleIsAllowedProperty, but it is registered under
                // "IsSchedulingAllowed". That registered name matches this CLR property, which is
                // what bindings by that name resolve.
                return (bool)this.GetValue(ScheduleIsAllowedProperty);
            }

            set
            {
                this.SetValue(ScheduleIsAllowedProperty, value);
            }
        }

        #endregion

        #region "attributes"

        /// <summary>
        /// Gets or sets the LastBackup
        /// </summary>
        public string LastBackup
        {
            get
            {
                return this.lastbackup;
            }

            set
            {
                // There is no equality check, so each assignment raises PropertyChanged, even when
                // the text is unchanged.
                this.lastbackup = value;
                base.OnPropertyChanged("LastBackup");
            }
        }

        /// <summary>
        /// Gets or sets the NextBackup
        /// </summary>
        public string NextBackup
        {
            get
            {
                return this.nextbackup;
            }

            set
            {
                this.nextbackup = value;
                base.OnPropertyChanged("NextBackup");
            }
        }

        /// <summary>
        /// Gets or sets the CurrentSchedule
        /// </summary>
        public string CurrentSchedule
        {
            get
            {
                return this.currentSchedule;
            }

            set
            {
                this.currentSchedule = value;
                base.OnPropertyChanged("CurrentSchedule");
            }
        }

        /// <summary>
        /// Gets or sets the BackupContent
        /// </summary>
        public ObservableCollection<StringWrapper> BackupContent
        {
            get
            {
                return this.backupContent;
            }

            set
            {
                // Replacing the whole collection raises PropertyChanged, so bindings pick up the
                // new instance. RenderContent relies on this when it swaps in a freshly built
                // list.
                this.backupContent = value;
                base.OnPropertyChanged("BackupContent");
            }
        }

        /// <summary>
        /// Gets the OpenEditContentCommand
        /// </summary>
        public ICommand OpenEditContentCommand { get; private set; }

        /// <summary>
        /// Gets the OpenEditFrequencyCommand
        /// </summary>
        public ICommand OpenEditFrequencyCommand { get; private set; }

        /// <summary>
        /// Gets the OpenBackCommand
        /// </summary>
        public ICommand OpenBackCommand { get; private set; }

        /// <summary>
        /// Gets the OpenCreateCommand
        /// </summary>
        public ICommand OpenCreateCommand { get; private set; }

        /// <summary>
        /// Gets the GoBackCommand
        /// </summary>
        public ICommand GoBackCommand { get; private set; }

        /// <summary>
        /// Gets or sets the CurrentCloudProfile
        /// </summary>
        public CloudProfileInfo CurrentCloudProfile
        {
            get
            {
                return this.currentCloudProfile;
            }

            set
            {
                // Unlike the string properties, a notification is raised only when the new value
                // differs by !=. Reassigning the same profile is therefore silent.
                if (this.currentCloudProfile != value)
                {
                    this.currentCloudProfile = value;
                    base.OnPropertyChanged("CurrentCloudProfile");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether BackupNowIsAllowed
        /// </summary>
        public bool BackupNowIsAllowed { get; private set; }
        #endregion

        /// <summary>
        /// The RenderSchedule
        /// </summary>
        /// <param name="schedulerInfo">The schedulerInfo<see cref="SchedulerInfo"/></param>
        /// <returns>The <see cref="string"/></returns>
        public static string RenderSchedule(SchedulerInfo schedulerInfo)
        {
            // A missing schedule gets the same translated text as ScheduleType.Manual, so callers
            // such as RenderProfile can pass null when no profile is loaded.
            if (schedulerInfo == null)
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
            }

            string result = string.Empty;

            // Maps the day numbers 1 to 7 that SchedulerInfo.Day is expected to hold to translated
            // day names.
            Dictionary<int, string> days = new Dictionary<int, string>();

            days.Add(1, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_084"));
            days.Add(2, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_085"));
            days.Add(3, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_086"));
            days.Add(4, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_087"));
            days.Add(5, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_088"));
            days.Add(6, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_089"));
            days.Add(7, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_090"));

            // These three translated strings are format templates. Daily takes the rendered hour
            // as {0}, weekly takes the day name as {0} and the hour as {1}, and monthly takes the
            // day-of-month text as {0}.
            string daily = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_056");
            string weekly = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_057");
            string monthly = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_058");

            // A Type that none of the four cases matches leaves result as the empty string set
            // above.
            switch (schedulerInfo.Type)
            {
                case ScheduleType.Manual:
                    result = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
                    break;

                case ScheduleType.Daily:
                    result = string.Format(daily, RenderHour(schedulerInfo.Time));
                    break;

                case ScheduleType.Weekly:
                    {
                        string day = string.Empty;
                        // A Day outside 1 to 7 is not rejected. It formats with an empty day name,
                        // so only the hour shows in the weekly text.
                        if (days.ContainsKey(schedulerInfo.Day))
                        {
                            day = days[schedulerInfo.Day];
                        }

                        result = string.Format(weekly, day, RenderHour(schedulerInfo.Time));
                        break;
                    }

                case ScheduleType.Monthly:
                    // Monthly schedules show no time of day, only the text RenderDay builds from
                    // Day.
                    result = string.Format(monthly, RenderDay(schedulerInfo));
                    break;
            }

            return result;
        }

        /// <summary>
        /// The ClearEvent
        /// </summary>
        public override void ClearEvent()
        {
            // The teardown in CloseEvent is queued on the thread pool, so ClearEvent returns at
            // once and does not wait for the network check to stop.
            ThreadPool.QueueUserWorkItem(this.CloseEvent);
        }

        /// <summary>
        /// The RefreshDataContent
        /// </summary>
        public override void RefreshDataContent()
        {
            // The order matters. The profile has to be loaded before RenderProfile and
            // RenderContent read CurrentCloudProfile, and the permission update is queued last so
            // it runs after the text is in place.
            this.CurrentCloudProfile = CloudProfileManagement.LoadProfileInfo();

            this.RenderProfile();

            ThreadPool.QueueUserWorkItem(this.bgWorker_DoWork);
        }
        #region "Private Functions" "validity functions"

        /// <summary>
        /// The OnCanOpenEditExclusion
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool OnCanOpenEditExclusion(object o)
        {
            return true;
        }

        /// <summary>
        /// The OnCanOpenEditFrequency
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool OnCanOpenEditFrequency(object o)
        {
            return true;
        }

        /// <summary>
        /// The OnCanGoBack
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool OnCanGoBack(object o)
        {
            return true;
        }

        /// <summary>
        /// The OnCanCreate
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool OnCanCreate(object o)
        {
            return true;
        }

        /// <summary>
        /// The OnCanOpenBack
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        /// <summary>
        /// The GoBack
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        private static void GoBack(object o)
        {
            // Each call builds a new main cloud backup view and view model, and no state is
            // carried over from this screen.
            CloudBackupMainView view = new CloudBackupMainView();

            view.VM = new CloudBackupMainViewModel();

            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// The OpenCreate
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        private static void OpenCreate(object o)
        {
            // Navigation happens only when the current sub-view is a ViewBase; otherwise the
            // command does nothing. That view is handed to the new view model's constructor.
            ViewBase current = ViewBase.CurrentSubView as ViewBase;

            if (current != null)
            {
                CloudBackupCreateProcessViewModel vm = new CloudBackupCreateProcessViewModel(current);
                CloudBackupProcessView view = new CloudBackupProcessView();
                view.VM = vm;

                ViewBase.ChangeSubView(view, true);
            }
        }

        /// <summary>
        /// The OpenBack
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        private static void OpenBack(object o)
        {
            // Unlike the other commands, this one swaps the main window's placeholder content
            // directly for a new Home view, with no transition, rather than changing a sub-view.
            MainWindow win = MainWindow.GetInstance();
            ContentControl pHolder = win.Placeholder;

            Home view = new Home();
            view.VM = new HomeViewModel();
            AnimationHelper.ChangeView(pHolder, view, true, AnimationHelper.TransitionChoose.None);
        }

        /// <summary>
        /// The OpenEditFrequency
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        private static void OpenEditFrequency(object o)
        {
            // Opens the frequency editor with a new CloudBackupFrequencyViewModel as a sub-view.
            FrequencyView view = new FrequencyView();

            view.VM = new CloudBackupFrequencyViewModel();

            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// The RenderDay
        /// </summary>
        /// <param name="schedulerInfo">The schedulerInfo<see cref="SchedulerInfo"/></param>
        /// <returns>The <see cref="string"/></returns>
        private static string RenderDay(SchedulerInfo schedulerInfo)
        {
            // Each suffix is the empty string, so the result is just the day number. For example,
            // Day 2 returns "2" and Day 15 returns "15", the latter formatted with the current
            // culture.
            string st = string.Empty;
            string nd = string.Empty;
            string rd = string.Empty;
            string th = string.Empty;

            switch (schedulerInfo.Day)
            {
                case 1:
                    return "1" + st;

                case 2:
                    return "2" + nd;

                case 3:
                    return "3" + rd;

                default:
                    return string.Format(CultureInfo.CurrentCulture, "{0}{1}", schedulerInfo.Day, th);
            }
        }

        /// <summary>
        /// The RenderHour
        /// </summary>
        /// <param name="time">The time<see cref="DateTime"/></param>
        /// <returns>The <see cref="string"/></returns>
        private static string RenderHour(DateTime time)
        {
            // Only the hour and minute are used, so the date and seconds of the value are ignored.
            return RenderHour(time.Hour, time.Minute);
        }

        /// <summary>
        /// The RenderHour
        /// </summary>
        /// <param name="hour">The hour<see cref="int"/></param>
        /// <param name="minute">The minute<see cref="int"/></param>
        /// <returns>The <see cref="string"/></returns>
        private static string RenderHour(int hour, int minute)
        {
            // The time is placed on today's date only to build a DateTime. An hour outside 0 to 23
            // or a minute outside 0 to 59 makes the DateTime constructor throw
            // ArgumentOutOfRangeException.
            DateTime now = DateTime.Now;
            DateTime projection = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);

            string complement = string.Empty;

            // With a 24-hour clock the hour is kept as is and complement stays empty. For example,
            // 14:05 renders its hour part as "14".
            string hourRepr = projection.Hour.ToString(CultureInfo.InvariantCulture);

            if (!EnvironmentHelper.Is24Hours())
            {
                // In 12-hour mode, hours above 12 drop by 12 and hours up to 12 stay as they are.
                // So 13 becomes "1", 12 stays "12", and 0 gives "0", which is corrected just
                // below.
                hourRepr = projection.Hour <= 12
                            ? projection.Hour.ToString(CultureInfo.InvariantCulture)
                            : (projection.Hour - 12).ToString(CultureInfo.InvariantCulture);

                // The key IDS_BKP_287 is chosen for hours 12 to 23 and IDS_BKP_286 for hours 0 to
                // 11, so noon takes the same key as the afternoon.
                complement = GenericTranslateManager.Instance.getValueByKey(projection.Hour > 11 ? "IDS_BKP_287" : "IDS_BKP_286");

                // Midnight would otherwise show as "0", so it is rewritten to "12" and keeps the
                // key used for hours 0 to 11.
                if (projection.Hour == 0)
                {
                    hourRepr = "12";
                }
            }

            // The minute is padded to two digits, so 5 becomes "05". Tracing 14:05 in 12-hour mode
            // gives "2:05" with the IDS_BKP_287 text as the complement.
            hourRepr += ":" + projection.Minute.ToString(CultureInfo.CurrentCulture).PadLeft(2, '0');

            // The IDS_BACK_059 template receives the clock text as {0} and the complement as {1},
            // which is empty on a 24-hour clock.
            return string.Format(GenericTranslateManager.Instance.getValueByKey("IDS_BACK_059"), hourRepr, complement);
        }

        /// <summary>
        /// The OpenEditExclusion
        /// </summary>
        /// <param name="o">The o<see cref="object"/></param>
        private static void OpenEditExclusion(object o)
        {
            // As with OpenCreate, the content editor opens only when the current sub-view is a
            // ViewBase, and it receives that view in its constructor.
            ViewBase current = ViewBase.CurrentSubView as ViewBase;

            if (current != null)
            {
                CloudBackupScheduleContentViewModel vm = new CloudBackupScheduleContentViewModel(current);
                CloudBackupScheduleContentView view = new CloudBackupScheduleContentView();
                view.VM = vm;

                ViewBase.ChangeSubView(view, true);
            }
        }

        /// <summary>
        /// The ConstructScenarios
        /// </summary>
        /// <returns>The <see cref="List{Scenario}"/></returns>
        private List<Scenario> ConstructScenarios()
        {
            // These are five choices with Action values 1 to 5, matching the cases in InitScenar.
            // The first is pre-checked, which makes it the starting selection in the picker.
            return new List<Scenario>() {
                new Scenario { Action = 1, Checked = true, Label = "All good" },
                new Scenario { Action = 2, Checked = false, Label = "Network Down" },
                new Scenario { Action = 3, Checked = false, Label = "No User Account" },
                new Scenario { Action = 4, Checked = false, Label = "No Selected Data (Exclude CDP)" },
                new Scenario { Action = 5, Checked = false, Label = "Network Down And no Selected Data (Exclude CDP)" }
            };
        }

        /// <summary>
        /// The InitScenar
        /// </summary>
        /// <param name="actionType">The actionType<see cref="int"/></param>
        private void InitScenar(int actionType)
        {
            // Each case sets the three flags. An Action outside 1 to 5 sets none of them, so they
            // keep their false defaults, because this method is the only place they are assigned.
            switch (actionType)
            {
                case 1: // All good
                    {
                        this.scenarMachineId = true;
                        this.scenarNoData = true;
                        this.scenarCanModifyOnlineSettings = true;
                        break;
                    }

                case 2: // Network Down
                    {
                        this.scenarMachineId = true;
                        this.scenarNoData = true;
                        this.scenarCanModifyOnlineSettings = false;
                        break;
                    }

                case 3: // No User Account
                    {
                        this.scenarMachineId = false;
                        this.scenarNoData = true;
                        this.scenarCanModifyOnlineSettings = true;
                        break;
                    }

                case 4: // No Selected Data (Exclude CDP)
                    {
                        this.scenarMachineId = true;
                        this.scenarNoData = false;
                        this.scenarCanModifyOnlineSettings = true;
                        break;
                    }

                case 5: // Network Down And no Selected Data (Exclude CDP)
                    {
                        this.scenarMachineId = true;
                        this.scenarNoData = false;
                        this.scenarCanModifyOnlineSettings = false;
                        break;
                    }
            }

            // Backup-now needs all three flags to be true. Only Action 1 gives that; for example,
            // Action 2 fails on scenarCanModifyOnlineSettings.
            this.scenarBackupNowIsAllowed = this.scenarMachineId && this.scenarNoData && this.scenarCanModifyOnlineSettings;
        }

        /// <summary>
        /// The CNS_NetworkUpdated
        /// </summary>
        private void CNS_NetworkUpdated()
        {
            // The update is posted at Background priority on the UI dispatcher, so the dependency
            // property setters run on the thread that owns them. The sleep runs before, on the
            // calling thread pool thread, so the UI does not freeze.
            Thread.Sleep(1000);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // ProfileIsValid mirrors the backup-now flag, while IsSchedulingAllowed follows
                // scenarMachineId alone. So under Action 2 or 4, scheduling stays on even though
                // backup-now is off.
                this.BackupNowIsAllowed = this.scenarBackupNowIsAllowed;
                this.IsSchedulingAllowed = this.scenarMachineId;
                this.CanModifyOnlineSettings = this.scenarCanModifyOnlineSettings;
                this.ProfileIsValid = this.scenarBackupNowIsAllowed;

                // BackupNowIsAllowed is an auto-property with a private setter that raises nothing
                // itself, so the explicit OnPropertyChanged here is the only change notice its
                // bindings get.
                this.OnPropertyChanged("CanModifyOnlineSettings");
                this.OnPropertyChanged("ProfileIsValid");
                this.OnPropertyChanged("IsSchedulingAllowed");
                this.OnPropertyChanged("BackupNowIsAllowed");
            }), DispatcherPriority.Background);
        }

        #endregion
        /// <summary>
        /// The bgWorker_DoWork
        /// </summary>
        /// <param name="state">The state<see cref="object"/></param>
        private void bgWorker_DoWork(object state)
        {
            // This runs on a thread pool thread. It waits, then posts the update to the dispatcher
            // and does no UI work itself.
            this.CNS_NetworkUpdated();
        }

        #region "CloudBackupContent" "loaddata"

        /// <summary>
        /// The RenderProfile
        /// </summary>
        private void RenderProfile()
        {
            // This stays null when no profile is loaded, and RenderSchedule then produces the same
            // text as for a manual schedule.
            SchedulerInfo schedulerInfo = null;

            if (this.CurrentCloudProfile == null)
            {
                // With no profile, both lines fall back to the same translated texts used below
                // when no backup date or next run is known.
                this.LastBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_044");
                this.NextBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_045");
            }
            else
            {
                // A missing DataBackup value is turned into DateTime.MinValue, which serves as the
                // sentinel for "no backup yet" in the check below.
                DashBoardInfo dashboard = DashBoardInfoHandler.GetDashBoardInfo();

                DateTime backupDate = DateTime.MinValue;

                if (dashboard.DataBackup != null)
                {
                    backupDate = dashboard.DataBackup.Value;
                }

                schedulerInfo = this.CurrentCloudProfile.SchedulerInfo;

                if (backupDate == DateTime.MinValue)
                {
                    this.LastBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_044");
                }
                else
                {
                    // The IDS_BACK_047 template gets the date as dd/MM/yyyy in {0} and the
                    // RenderHour text in {1}, so the clock style follows the system 12- or 24-hour
                    // setting.
                    this.LastBackup = string.Format(
                                                    GenericTranslateManager.Instance.getValueByKey("IDS_BACK_047"),
                                                    DateHelper.GetStringFromDate(backupDate, "dd/MM/yyyy"),
                                                    RenderHour(backupDate.Hour, backupDate.Minute));
                }

                // No next date is shown for any of three cases: no schedule, a manual schedule, or
                // a Next left at DateTime.MinValue. A scheduled profile whose next run is unset is
                // therefore treated like a manual one.
                if (schedulerInfo == null || schedulerInfo.Type == ScheduleType.Manual || schedulerInfo.Next == DateTime.MinValue)
                {
                    this.NextBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_045");
                }
                else
                {
                    this.NextBackup = string.Format(
                                                    GenericTranslateManager.Instance.getValueByKey("IDS_BACK_047"),
                                                    DateHelper.GetStringFromDate(schedulerInfo.Next, "dd/MM/yyyy"),
                                                    RenderHour(schedulerInfo.Next.Hour, schedulerInfo.Next.Minute));
                }
            }

            // This runs on both paths, so CurrentSchedule is always refreshed, even when no
            // profile is loaded.
            this.CurrentSchedule = RenderSchedule(schedulerInfo);

            // The content list is rebuilt on each refresh, after the dates and schedule text.
            this.RenderContent();
        }

        /// <summary>
        /// The RenderContent
        /// </summary>
        private void RenderContent()
        {
            // The old collection is emptied in place before a new one is assigned. Anything still
            // bound to the old instance therefore sees it cleared too.
            this.BackupContent.Clear();

            ObservableCollection<StringWrapper> items = new ObservableCollection<StringWrapper>();

            // Items are added in a fixed order, one per set flag, with a last item when the
            // profile lists any individual files.
            if (this.CurrentCloudProfile != null)
            {
                if (this.CurrentCloudProfile.IsPicture)
                {
                    items.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_010") });
                }

                if (this.CurrentCloudProfile.IsAudio)
                {
                    items.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_011") });
                }

                if (this.CurrentCloudProfile.IsVideo)
                {
                    items.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_012") });
                }

                if (this.CurrentCloudProfile.IsDocument)
                {
                    items.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_048") });
                }

                if (this.CurrentCloudProfile.IsEmail)
                {
                    items.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_063") });
                }

                if (this.CurrentCloudProfile.IsFinancial)
                {
                    items.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_064") });
                }

                if (this.CurrentCloudProfile.ListFiles.Count > 0)
                {
                    items.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_065") });
                }
            }

            // The list never ends up empty. With no profile, or with no category selected, it
            // holds a single "None" entry.
            if (items.Count == 0)
            {
                items.Add(new StringWrapper { Value = "None" });
            }

            // The new collection goes through the property setter, which raises PropertyChanged,
            // so the UI rebinds to it.
            this.BackupContent = items;
        }

        /// <summary>
        /// The CloseEvent
        /// </summary>
        /// <param name="state">The state<see cref="object"/></param>
        private void CloseEvent(object state)
        {
            // If no network checker is held, nothing happens. Otherwise the checker is stopped,
            // its NetworkUpdated callback is detached, and the reference is dropped, so later
            // calls are no-ops.
            if (this.cns != null)
            {
                this.cns.StopNetworkCheck();

                // The delegate is read into a local only to test whether one is attached.
                // NetworkUpdated is set to null only in that case.
                Action act = this.cns.NetworkUpdated;
                if (act != null)
                {
                    this.cns.NetworkUpdated = null;
                }

                this.cns = null;
            }
        }
        #endregion
    }
}
