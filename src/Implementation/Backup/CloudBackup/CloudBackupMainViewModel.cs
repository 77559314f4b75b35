using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Backup.CloudBackup.CDP;
using BelmeRa.Implementation.Backup.CloudBackup.Schedule;
using BelmeRa.Implementation.Backup.CloudBackup.UserAccount;
using BelmeRa.Implementation.Scenarios;
using STUIViews.Backup.CloudBackup;
using STUIViews.Backup.CloudBackup.CDP;
using STUIViews.Backup.CloudBackup.Schedule;
using STUIViews.Backup.CloudBackup.UserAccount;
using STUIViews.Scenario;
using STUICore.Backup.Cloud;
using STUICore.Backup.Common;
using STUICore.Core;
using STUICore.MonitorNetwork;
using TranslateFrmk;

namespace BelmeRa.Implementation.Backup.CloudBackup
{
    /// <summary>
    /// View model for the cloud backup main screen. The constructor blocks on a modal scenario
    /// picker, and the chosen scenario fixes which commands and summaries are enabled for the rest
    /// of its life.
    /// </summary>
    public class CloudBackupMainViewModel:ViewModelBase 
    {
        #region ## Scenarios ##
        /// <summary>
        /// Set once in the constructor from the scenario picker, and never reassigned after that.
        /// </summary>
        readonly Scenario scenar;
        private bool hasAccount;
        private string userBtnLabel;
        private CloudProfileInfo currentCloudProfile;
        private bool onlineCdpEnabled;
        private CheckNetworkStatus CNS;
        private BackgroundWorker bgWorker;

        /// <summary>
        /// Scenario results are staged in these fields and only copied to the bound properties
        /// later, on the dispatcher, by CNS_NetworkUpdated.
        /// </summary>
        private bool scenarBackupNowIsAllowed;
        private bool scenarProfileIsValid;
        private bool scenarCanModifyOnlineSettings;
        #endregion
       
        /// <summary>
        /// Create a new Cloud Backup view model. 
        /// The view model will first open the scenario selector screen. 
        /// It will then populate the data depending on the selected scenario 
        /// </summary>
        public CloudBackupMainViewModel()
        {
            // Create the scenario view model and open the scenario selector window
            {
                // The picker runs before any command or profile is set up, so the whole screen
                // depends on the answer given here.
                ScenarioViewModel svm = new ScenarioViewModel();
                ScenariosMainView svw = new ScenariosMainView();
                // Closes the picker window when its view model asks to close, which lets
                // ShowDialog below return.
                svm.RequestClose += delegate
                {
                    svw.Close();
                };

                svm.Scenarios = ConstructScenarios();
                // Get the chosen scenario 
                svw.VM = svm;
                // ShowDialog blocks the constructor until the picker window closes.
                svw.ShowDialog();
                // Whatever the picker reports is used as is. InitScenar reads its Action, so a
                // missing scenario would fail there.
                scenar = svm.Scenario;
            }
            // Runs before the commands exist, so it may only set fields and raise property
            // notifications, not touch commands.
            InitScenar(scenar.Action);
            // Command creation
            OpenEditUserAccountCommand = new DelegateCommand<object>(OpenEditUserAccount, OnCanOpenEditUserAccount);
            OpenEditSettingsUserAccountCommand = new DelegateCommand<object>(OpenEditSettingsUserAccount, OnCanOpenEditSettingsUserAccount);
            OpenEditSelectDataCDPCommand = new DelegateCommand<object>(OpenEditSelectDataCDP, OnCanOpenEditSelectDataCdp);
            OpenEditCDPSettingsCommand = new DelegateCommand<object>(OpenEditCDPSettings, OnCanOpenEditCdpSettings);
            EnableDisableCDPCommand = new DelegateCommand<object>(EnableDisableCDP, OnCanEnableDisableCdp);
            OpenScheduledBackupSettingsCommand = new DelegateCommand<object>(OpenScheduledBackupSettings, OnCanOpenScheduledBackupSettings);
            OpenEditSelectDataScheduleBackupCommand = new DelegateCommand<object>(OpenEditSelectDataScheduleBackup, OnCanOpenEditSelectDataScheduleBackup);
            BackupNowCommand = new DelegateCommand<object>(BackupNow, OnCanBackupNow);

            ClickURLCommand = new DelegateCommand<object>(ClickUrl);
            UpdateInfoCommand = new DelegateCommand<object>(UpdateInfo);

            // Demands execution permission. If the caller lacks it, a SecurityException stops
            // construction here, before the profile context is set up.
            SecurityPermission sp = new SecurityPermission(SecurityPermissionFlag.Execution);
            sp.Demand();

            // Initialises the profile context before RefreshDataContent calls LoadProfileInfo.
            CloudProfileManagement.InitContext();
            
            // Must run last, because it reads the scenario fields and the profile context set
            // above.
            RefreshDataContent();
        }
        
