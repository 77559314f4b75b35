namespace BelmeRa.Implementation.Backup.Data {
    using global::System.Windows.Input;
    using global::System.Windows.Controls;

    using STUIMvvmCommon.ViewModel;
    using STUIMvvmCommon.View;
    using STUIViews;
    using STUIViews.Backup.DataBackup;
    using STUIViews.Backup.LocalDataBackup;
    using STUIViews.Common.Backup;
    using STUICore.Backup.DataBackup;
    using global::System.Collections.ObjectModel;
    using global::System.Collections.Generic;
    using global::System.IO;
    using STUICore.Backup.Common;
    using global::System;
    using STUIViewModels;
    using STUIMvvmCommon.Service;
    using global::System.Globalization;
    using STUICore.Core;
    using DbrResources;

    using TranslateFrmk;

    using ViewBase = STUIMvvmCommon.View.ViewBase;
    /// <summary>
    /// Manages the data displayed
    /// </summary>
    internal class DataBackupMainViewModel : ViewModelBase {

        private bool _isLocationMissing;
        private bool _isSchedulingAllowed;
        private string _lastbackup;
        private string _nextbackup;
        private string _currentSchedule;
        private ObservableCollection<StringWrapper> _backupContent;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is showing error customized message.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is showing error message; otherwise, <c>false</c>.
        /// </value>
        public bool IsLocationMissing {
            get { return _isLocationMissing; }

            set {
                _isLocationMissing = value;
                OnPropertyChanged("IsLocationMissing");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is scheduling allowed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is scheduling allowed; otherwise, <c>false</c>.
        /// </value>
        public bool IsSchedulingAllowed {
            get { return _isSchedulingAllowed; }

            set {
                _isSchedulingAllowed = value;
                OnPropertyChanged("IsSchedulingAllowed");
            }
        }

        /// <summary>
        /// Gets or sets the last backup.
        /// </summary>
        /// <value>
        /// The last backup.
        /// </value>
        public string LastBackup {
            get { return _lastbackup; }

            set {
                _lastbackup = value;
                OnPropertyChanged("LastBackup");
            }
        }

        /// <summary>
        /// Gets or sets the next backup.
        /// </summary>
        /// <value>
        /// The next backup.
        /// </value>
        public string NextBackup {
            get { return _nextbackup; }

            set {
                _nextbackup = value;
                OnPropertyChanged("NextBackup");
            }
        }

        /// <summary>
        /// Gets or sets the current schedule.
        /// </summary>
        /// <value>
        /// The current schedule.
        /// </value>
        public string CurrentSchedule {
            get { return _currentSchedule; }

            set {
                _currentSchedule = value;
                OnPropertyChanged("CurrentSchedule");
            }
        }

        /// <summary>
        /// Gets or sets the backup content.
        /// </summary>
        /// <value>
        /// The backup content.
        /// </value>
        public ObservableCollection<StringWrapper> BackupContent {
            get { return _backupContent; }

            set {
                _backupContent = value;
                OnPropertyChanged("BackupContent");
            }
        }

        /// <summary>
        /// Gets the open edit content command.
        /// </summary>
        /// <value>
        /// The open edit content command.
        /// </value>
        public ICommand OpenEditContentCommand { get; private set; }
        public ICommand OpenEditFrequencyCommand { get; private set; }
        public ICommand OpenEditLocationCommand { get; private set; }
        public ICommand OpenBackCommand { get; private set; }
        public ICommand OpenCreateCommand { get; private set; }
        public ICommand GoBackCommand { get; private set; }

        private ProfileInfo _profileInfo;
        public ProfileInfo ProfileInfo {
            get { return _profileInfo; }
            set { 
                _profileInfo = value;
                OnPropertyChanged("ProfileInfo");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataBackupMainViewModel"/> class.
        /// </summary>
        public DataBackupMainViewModel() {
            // Open Content
            OpenEditContentCommand = new DelegateCommand<Object>(OpenEditExclusion, OnCanOpenEditExclusion);
            OpenEditFrequencyCommand = new DelegateCommand<Object>(OpenEditFrequency, OnCanOpenEditFrequency);
            OpenEditLocationCommand = new DelegateCommand<Object>(OpenEditLocation, OnCanOpenEditLocation);
            OpenCreateCommand = new DelegateCommand<Object>(OpenCreate, OnCanCreate);
            OpenBackCommand = new DelegateCommand<Object>(OpenBack, OnCanOpenBack);
            GoBackCommand = new DelegateCommand<Object>(GoBack, OnCanGoBack);
            this.BackupContent = new ObservableCollection<StringWrapper>();
            IsLocationMissing = true;
            IsSchedulingAllowed = true;
            RenderProfile();
        }

        /// <summary>
        /// Renders the profile.
        /// </summary>
        private void RenderProfile() {
            // The profile is built in place with fixed values rather than loaded, so the null
            // branches below are not reached from this method.
            var fileSystemInfos = new List<FileSystemInfo>
                                      {
                                          new FileInfo("poney.txt"),
                                      };

            ProfileInfo = new ProfileInfo {
                ArchiveName = "ArchiveName",
                DestinationFolder = @"C:\Poney\DestinationFolder",
                IsAudio =  true,
                IsDocument = true,
                IsEmail = true,
                IsFinancial = true,
                IsPicture = true,
                IsSpecific = true,
                IsVideo = true,
                ProfileName = "MyProfilName",
                ProfileFilePath = @"C:\Poney\ProfilPath",
                ListFiles = fileSystemInfos,
                SchedulerInfo = new SchedulerInfo()
            };

            SchedulerInfo schedulerInfo = null;

            // When there is no profile, both last and next show their "none" labels, and
            // RenderSchedule receives null.
            if (ProfileInfo == null) {
                LastBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_044");
                NextBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_045");
            } else {
                schedulerInfo = ProfileInfo.SchedulerInfo;

                // DateTime.MinValue marks a time that was never set. A default SchedulerInfo
                // leaves Last at MinValue, so this branch is taken for the profile built above.
                if (schedulerInfo == null || schedulerInfo.Last == DateTime.MinValue) {
                    LastBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_044");
                } else {
                    LastBackup = String.Format(GenericTranslateManager.Instance.getValueByKey("IDS_BACK_047"), schedulerInfo.Last.ToShortDateString(), RenderHour(schedulerInfo.Last.Hour, schedulerInfo.Last.Minute));
                }

                // There is no next time when the schedule type is Nothing, even if Next holds a
                // date.
                if (schedulerInfo == null || schedulerInfo.Type == ScheduleType.Nothing || schedulerInfo.Next == DateTime.MinValue) {
                    NextBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_045");
                } else {
                    NextBackup = String.Format(GenericTranslateManager.Instance.getValueByKey("IDS_BACK_047"), schedulerInfo.Next.ToShortDateString(), RenderHour(schedulerInfo.Next.Hour, schedulerInfo.Next.Minute));
                }
            }

            // schedulerInfo is still null when ProfileInfo is null, and RenderSchedule handles
            // that case.
            CurrentSchedule = RenderSchedule(schedulerInfo);
            RenderContent();
        }

        /// <summary>
        /// Renders the content.
        /// </summary>
        private void RenderContent() {

            // The bound collection is cleared first and then replaced by toApply. Bindings to the
            // old instance see it empty, while bindings to the property receive the new one.
            this.BackupContent.Clear();

            ObservableCollection<StringWrapper> toApply = new ObservableCollection<StringWrapper>();

            if (ProfileInfo != null) {
                if (ProfileInfo.IsPicture) {
                    toApply.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_010") });
                }

                if (ProfileInfo.IsAudio) {
                    toApply.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_011") });
                }

                if (ProfileInfo.IsVideo) {
                    toApply.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_012") });
                }

                if (ProfileInfo.IsDocument) {
                    toApply.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_048") });
                }

                if (ProfileInfo.IsEmail) {
                    toApply.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_063") });
                }

                if (ProfileInfo.IsFinancial) {
                    toApply.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_064") });
                }

                // ListFiles must not be null here, or Count throws.
                if (ProfileInfo.ListFiles.Count > 0) {
                    toApply.Add(new StringWrapper { Value = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_065") });
                }
            }

            // A placeholder entry keeps the list from rendering empty when no category is
            // selected.
            if (toApply.Count == 0) {
                toApply.Add(new StringWrapper { Value = "None" });
            }

            BackupContent = toApply;
        }

        /// <summary>
        /// Renders the schedule.
        /// </summary>
        /// <param name="schedulerInfo">The scheduler info.</param>
        /// <returns></returns>
        public static string RenderSchedule(SchedulerInfo schedulerInfo) {
            // A null schedule renders the same label as ScheduleType.Nothing.
            if (schedulerInfo == null) {
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
            }

            string label = string.Empty;

            // This maps Day 1 to 7 to weekday labels for weekly schedules. A value outside 1 to 7
            // leaves the day blank rather than throwing.
            Dictionary<int, string> dayLabels = new Dictionary<int, string>() {
                {1, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_084") },
                {2, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_085") },
                {3, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_086") },
                {4, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_087") },
                {5, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_088") },
                {6, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_089") },
                {7, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_090") },
            };

            string dailyLabel = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_056");
            string weekly = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_057");
            string monthly = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_058");

            switch (schedulerInfo.Type) {
                case ScheduleType.Nothing:
                    label = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
                    break;
                case ScheduleType.Daily:
                    // Daily schedules use the format string held in dailyLabel, filled with the time
                    // only.
                    label = String.Format(dailyLabel, RenderHour(schedulerInfo.Time));
                    break;
                case ScheduleType.Weekly:
                    string dayUsed = string.Empty;
                    if (dayLabels.ContainsKey(schedulerInfo.Day)) dayUsed = dayLabels[schedulerInfo.Day];
                    label = String.Format(weekly, dayUsed, RenderHour(schedulerInfo.Time));
                    break;
                // The monthly label shows only the day of the month. The time is not included.
                case ScheduleType.Monthly:
                    label = String.Format(monthly, RenderDay(schedulerInfo));
                    break;
            }

            return label;
        }

        /// <summary>
        /// Renders the day.
        /// </summary>
        /// <param name="schedulerInfo">The scheduler info.</param>
        /// <returns></returns>
        private static string RenderDay(SchedulerInfo schedulerInfo) {
            // Suffixes are returned as HTML sup markup. Only 1, 2 and 3 get special suffixes, so
            // for example 21 renders as "21<sup>th</sup>" and 22 as "22<sup>th</sup>".
            switch (schedulerInfo.Day) {
                case 1:
                    return "1" + "<sup>er</sup>";
                case 2:
                    return "2" + "<sup>nd</sup>";
                case 3:
                    return "3" + "<sup>rd</sup>";
                default:
                    return string.Format(CultureInfo.CurrentCulture, "{0}{1}", schedulerInfo.Day, "<sup>th</sup>");
            }
        }

        /// <summary>
        /// Renders the hour.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns></returns>
        private static string RenderHour(DateTime time) {
            return RenderHour(time.Hour, time.Minute);
        }

        private static string RenderHour(int hour, int minute) {

            DateTime now = DateTime.Now;
            // Today's date is used only to carry hour and minute. Out-of-range values (hour not in
            // 0 to 23, minute not in 0 to 59) throw ArgumentOutOfRangeException.
            DateTime t = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);
            string period = string.Empty;
            string timeText;
            string hourString = t.Hour.ToString(CultureInfo.CurrentCulture);
            if (!EnvironmentHelper.Is24Hours()) {
                // In the 12-hour format, for example, 0 becomes "12" with the first marker, 12
                // stays "12" with the second marker, and 13 becomes "1" with the second marker.
                hourString = (t.Hour > 12 ? (t.Hour - 12) : t.Hour).ToString(CultureInfo.CurrentCulture);
                period = GenericTranslateManager.Instance.getValueByKey(t.Hour > 11 ? "IDS_BKP_287" : "IDS_BKP_286");
                if (t.Hour == 0) {
                    hourString = "12";
                }
            }
            // Minutes are zero-padded to two digits, so 9:05 renders as "9:05" and not "9:5".
            timeText = hourString + ":" + t.Minute.ToString(CultureInfo.CurrentCulture).PadLeft(2, '0');
            // In 24-hour mode period stays empty, so the format's second placeholder receives an empty
            // string.
            return string.Format(CultureInfo.CurrentCulture, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_059"), timeText, period);
        }

        /// <summary>
        /// Opens the edit exclusion.
        /// </summary>
        /// <param name="o">The o.</param>
        private void OpenEditExclusion(object o) {
            DataBackupContentView view = new DataBackupContentView();
            view.VM = new ContentViewModel();
            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// Can open the edit exclusion.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        private static bool OnCanOpenEditExclusion(object o) { return true; }

        /// <summary>
        /// Opens the edit frequency.
        /// </summary>
        /// <param name="o">The o.</param>
        private void OpenEditFrequency(object o) {
            FrequencyView view = new FrequencyView();
            view.VM = new FrequencyViewModel();
            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// Can open the edit frequency.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        private static bool OnCanOpenEditFrequency(object o) { return true; }

        /// <summary>
        /// Opens the edit location.
        /// </summary>
        /// <param name="o">The o.</param>
        private void OpenEditLocation(object o) {
            // The dialog is disposed when the block exits, whatever the result.
            using (syrevanFolderBrowserDialog folderBrowserDialog = new syrevanFolderBrowserDialog(global::System.Windows.Application.Current.MainWindow, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_066"))) {
                bool? result = folderBrowserDialog.ShowDialog();

                // A cancel or a null result leaves the profile untouched.
                if (result.HasValue && result.Value) {
                    ProfileInfo.DestinationFolder = folderBrowserDialog.SelectedPath;
                    ProfileManagement.SaveProfileInfo(ProfileInfo);
                    // Reassigning the same instance raises PropertyChanged, so bindings pick up
                    // the new DestinationFolder.
                    ProfileInfo = ProfileInfo;
                }
            }
        }

        /// <summary>
        /// Can open the edit location.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        private static bool OnCanOpenEditLocation(object o) { return true; }

        /// <summary>
        /// Opens the create.
        /// </summary>
        /// <param name="o">The o.</param>
        private void OpenCreate(object o) {
            BackupProcessView view = new BackupProcessView();
            // No target view is passed here, so the process screen ends through GoToHome and
            // ReturnToBackView is not used on this path.
            view.VM = new CreateProcessViewModel();
            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// Can open the create.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        private static bool OnCanCreate(object o) { return true; }

        /// <summary>
        /// Opens back.
        /// </summary>
        /// <param name="o">The o.</param>
        private void OpenBack(object o) {
            // This replaces the whole main placeholder rather than only the sub-view, using a
            // slide-from-bottom transition.
            ContentControl view = MainWindow.GetInstance().Placeholder;
            Home home = new Home();
            home.VM = new HomeViewModel();
            AnimationHelper.ChangeView(view, home, true, AnimationHelper.TransitionChoose.SlideFromBottom);
        }

        /// <summary>
        /// Can open back.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        private static bool OnCanOpenBack(object o) { return true; }
        /// <summary>
        /// Goes back.
        /// </summary>
        /// <param name="o">The o.</param>
        private void GoBack(object o) {
            LocalDataBackupMainView view = new LocalDataBackupMainView();
            view.VM = new LocalDataBackupMainViewModel();
            ViewBase.ChangeSubView(view, true);
        }

        /// <summary>
        /// Can go back.
        /// </summary>
        /// <param name="o">The o.</param>
        /// <returns></returns>
        private static bool OnCanGoBack(object o) { return true; }
    }
}
