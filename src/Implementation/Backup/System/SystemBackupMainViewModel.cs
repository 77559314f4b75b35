/*
 * Drives the system backup main screen: on construction it shows a modal scenario picker, sets
 * IsUpgraded from the chosen scenario, then fills the last-backup, next-backup and schedule texts
 * from SchedulerManagement.LoadSchedulerInfo, and fills a fixed list of three exclusion labels.
 * RenderProfile sends the scheduler data through RenderSchedule, RenderDay and RenderHour, which
 * build localized strings from GenericTranslateManager keys. Each bound command swaps in a newly
 * built view and view model. The edit and create commands go through ViewBase.ChangeSubView, and
 * the back command goes through AnimationHelper on the main window placeholder. Bound state is
 * exposed through properties that raise change notifications.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DbrResources;
using STUICore.Backup.Common;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using ViewBase = STUIMvvmCommon.View.ViewBase;
using STUIMvvmCommon.ViewModel;
using BelmeRa.Implementation.Scenarios;
using STUIViews;
using STUIViews.Backup.SystemBackup;
using STUIViews.Common.Backup;
using STUIViews.Scenario;
using TranslateFrmk;

#endregion

namespace BelmeRa.Implementation.Backup.System
{
    /// <summary>
    /// This class represents the ViewModel used to handle the UI of the backup main screen
    /// </summary>
    internal class SystemBackupMainViewModel : ViewModelBase
    {
        #region Attributes

        /// <summary>
        /// Backing field for IsUpgraded, set through the property by InitScenar once a scenario has
        /// been chosen.
        /// </summary>
        private bool isUpgraded;
        private BkpDrvInfo _fsbDrive;
        private bool _isLocationMissing;
        private string _lastbackup;
        private string _nextbackup;
        private string _currentSchedule;
        /// <summary>
        /// Backing field for Exclusions. RenderExclusions replaces the whole collection, so
        /// bindings follow the new instance through the Exclusions change notification.
        /// </summary>
        private ObservableCollection<StringWrapper> _exclusions;
        private bool _isLoadingDrive;

        #endregion Attributes

        #region Bindable Attributes

        /// <summary>
        /// Each setter below stores the value and raises OnPropertyChanged with the property's own
        /// name, even when the value is unchanged. That string must match the property name or
        /// bound controls stop updating.
        /// </summary>
        public bool IsUpgraded
        {
            get { return isUpgraded; }
            set
            {
                isUpgraded = value;
                OnPropertyChanged("IsUpgraded");
            }
        }

        public BkpDrvInfo FsbDrive
        {
            get { return _fsbDrive; }
            set
            {
                _fsbDrive = value;
                OnPropertyChanged("FsbDrive");
            }
        }

        public bool IsLocationMissing
        {
            get { return _isLocationMissing; }
            set
            {
                _isLocationMissing = value;
                OnPropertyChanged("IsLocationMissing");
            }
        }

        public string LastBackup
        {
            get { return _lastbackup; }
            set
            {
                _lastbackup = value;
                OnPropertyChanged("LastBackup");
            }
        }

        public string NextBackup
        {
            get { return _nextbackup; }
            set
            {
                _nextbackup = value;
                OnPropertyChanged("NextBackup");
            }
        }

        public string CurrentSchedule
        {
            get { return _currentSchedule; }
            set
            {
                _currentSchedule = value;
                OnPropertyChanged("CurrentSchedule");
            }
        }

        public ObservableCollection<StringWrapper> Exclusions
        {
            get { return _exclusions; }
            set
            {
                _exclusions = value;
                OnPropertyChanged("Exclusions");
            }
        }

        public bool IsLoadingDrive
        {
            get { return _isLoadingDrive; }
            set
            {
                _isLoadingDrive = value;
                OnPropertyChanged("IsLoadingDrive");
            }
        }

        // ***** Bindable Commands ***** //

        public ICommand OpenEditExclusionCommand { get; set; }
        public ICommand OpenEditFrequencyCommand { get; set; }
        public ICommand OpenEditLocationCommand { get; set; }
        public ICommand OpenBackCommand { get; set; }
        public ICommand OpenCreateCommand { get; set; }

        #endregion Bindable Attributes

        #region Scenarios

        /// <summary>
        /// Contructor of the scenarios list
        /// </summary>
        /// <returns>the list containing all the scenarios</returns>
        private List<Scenario> ConstructScenarios()
        {
            // Action values are the codes InitScenar switches on. The first entry is marked
            // Checked and the second is not.
            List<Scenario> result = new List<Scenario>
                                        {
                                            new Scenario
                                                {
                                                    Action = 1,
                                                    Checked = true,
                                                    Label = "Upgrade view"
                                                },
                                            new Scenario
                                                {
                                                    Action = 2,
                                                    Checked = false,
                                                    Label = "Not Upgrade view"
                                                }
                                        };
            return result;
        }

        /// <summary>
        /// Initializes the scenario for the ViewModel
        /// </summary>
        /// <param name="ActionType">The scenario</param>
        private void InitScenar(int ActionType)
        {
            // Maps the scenario code to IsUpgraded. Any code other than 2, including unknown ones,
            // gives the upgraded view.
            switch (ActionType)
            {
                case 1:// Upgrade view

                    IsUpgraded = true;
                    break;
                case 2:// not upgrade view

                    IsUpgraded = false;
                    break;
                default:
                    IsUpgraded = true;
                    break;
            }
        }

        /// <summary>
        /// Contains the selected scenario for the generation of mock method calls
        /// </summary>
        private readonly Scenario _scenar;

        #endregion Scenarios

        #region Constructors

        /// <summary>
        /// Order matters here: the scenario dialog must close before _scenar is read, and
        /// Exclusions must exist before RenderExclusions clears it.
        /// </summary>
        public SystemBackupMainViewModel()
        {
            ScenarioViewModel scenarioVm;
            // Fixed drive description shown on the screen. Nothing in this class changes it
            // afterwards.
            FsbDrive = new BkpDrvInfo
                           {
                               DriveLetter = "C:",
                               DriveName = "TheMasterDisk",
                               FreeSpace = 42,
                               IsMasterDisk = true,
                               TotalSpace = 4200000,
                               Type = DriveTypeEnum.Fixed
                           };
            IsLocationMissing = false;
            IsLoadingDrive = false;
            // The CanExecute handlers all return true, so none of these commands is ever disabled
            // by its own state.
            OpenEditExclusionCommand = new DelegateCommand<object>(OpenEditExclusion, OnCanOpenEditExclusion);
            OpenEditFrequencyCommand = new DelegateCommand<object>(OpenEditFrequency, OnCanOpenEditFrequency);
            OpenEditLocationCommand = new DelegateCommand<object>(OpenEditLocation, OnCanOpenEditLocation);
            OpenCreateCommand = new DelegateCommand<object>(OpenCreate, OnCanCreate);
            OpenBackCommand = new DelegateCommand<object>(OpenBack, OnCanOpenBack);
            scenarioVm = new ScenarioViewModel();
            var view = new ScenariosMainView();
            // Closing the dialog from the scenario view model's RequestClose event is what lets
            // ShowDialog return.
            scenarioVm.RequestClose += (e, o) => view.Close();
            scenarioVm.Scenarios = ConstructScenarios();
            view.VM = scenarioVm;
            // ShowDialog blocks until the scenario window closes, so the constructor waits here
            // for a scenario to be picked.
            view.ShowDialog();
            _scenar = scenarioVm.Scenario;
            // Must follow the dialog, because the scenario's Action is only known once the dialog
            // has closed.
            InitScenar(_scenar.Action);
            // Created empty here because RenderExclusions calls Clear on it first and would throw
            // on null.
            Exclusions = new ObservableCollection<StringWrapper>();
            RenderProfile();
            RenderExclusions();
        }

        #endregion Contructors

        #region RenderProfile

        private void RenderProfile()
        {
            // A null result is handled below: last and next backup fall back to their own fallback
            // texts, and RenderSchedule returns its own fallback.
            SchedulerInfo sInfo = SchedulerManagement.LoadSchedulerInfo();
            // DateTime.MinValue stands for no completed backup, and gets the same text as a
            // missing scheduler.
            if (sInfo == null || sInfo.Last == DateTime.MinValue)
            {
                LastBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_044");
            }
            else
            {
                // The IDS_BACK_047 template is formatted with the short date and the RenderHour
                // text as its two arguments. The same template is used for the next backup.
                LastBackup =
                    String.Format(GenericTranslateManager.Instance.getValueByKey("IDS_BACK_047"),
                                  sInfo.Last.ToShortDateString(), RenderHour(sInfo.Last.Hour, sInfo.Last.Minute));
            }

            // A schedule type of Never shows the fallback text even if Next holds a real date.
            if (sInfo == null || sInfo.Type == ScheduleType.Never || sInfo.Next == DateTime.MinValue)
            {
                NextBackup = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_045");
            }
            else
            {
                NextBackup =
                    String.Format(GenericTranslateManager.Instance.getValueByKey("IDS_BACK_047"),
                                  sInfo.Next.ToShortDateString(), RenderHour(sInfo.Next.Hour, sInfo.Next.Minute));
            }

            CurrentSchedule = RenderSchedule(sInfo);
        }

        private void RenderExclusions()
        {
            // Empties the current collection before a new one replaces it, so any view still
            // holding the old instance sees it empty.
            Exclusions.Clear();

            string picturesLabel = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_010");
            string musicLabel = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_011");
            string moviesLabel = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_012");
            // Three localized labels in a fixed order: pictures, music, movies.
            Exclusions = new ObservableCollection<StringWrapper>
                                       {
                                           new StringWrapper {Value = picturesLabel},
                                           new StringWrapper {Value = musicLabel},
                                           new StringWrapper {Value = moviesLabel}
                                       };
        }

        private static string RenderSchedule(SchedulerInfo schedulerInfo)
        {
            // A null scheduler gives the same text as ScheduleType.Never.
            if (schedulerInfo == null) return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");

            string frequency = string.Empty;

            // Keys 1 to 7 map schedulerInfo.Day to a localized day name, used only in the weekly
            // case.
            var dayLabels = new Dictionary<int, string>
                                {
                                    {1, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_084")},
                                    {2, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_085")},
                                    {3, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_086")},
                                    {4, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_087")},
                                    {5, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_088")},
                                    {6, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_089")},
                                    {7, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_090")}
                                };

            var dailyLabel = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_056");
            var weeklyLabel = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_057");
            var monthlyLabel = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_058");

            switch (schedulerInfo.Type)
            {
                case ScheduleType.Never:
                    frequency = GenericTranslateManager.Instance.getValueByKey("IDS_BACK_046");
                    break;

                // OnHS leaves frequency as the empty string, as does any type not listed in this
                // switch.
                case ScheduleType.OnHS:
                    break;

                case ScheduleType.Daily:
                    frequency = String.Format(dailyLabel, RenderHour(schedulerInfo.Time));
                    break;

                case ScheduleType.Weekly:
                    string day = string.Empty;
                    // A Day outside 1 to 7 leaves the day name empty instead of throwing on the
                    // dictionary lookup.
                    if (dayLabels.ContainsKey(schedulerInfo.Day))
                    {
                        day = dayLabels[schedulerInfo.Day];
                    }
                    frequency = String.Format(weeklyLabel,
                                                 day,
                                                 RenderHour(schedulerInfo.Time));
                    break;

                case ScheduleType.Monthly:
                    // Monthly text carries only the ordinal day from RenderDay, with no time.
                    frequency = String.Format(monthlyLabel, RenderDay(schedulerInfo));
                    break;
            }

            return frequency;
        }

        /// <summary>
        /// The day of the month with its ordinal suffix, so 1 gives "1st" and 15 gives "15th".
        /// </summary>
        private static string RenderDay(SchedulerInfo schedulerInfo)
        {
            // Only 1, 2, 3, 21, 22 and 23 change the suffix, so 11, 12 and 13 keep th, giving
            // 12th.
            string suffix = "th";
            switch (schedulerInfo.Day)
            {
                case 1:
                case 21:
                    suffix = "st";
                    break;

                case 2:
                case 22:
                    suffix = "nd";
                    break;

                case 3:
                case 23:
                    suffix = "rd";
                    break;
            }
            return String.Format(global::System.Globalization.CultureInfo.CurrentCulture, "{0}{1}", schedulerInfo.Day, suffix);
        }

        private static string RenderHour(DateTime time)
        {
            // Uses only the hour and minute of the given time. The date part is ignored.
            return RenderHour(time.Hour, time.Minute);
        }

        private static string RenderHour(int hour, int minute)
        {
            DateTime now = DateTime.Now;
            // Today's date only serves as a carrier. The hour must be 0 to 23 and the minute 0 to
            // 59, or the DateTime constructor throws ArgumentOutOfRangeException.
            var time = new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);
            string hourString = time.Hour.ToString(global::System.Globalization.CultureInfo.CurrentCulture);
            string period = String.Empty;
            // Worked examples in 12-hour mode: 13:05 gives hour 1 with the IDS_BKP_287 period,
            // 0:30 gives 0 and then 12 with the IDS_BKP_286 period, and 12:00 stays 12 with
            // IDS_BKP_287.
            if (!STUICore.Core.EnvironmentHelper.Is24Hours())
            {
                hourString = time.Hour <= 12
                                 ? time.Hour.ToString()
                                 : (time.Hour - 12).ToString();
                period = GenericTranslateManager.Instance.getValueByKey(time.Hour > 11 ? "IDS_BKP_287" : "IDS_BKP_286");
                if (time.Hour == 0) hourString = "12";
            }
            // Minutes are padded to two digits, so 7 becomes 07. In 24-hour mode the period stays
            // empty but is still passed to the IDS_BACK_059 template.
            hourString = hourString + ":" + time.Minute.ToString(global::System.Globalization.CultureInfo.CurrentCulture).PadLeft(2, '0');
            return String.Format(
                GenericTranslateManager.Instance.getValueByKey("IDS_BACK_059"), hourString, period);
        }

        #endregion RenderProfile

        #region Commands CanExecute

        /// <summary>
        /// Each edit and create handler builds a fresh view and view model and hands them to
        /// ViewBase.ChangeSubView. Nothing from this view model is passed on.
        /// </summary>
        private void OpenEditExclusion(object o)
        {
            var exclusionsView = new ExclusionsView();
            exclusionsView.VM = new ExclusionsViewModel();
            ViewBase.ChangeSubView(exclusionsView);
        }

        private static bool OnCanOpenEditExclusion(object o)
        {
            return true;
        }

        private void OpenEditFrequency(object o)
        {
            var frequencyView = new FrequencyView();
            frequencyView.VM = new FrequencyViewModel();
            ViewBase.ChangeSubView(frequencyView);
        }

        private static bool OnCanOpenEditFrequency(object o)
        {
            return true;
        }

        private void OpenEditLocation(object o)
        {
            var locationView = new LocationView();
            locationView.VM = new LocationViewModel();
            ViewBase.ChangeSubView(locationView);
        }

        private static bool OnCanOpenEditLocation(object o)
        {
            return true;
        }

        private void OpenCreate(object o)
        {
            var createView = new BackupProcessView();
            createView.VM = new CreateProcessViewModel();
            ViewBase.ChangeSubView(createView);
        }

        private static bool OnCanCreate(object o)
        {
            return true;
        }

        private void OpenBack(object o)
        {
            // Unlike the other handlers, going back replaces the main window placeholder's content
            // with a new Home view through AnimationHelper, not through ViewBase.ChangeSubView.
            ContentControl placeHolder = MainWindow.GetInstance().Placeholder;
            var view = new Home {VM = new HomeViewModel()};
            AnimationHelper.ChangeView(placeHolder, view);
        }

        private static bool OnCanOpenBack(object o)
        {
            return true;
        }

        #endregion
    }
}