        #region ## Command Properties ##
        public ICommand OpenEditUserAccountCommand { get; private set; }
        public ICommand OpenEditSettingsUserAccountCommand { get; private set; }
        public ICommand OpenEditSelectDataCDPCommand { get; private set; }
        public ICommand OpenEditCDPSettingsCommand { get; private set; }
        public ICommand OpenScheduledBackupSettingsCommand { get; private set; }
        public ICommand OpenEditSelectDataScheduleBackupCommand { get; private set; }
        public ICommand BackupNowCommand { get; private set; }
        public ICommand EnableDisableCDPCommand { get; private set; }
        public ICommand ClickURLCommand { get; private set; }
        public ICommand UpdateInfoCommand { get; private set; }
        #endregion

        #region ## Scenario Properties ##
        public bool HasAccount
        {
            get
            {
                return hasAccount;
            }
            set
            {
                hasAccount = value;
                OnPropertyChanged("HasAccount");
            }
        }

        public string UserBtnLabel
        {
            get
            {
                return userBtnLabel;
            }
            set
            {
                userBtnLabel = value;
                OnPropertyChanged("UserBtnLabel");
            }
        }
        #endregion

        #region ## Annoyed by scenar ##
        /// <summary>
        /// Compares with the stored value first, so a notification is only raised on a real change.
        /// </summary>
        public bool OnlineCDPEnabled
        {
            get
            {
                return onlineCdpEnabled;
            }
            set
            {
                // Nothing else in this class assigns the field, so SummaryCloudCdpScheduleInfo
                // sees the value set through this setter.
                if (value != onlineCdpEnabled)
                {
                    onlineCdpEnabled = value;
                    OnPropertyChanged("OnlineCDPEnabled");
                }
            }
        }

        #endregion

        #region ## Components that react with an event trigger for Scenario ##
        /// <summary>
        /// The private setter raises no notification by itself. CNS_NetworkUpdated raises
        /// BackupNowIsAllowed by name after setting it.
        /// </summary>
        public bool BackupNowIsAllowed { get; private set; }

        /// <summary>
        /// Backed by a dependency property. The getter casts to bool, which works because the
        /// registered type is bool and its default is false.
        /// </summary>
        public bool CanModifyOnlineSettings
        {
            get { return (bool)GetValue(CanModifyOnlineSettingsProperty); }
            set { SetValue(CanModifyOnlineSettingsProperty, value); }
        }

        public bool ProfileIsValid
        {
            get { return (bool)GetValue(ProfileIsValidProperty); }
            set { SetValue(ProfileIsValidProperty, value); }
        }
        #endregion

        #region ## Visibility Elements ##
        /// <summary>
        /// Set only by InitScenar, with no change notification, so the view must bind after
        /// construction to see the value.
        /// </summary>
        public Visibility ViewUserInformationVisibility { get; private set; }
        public Visibility ViewNewUserAccountVisibility { get; private set; }
        #endregion

        /// <summary>
        /// Summary information the schedule
        /// </summary>
        public String SummaryCloudBackupSchedule { get; private set; }

        /// <summary>
        /// Summary information for the CDP schedule
        /// </summary>
        public String SummaryCDPSchedule { get; private set; }

        

        /// <summary>
        /// Data Storage information for the UI
        /// </summary>
        public OnlineDataStorageInfo PrsterDataInfo { get; private set; }

        /// <summary>
        /// History for the UI
        /// </summary>
        public CollectionOnlineBackupHistory PrsterBackupHistory { get; private set; }

        /// <summary>
        /// Render the ToolTip (Tag) of Settings Online CDP button
        /// </summary>
        /// <param name="targetProfile">the current Cloud Profile</param>
        /// <returns>the string of Tag to the button</returns>
        public static string RenderSchedulerInfoProfile(CloudProfileInfo targetProfile)
        {
            // Starts empty so that a null profile or a non-positive delay falls through to the
            // fallback text below.
            string profileSummary = string.Empty;
            if (targetProfile != null)
            {
                // A zero or negative delay shows the fallback text instead of a delay line.
                if (targetProfile.VersionDelayOF > 0)
                {
                    // The template joins the translated prefix, the delay number and the
                    // translated unit. For a delay of 3 the result is prefix, then 3, then unit,
                    // separated by single spaces.
                    profileSummary = "{0} {1} {2}";
                    profileSummary = string.Format(profileSummary,
                                       GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_032"),
                                       targetProfile.VersionDelayOF,
                                       GenericTranslateManager.Instance.getValueByKey("IDS_BACK_023"));
                }
            }

            // The fallback also covers a translated result that comes back empty.
            if (string.IsNullOrEmpty(profileSummary))
            {
                profileSummary = GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_042");
            }

            return profileSummary;
        }

        /// <summary>
        /// Render the content of Schedule 
        /// </summary>
        /// <param name="schedulerInfo">schedulerInfo of profile</param>
        /// <returns>the summary text of the scheduleInfo </returns>
        public static string RenderSchedule(SchedulerInfo schedulerInfo)
        {
            // A null schedule shows the same text as a disabled schedule.
            if (schedulerInfo == null) return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");

            string result = string.Empty;
            // Keys 1 to 7 hold the translated day names.
            var dict = new Dictionary<int, string>();
            dict.Add(1, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_084"));
            dict.Add(2, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_085"));
            dict.Add(3, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_086"));
            dict.Add(4, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_087"));
            dict.Add(5, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_088"));
            dict.Add(6, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_089"));
            dict.Add(7, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_090"));

            string templateDaily = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_056");
            string templateWeekly = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_057");
            string templateMonthly = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_058");

            // Immediat and any unknown type return an empty string.
            switch (schedulerInfo.Type)
            {
                case ScheduleType.Disabled:
                    result = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
                    break;
                case ScheduleType.Immediat:
                    break;
                case ScheduleType.Daily:
                    // Each template is a format string. The daily one takes the time as {0}.
                    result = string.Format(templateDaily, RenderHour(schedulerInfo.Time));
                    break;
                case ScheduleType.Weekly:
                    string dayName = string.Empty;
                    if (dict.ContainsKey(schedulerInfo.Day))
                    {
                        dayName = dict[schedulerInfo.Day];
                    }
                    result = string.Format(templateWeekly, dayName, RenderHour(schedulerInfo.Time));
                    break;
                case ScheduleType.Monthly:
                    // The monthly template gets only the day of month, not the time.
                    result = string.Format(templateMonthly, RenderDay(schedulerInfo));
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Render the Day Field
        /// </summary>
        /// <param name="schedulerInfo">the schedulerInfo of profile</param>
        /// <returns>The day in the month (1st, 2nd, 3rd, ...)</returns>
        private static string RenderDay(SchedulerInfo schedulerInfo)
        {
            string firstday = string.Empty;
            string secondday = string.Empty;
            string thirdday = string.Empty;
            string nextday = string.Empty;

            int day = schedulerInfo.Day;
            // The suffix strings are all empty, so 1 becomes "1" and 21 becomes "21". Any value,
            // including 0 or a negative number, is formatted as is.
            switch (day)
            {
                case 1:
                    return "1" + firstday;
                case 2:
                    return "2"+ secondday;
                case 3:
                    return "3" + thirdday;
                default:
                    // Uses the current culture, the same as the hour formatting.
                    return string.Format(CultureInfo.CurrentCulture, "{0}{1}", schedulerInfo.Day, nextday);
            }
        }

        /// <summary>
        /// Render the Hour Field
        /// </summary>
        /// <param name="time">time of the day</param>
        /// <returns>string of time (AM or PM 0:00)</returns>
        private static string RenderHour(DateTime time)
        {
            // Only hour and minute are kept. The date part of the schedule time is ignored.
            return RenderHour(time.Hour, time.Minute);
        }

        /// <summary>
        /// Render the Hour Field
        /// </summary>
        /// <param name="hour">hour int</param>
        /// <param name="minute">minute int</param>
        /// <returns>string of time (AM or PM 0:00)</returns>
        private static string RenderHour(int hour, int minute)
        {
            DateTime now = DateTime.Now;
            // Hour must be 0–23 and minute 0–59, otherwise the DateTime constructor throws
            // ArgumentOutOfRangeException. The date of today only gives the value a valid day.
            DateTime time = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);

            string timeSuffix = string.Empty;

            string timeHourMinute = time.Hour.ToString(CultureInfo.CurrentCulture);

            if (!(EnvironmentHelper.Is24Hours()))
            {
                // On a 12-hour clock, 13–23 become 1–11 and 12 stays 12. For example 15:05 becomes
                // "3:05" with the PM suffix, since 15 is greater than 11.
                timeHourMinute = time.Hour <= 12
                       ? time.Hour.ToString(CultureInfo.CurrentCulture)
                       : (time.Hour - 12).ToString(CultureInfo.CurrentCulture);
                timeSuffix = GenericTranslateManager.Instance.getValueByKey(time.Hour > 11 ? "IDS_BKP_287" : "IDS_BKP_286");

                // Midnight would otherwise show as 0. It becomes 12 with the AM suffix, so 00:30
                // shows as "12:30".
                if (time.Hour == 0)
                {
                    timeHourMinute = "12";
                }
            }

            // Minutes are padded to two digits, so 9:05 does not show as "9:5".
            timeHourMinute = timeHourMinute + ":" + time.Minute.ToString(CultureInfo.CurrentCulture).PadLeft(2, '0');

            // The shared template takes the time as {0} and the suffix as {1}. On a 24-hour clock
            // the suffix is empty.
            return string.Format(GenericTranslateManager.Instance.getValueByKey("IDS_BACK_059"), timeHourMinute, timeSuffix);
        }

        #region ## Open Others View ##
        /// <summary>
        /// Open the Edit User Account View Window
        /// </summary>
        /// <param name="o">User Access</param>
        private static void OpenEditUserAccount(object o)
        {
            CloudBackupUserAccountView view = new CloudBackupUserAccountView();
            view.VM = new CloudBackupUserAccountViewModel(view);
            // The true flag is passed to ChangeSubView. The other screens opened from this view
            // model pass it the same way.
            CloudBackupUserAccountView.ChangeSubView(view, true);

        }

        /// <summary>
        /// Open the Edit Settings User Account View Window
        /// </summary>
        /// <param name="o">User Access</param>
        private static void OpenEditSettingsUserAccount(object o)
        {
            CloudBackupUserAccountSettingsView view = new CloudBackupUserAccountSettingsView();
            view.VM = new CloudBackupUserAccountSettingsViewModel();
            CloudBackupUserAccountSettingsView.ChangeSubView(view, true);
        }

        #region c# code
        /// <summary>
        /// Open Edit CDP Select Data View Window in Frame UserControl
        /// </summary>
        /// <param name="o">User Access</param>
        private static void OpenEditSelectDataCDP(object o)
        {
            // These screens need the current sub view as their parent. If there is none, or it is
            // not a ViewBase, nothing opens.
            ViewBase currentView = ViewBase.CurrentSubView as ViewBase;
            if (currentView == null) return;

            CloudBackupCDPContentViewModel cloudBackupCDPDataSourceVM = new CloudBackupCDPContentViewModel(currentView);

            CloudBackupCDPContentView cloudBackupCDPDataSourceView = new CloudBackupCDPContentView();

            cloudBackupCDPDataSourceView.VM = cloudBackupCDPDataSourceVM;
            CloudBackupCDPContentView.ChangeSubView(cloudBackupCDPDataSourceView, true);
        }

        #endregion

        /// <summary>
        /// Set the state of Cloud Profile (OnlineCDPEnabled)
        /// </summary>
        /// <param name="o">User Access</param>
        private static void EnableDisableCDP(object o)
        {
        }

        /// <summary>
        /// Open the Edit CDP Settings View Window
        /// </summary>
        /// <param name="o">User Access</param>
        private static void OpenEditCDPSettings(object o)
        {
            CloudBackupCDPSettingsView cloudBackupCDPSettingsView = new CloudBackupCDPSettingsView();
            cloudBackupCDPSettingsView.VM = new CloudBackupCDPSettingsViewModel();
            CloudBackupCDPSettingsView.ChangeSubView(cloudBackupCDPSettingsView, true);
        }

        /// <summary>
        /// Open Backup Now View Window in Frame UserControl
        /// </summary>
        /// <param name="o">User Access</param>
        private static void BackupNow(object o)
        {
            ViewBase currentView = ViewBase.CurrentSubView as ViewBase;
            if (currentView == null) return;

            CloudBackupCreateProcessViewModel cloudBackupCreateProcessViewModel = new CloudBackupCreateProcessViewModel(currentView);

            CloudBackupProcessView cloudBackupProcessView = new CloudBackupProcessView();
            
            cloudBackupProcessView.VM = cloudBackupCreateProcessViewModel;
            CloudBackupProcessView.ChangeSubView(cloudBackupProcessView, true);
        }

        /// <summary>
        /// Open Edit Schedule View Window
        /// </summary>
        /// <param name="o">User Access</param>
        private static void OpenScheduledBackupSettings(object o)
        {
            CloudBackupScheduleMainView cloudBackupScheduleMainView = new CloudBackupScheduleMainView();
            cloudBackupScheduleMainView.VM = new CloudBackupScheduleMainViewModel();
            CloudBackupScheduleMainView.ChangeSubView(cloudBackupScheduleMainView, true);
        }

        /// <summary>
        /// Click to open URL Online Backup (Start the internet browser)
        /// </summary>
        /// <param name="o">User Access</param>
        private static void ClickUrl(object o)
        {
            // Formatting a string with no arguments returns it unchanged. If the setting is
            // missing, the Uri constructor throws ArgumentNullException, and a relative or invalid
            // value throws UriFormatException.
            string url = string.Format(ConfigurationManager.AppSettings["OnlineBackupPortal"]);
            STUICore.Core.Helper.OpenUrl(new Uri(url));
                       
        }

        /// <summary>
        /// Open Schedule Select File/Folder in User Account
        /// </summary>
        /// <param name="o">User Access</param>
        private static void OpenEditSelectDataScheduleBackup(object o)
        {
            ViewBase currentView = ViewBase.CurrentSubView as ViewBase;
            if (currentView == null) return;

            CloudBackupScheduleContentViewModel cloudBackupScheduleContentViewModel = new CloudBackupScheduleContentViewModel(currentView);

            CloudBackupScheduleContentView cloudBackupScheduleContentView = new CloudBackupScheduleContentView();

            cloudBackupScheduleContentView.VM = cloudBackupScheduleContentViewModel;
            CloudBackupScheduleContentView.ChangeSubView(cloudBackupScheduleContentView, true);
        }
        #endregion

        #region ## Can Properties ##
        /// <summary>
        /// Decide if its Able to open Edit Schedule Select Data
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanOpenEditSelectDataScheduleBackup(object o)
        {
            return true;
        }

        /// <summary>
        /// Decide if its Able to open Edit Schedule Settings View
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanOpenScheduledBackupSettings(object o)
        {
            return true;
        }

        /// <summary>
        /// Decide if its Able to open Edit User Account View
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanOpenEditUserAccount(object o)
        {
            return true;
        }

        /// <summary>
        /// Decide if its Able to open Personal Settings User Account View
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanOpenEditSettingsUserAccount(object o)
        {
            return true;
        }

        /// <summary>
        /// Decide if its Able to open Edit CDP Select Data View
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanOpenEditSelectDataCdp(object o)
        {
            return true;
        }

        /// <summary>
        /// Decide if its Able to open Edit CDP Settings View
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanOpenEditCdpSettings(object o)
        {
            return true;
        }

        /// <summary>
        /// Decide if its Able to Activate CDP
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanEnableDisableCdp(object o)
        {
            return true;
        }

        /// <summary>
        /// Decide if its Able to Backup Now
        /// </summary>
        /// <param name="o">User Access</param>
        /// <returns>true/false</returns>
        private static bool OnCanBackupNow(object o)
        {
            return true;
        }
        #endregion
      
        #region Scenario Management
        /// <summary>
        /// Declare the possible scenarios on loading the app
        /// </summary>
        /// <returns></returns>
        private List<Scenario> ConstructScenarios()
        {
            return new List<Scenario>()
                             {
                                 new Scenario{Action=1,Checked=true,Label="All good"},
                                 new Scenario{Action=2,Checked=false,Label="Network Down"}   ,
                                 new Scenario{Action=3,Checked=false,Label="No User Account"},
                                 new Scenario{Action=4,Checked=false,Label="No Selected Data (Exclude CDP)"},
                                 new Scenario{Action=5,Checked=false,Label="Network Down And No Selected Data (Exclude CDP)"}
                             };
        }

        /// <summary>
        /// Apply the impact of each scenario
        /// </summary>
        /// <param name="actionType"></param>
        private void InitScenar(int actionType)
        {
            // Cases 1 to 5 match the Action values in ConstructScenarios. Any other value leaves
            // every flag false and both visibilities at their default.
            switch (actionType)
            {
                case 1://Normal execution

                    scenarProfileIsValid = true;
                    scenarCanModifyOnlineSettings = true;
                    ViewNewUserAccountVisibility = Visibility.Collapsed;
                    ViewUserInformationVisibility = Visibility.Visible;
                    UserBtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_OCDP_013");
                    HasAccount = true;

                    break;
                case 2://Network Down
                    scenarProfileIsValid = true;
                    scenarCanModifyOnlineSettings = false;
                    ViewNewUserAccountVisibility = Visibility.Visible;
                    ViewUserInformationVisibility = Visibility.Collapsed;
                    UserBtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_OCDP_013");
                    HasAccount = true;

                    break;
                case 3://No User Account
                    scenarProfileIsValid = false;
                    scenarCanModifyOnlineSettings = true;
                    ViewNewUserAccountVisibility = Visibility.Visible;
                    ViewUserInformationVisibility = Visibility.Collapsed;
                    UserBtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_OCDP_149");
                    HasAccount = false;
                    break;
                // This case never sets ViewUserInformationVisibility, so it keeps its default
                // value.
                case 4://No Selected Data
                    scenarProfileIsValid = false;
                    scenarCanModifyOnlineSettings = true;
                    ViewNewUserAccountVisibility = Visibility.Collapsed;
                    UserBtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_OCDP_013");

                    HasAccount = true;
                    break;
                // Despite the label, this case keeps HasAccount true and uses the same button
                // label as the cases that have an account.
                case 5://No User Account and Network Down
                    scenarProfileIsValid = false;
                    scenarCanModifyOnlineSettings = false;
                    ViewNewUserAccountVisibility = Visibility.Visible;
                    ViewUserInformationVisibility = Visibility.Collapsed;
                    UserBtnLabel = GenericTranslateManager.GetInstance().getValueByKey("IDS_OCDP_013");
                    HasAccount = true;

                    break;
                default:
                    break;
            }

            // The backup now availability depands on some scenario items
            scenarBackupNowIsAllowed = scenarProfileIsValid && scenarCanModifyOnlineSettings;            
        }
        #endregion

        /// <summary>
        /// Method called from the thread pool to refresh the network dependent state
        /// </summary>
        /// <param name="state">Object used for WaitCallBack</param>
        private void bgWorker_DoWork(object state)
        {
            // Runs on a thread pool thread, so all UI work is handed to the dispatcher.
            CNS_NetworkUpdated();
        }

        /// <summary>
        /// Method call when the Network status updated
        /// </summary>
        void CNS_NetworkUpdated()
        {
            // Waits one second on the calling thread pool thread, not on the UI thread, before
            // applying the state.
            Thread.Sleep(1000);
            // Application.Current can be null during shutdown or outside a WPF application. In
            // that case the update is dropped.
            if (Application.Current != null)
            {

                // Dependency properties must be set on the thread that owns them, which is why the
                // setters run inside this dispatcher call.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    BackupNowIsAllowed = scenarBackupNowIsAllowed;
                    ProfileIsValid = scenarProfileIsValid;
                    CanModifyOnlineSettings = scenarCanModifyOnlineSettings;

                    // CanModifyOnlineSettings and ProfileIsValid already notify as dependency
                    // properties. BackupNowIsAllowed only gets its notification from the explicit
                    // call below.
                    OnPropertyChanged("CanModifyOnlineSettings");
                    OnPropertyChanged("ProfileIsValid");
                    OnPropertyChanged("BackupNowIsAllowed");
                }), global::System.Windows.Threading.DispatcherPriority.Background, null);
            }   
        }

        #region Calcul of Summary Backup and CDP and Data Storage Information

        /// <summary>
        /// Method called to update info in ToolTips
        /// </summary>
        /// <param name="state">Object used for WaitCallBack</param>
        private void UpdateToolTipInfo(object state)
        {
            //update Data Storage graphic info
            PrsterDataInfo = new OnlineDataStorageInfo("UserAccountTest",
                                                       5 * 1000000,
                                                       15 * 1000000,
                                                       UserAccountStatusType.Active,
                                                       new DateTime(2012, 10, 10),
                                                       DateTime.Now, true);

            //update History graphic info
            PrsterBackupHistory = new CollectionOnlineBackupHistory();
            // The history entries use fixed numbers in the order given.
            PrsterBackupHistory.Add(new OnlineBackupHistory(10, 150, new DateTime(2012, 10, 10)));
            PrsterBackupHistory.Add(new OnlineBackupHistory(40, 50 * 1000, new DateTime(2012, 10, 11)));
            PrsterBackupHistory.Add(new OnlineBackupHistory(40 * 100, 180 * 1000, new DateTime(2012, 10, 12)));
            PrsterBackupHistory.Add(new OnlineBackupHistory(150, 300 * 1000, new DateTime(2012, 10, 13)));

            //View
            OnPropertyChanged("PrsterDataInfo");
            // This is raised from a thread pool thread, so the bindings receive the notification
            // off the UI thread.
            OnPropertyChanged("PrsterBackupHistory");
        }

        /// <summary>
        /// Recalcul the summary backup info
        /// </summary>
        private void SummaryCloudBackupScheduleInfo()
        {
            // A missing profile or schedule shows the same text as a disabled schedule.
            if (currentCloudProfile != null && currentCloudProfile.SchedulerInfo != null)
            {
                SummaryCloudBackupSchedule = RenderSchedule(currentCloudProfile.SchedulerInfo);
            }
            else
            {
                SummaryCloudBackupSchedule = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");// Scheduling is not Enabled
            }
            //View
            OnPropertyChanged("SummaryCloudBackupSchedule");
        }

        /// <summary>
        /// Recalcul the summary backup cdp
        /// </summary>
        void SummaryCloudCdpScheduleInfo()
        {
            if (onlineCdpEnabled)
            {
                // If CDP is enabled but there is no profile or schedule, the previous summary
                // stays unchanged, but the notification is still raised.
                if (currentCloudProfile != null && currentCloudProfile.SchedulerInfo != null)
                {
                    // Online CDP Enabled 
                    SummaryCDPSchedule = RenderSchedulerInfoProfile(currentCloudProfile);
                }
            }
            else
            {
                SummaryCDPSchedule = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");// Scheduling is not Enabled
            }
            //View
            OnPropertyChanged("SummaryCDPSchedule");
        }
        #endregion

        /// <summary>
        /// The section to close all services properly
        /// </summary>
        /// <param name="state">status of the object</param>
        private void Close(object state)
        {
            // CNS is never assigned in this class, so it stays null and this check skips the stop
            // call.
            if (CNS != null)
            {
                // unregister the Disconect/connect callback
                CNS.StopNetworkCheck();
            }
        }

        /// <summary>
        /// The 'CanModifyOnlineSettings' dependency property
        /// </summary>
        private static readonly DependencyProperty CanModifyOnlineSettingsProperty =
            DependencyProperty.Register("CanModifyOnlineSettings", typeof(bool), typeof(CloudBackupMainViewModel));

        /// <summary>
        /// The 'ProfileIsValid' dependency property
        /// </summary>
        private static readonly DependencyProperty ProfileIsValidProperty =
            DependencyProperty.Register("ProfileIsValid", typeof(bool), typeof(CloudBackupMainViewModel));

        /// <summary>
        /// Update the content of all info in cloud backup main view
        /// </summary>
        public override void RefreshDataContent()
        {
            // Runs at the same time as the rest of this method, so the storage and history data
            // may arrive after the summaries.
            ThreadPool.QueueUserWorkItem(UpdateToolTipInfo);

            // Must load before the two summary steps, which both read currentCloudProfile.
            currentCloudProfile = CloudProfileManagement.LoadProfileInfo();
            
            SummaryCloudBackupScheduleInfo();
            
            SummaryCloudCdpScheduleInfo();

            // Queued last, so the staged scenario flags are applied after the summaries are built.
            ThreadPool.QueueUserWorkItem(bgWorker_DoWork);
        }

        /// <summary>
        /// Clear events to find the write view
        /// </summary>
        public override void ClearEvent()
        {
            // Stops the network check on a thread pool thread, so this method returns before the
            // stop finishes.
            ThreadPool.QueueUserWorkItem(Close);
        }

        private static void UpdateInfo(object o)
        {
            
        }
    }
}
