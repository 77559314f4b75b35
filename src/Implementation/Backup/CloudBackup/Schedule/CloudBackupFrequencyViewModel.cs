/*
 * Backs a screen that edits the cloud backup schedule kept in the saved profile: whether it runs,
 * how often (daily, weekly, monthly), on which day and at what time. The constructor builds the
 * shared frequency and day lists and sets the time bounds for the clock mode. It then loads the
 * profile's SchedulerInfo into Schedule, which every later property reads and writes directly.
 * Hour, Minute and IsPm all pass through UpdateScheduledTime, which rebuilds Schedule.Time in
 * 24-hour form, while changing ScheduleType swaps the day list and resets the day.
 * ValidateScheduleCommand writes Schedule into a freshly loaded profile and changes view;
 * CancelScheduleCommand leaves without saving.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using STCommonData.Context;
using STUICore;
using STUICore.Backup.Cloud;
using STUICore.Backup.Common;
using STUICore.Core;
using STUIMvvmCommon.Service;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.CloudBackup.Schedule;
using TranslateFrmk;
using STUIViews.Backup.CloudBackup;
using MessageBoxButton = STUIMvvmCommon.Service.MessageBoxButton;
using MessageBoxResult = STUIMvvmCommon.Service.MessageBoxResult;

namespace BelmeRa.Implementation.Backup.CloudBackup.Schedule

{
    public class CloudBackupFrequencyViewModel : ViewModelBase
    {
        #region Attributes

        /// <summary>
        /// Set only by RetrieveSchedulerInfos and stays null when no profile or scheduler info
        /// exists; ScheduleType and ScheduledDay check it for null, but Minute and
        /// UpdateScheduledTime read it directly.
        /// </summary>
        private SchedulerInfo _schedule;
        /// <summary>
        /// Hour as displayed: 1–12 in 12-hour mode, 0–23 otherwise; the 24-hour value is kept only
        /// in Schedule.Time.
        /// </summary>
        private int _hour;
        private bool _isScheduled;
        private long _maximumHour;
        private long _minimumHour;
        private long _maximumMinute;
        private long _minimumMinute;
        private bool _isPm;
        /// <summary>
        /// These three maps are static, so the first instance builds them and later instances share
        /// them, labels included, in the language that was active when they were built.
        /// </summary>
        private static Dictionary<ScheduleType, string> _scheduleTypeList;
        private static Dictionary<int, string> _scheduledDayOfWeek;
        private static Dictionary<int, string> _scheduledDayOfMonth;
        /// <summary>
        /// Refers to one of the two static day maps, or is null for a daily schedule.
        /// </summary>
        private Dictionary<int, string> _scheduledDayList;

        #endregion

        #region Localisation Properties

        public string CustomTitle
        {
            get
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_075");
            }
        }

        public string CustomSubTitle
        {
            get
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_080");
            }
        }

        public string CustomNotes
        {
            get
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_OCDP_081");
            }
        }

        #endregion

        #region Properties



        public SchedulerInfo Schedule
        {
            get { return _schedule; }
            set
            {
                _schedule = value;
                OnPropertyChanged("Schedule");

            }
        }


        /// <summary>
        /// Setting the hour rewrites Schedule.Time at once, combining the new value with the
        /// current minute and the AM/PM flag.
        /// </summary>
        public int Hour
        {
            get { return _hour; }
            set
            {

                _hour = value;

                UpdateScheduledTime(value, Minute);

                OnPropertyChanged("Hour");

            }
        }




        /// <summary>
        /// Has no backing field: it reads and writes Schedule.Time, so a minute that
        /// UpdateScheduledTime snaps to 0 reads back as 0.
        /// </summary>
        public int Minute
        {
            get { return Schedule.Time.Minute; }
            set
            {
                UpdateScheduledTime(Hour, value);
                OnPropertyChanged("Minute");

            }
        }


        /// <summary>
        /// Turning scheduling on while the type is None picks Weekly, which through the
        /// ScheduleType setter also loads the weekday list with day 1. Turning it off leaves
        /// Schedule.Type unchanged; ValidateSchedule stores None at save time.
        /// </summary>
        public bool IsScheduled
        {
            get { return _isScheduled; }
            set
            {
                _isScheduled = value;

                if (value && Schedule.Type == ScheduleType.None)
                {
                    ScheduleType = ScheduleType.Weekly;
                }

                OnPropertyChanged("IsScheduled");
            }
        }

        public long MaximumHour
        {
            get { return _maximumHour; }
            set
            {
                _maximumHour = value;
                OnPropertyChanged("MaximumHour");
            }
        }

        public long MinimumHour
        {
            get { return _minimumHour; }
            set
            {
                _minimumHour = value;
                OnPropertyChanged("MinimumHour");
            }
        }


        public long MaximumMinute
        {
            get { return _maximumMinute; }
            set
            {
                _maximumMinute = value;
                OnPropertyChanged("MaximumMinute");
            }
        }

        public long MinimumMinute
        {
            get { return _minimumMinute; }
            set
            {
                _minimumMinute = value;
                OnPropertyChanged("MinimumMinute");
            }
        }

        /// <summary>
        /// Queried from EnvironmentHelper on every read; it decides the hour bounds, the hour
        /// format and whether IsPm shifts the hour.
        /// </summary>
        public bool Is24Hours
        {
            get { return EnvironmentHelper.Is24Hours(); }
        }

        /// <summary>
        /// Toggling recomputes Schedule.Time from the displayed Hour: with Hour 3, setting true
        /// stores 15:mm and clearing stores 03:mm again.
        /// </summary>
        public bool IsPm
        {
            get { return _isPm; }
            set
            {
                _isPm = value;

                UpdateScheduledTime(Hour, Minute);

                OnPropertyChanged("IsPm");
            }
        }

        /// <summary>
        /// The setter replaces the static map, so every instance sees the new list.
        /// </summary>
        public Dictionary<ScheduleType, string> ScheduleTypeList
        {
            get { return _scheduleTypeList; }
            set
            {
                _scheduleTypeList = value;
                OnPropertyChanged("ScheduleTypeList");
            }
        }

        public Dictionary<int, string> ScheduledDayList
        {
            get { return _scheduledDayList; }
            set
            {
                _scheduledDayList = value;
                OnPropertyChanged("ScheduledDayList");
            }
        }

        /// <summary>
        /// Setting the type resets the selected day through UpdateScheduledDayList, so a day must
        /// be assigned after the type, as RetrieveSchedulerInfos does.
        /// </summary>
        public ScheduleType ScheduleType
        {
            get
            {
                if (Schedule != null)
                {
                    return Schedule.Type;
                }
                return ScheduleType.None;
            }
            set
            {
                if (Schedule != null)
                {
                    Schedule.Type = value;
                }
                OnPropertyChanged("ScheduleType");
                UpdateScheduledDayList();
            }
        }

        /// <summary>
        /// Returns 1 when no schedule is loaded; in that case the setter only raises the
        /// notification.
        /// </summary>
        public int ScheduledDay
        {
            get
            {
                if (Schedule != null)
                {
                    return Schedule.Day;
                }
                return 1;
            }
            set
            {
                if (Schedule != null)
                {
                    Schedule.Day = value;
                }
                OnPropertyChanged("ScheduledDay");
            }
        }

        #endregion

        #region Ctor

        /// <summary>
        /// The day maps must exist before RetrieveSchedulerInfos runs, since loading calls
        /// UpdateScheduledDayList, which assigns them to ScheduledDayList.
        /// </summary>
        public CloudBackupFrequencyViewModel()
        {
            ValidateScheduleCommand = new DelegateCommand<Object>(
                ValidateSchedule,
                OnCanValidateSchedule);

            CancelScheduleCommand = new DelegateCommand<Object>(
                CancelSchedule,
                OnCanCancelSchedule);

            InitFrequencyList();
            InitTimeRange();

            RetrieveSchedulerInfos();
        }

        #endregion

        #region Methods

        private static void InitFrequencyList()
        {
            if (_scheduleTypeList == null)
            {
                _scheduleTypeList = new Dictionary<ScheduleType, string>
                                        {
                                            {ScheduleType.Daily, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_061")},
                                            {ScheduleType.Weekly, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_060")},
                                            {ScheduleType.Monthly, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_062")}
                                        };
            }
            if (_scheduledDayOfWeek == null)
            {
                // Keys 1 to 7 are paired with seven translated labels in that order.
                _scheduledDayOfWeek = new Dictionary<int, string>
                                          {
                                              {1, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_084")},
                                              {2, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_085")},
                                              {3, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_086")},
                                              {4, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_087")},
                                              {5, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_088")},
                                              {6, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_089")},
                                              {7, GenericTranslateManager.Instance.getValueByKey("IDS_BKP_090")}
                                          };
            }
            if (_scheduledDayOfMonth == null)
            {
                _scheduledDayOfMonth = new Dictionary<int, string>();
                // The loop stops before 29, so month days run 1 to 28.
                for (var i = 1; i < 29; i++)
                {
                    _scheduledDayOfMonth.Add(i, i.ToString());
                }
            }
        }

        /// <summary>
        /// Publishes bounds for the view's time inputs; UpdateScheduledTime does not read them and
        /// applies its own range rules.
        /// </summary>
        private void InitTimeRange()
        {
            // Minutes : 00-59
            // Hours : 1-12 in 12 hour mode, else, 0-23
            MaximumMinute = 55;
            MinimumMinute = 0;

            if (Is24Hours)
            {
                MinimumHour = 0;
                MaximumHour = 23;
            }
            else
            {
                MinimumHour = 1;
                MaximumHour = 12;
            }
        }

        /// <summary>
        /// Returns early, leaving Schedule as it was, when the profile or its scheduler info is
        /// missing.
        /// </summary>
        public void RetrieveSchedulerInfos()
        {
            var profileInfo = CloudProfileManagement.LoadProfileInfo();
            if (profileInfo == null || profileInfo.SchedulerInfo == null) return;

            Schedule = profileInfo.SchedulerInfo;
            IsScheduled = Schedule.Type != ScheduleType.None;
            // Captured first because UpdateScheduledDayList overwrites Schedule.Day with 1 or 0;
            // it is restored right after.
            var day = Schedule.Day;

            UpdateScheduledDayList();
            ScheduledDay = day;

            // Hour is set before IsPm so the PM shift is applied last: for a stored 15:30, Hour =
            // 3 first writes 03:30 with IsPm false, then IsPm = true rewrites it as 15:30. Setting
            // Hour also snaps the stored minute, so 15:20 ends up 15:00.
            var hour = Schedule.Time.Hour;
            var isPm = hour > 11;

            Hour = GetAmPmHour(Schedule.Time.Hour);

            // In 24-hour mode IsPm is not set here, so the hour is stored unshifted.
            if (!Is24Hours)
            {
                if (isPm)
                {
                    IsPm = true;
                }
            }
        }

        /// <summary>
        /// For None the current list and day are left untouched.
        /// </summary>
        private void UpdateScheduledDayList()
        {
            if (Schedule == null) return;

            switch (Schedule.Type)
            {
                case ScheduleType.Weekly:
                    ScheduledDayList = _scheduledDayOfWeek;
                    ScheduledDay = 1;
                    break;
                case ScheduleType.Monthly:
                    ScheduledDayList = _scheduledDayOfMonth;
                    ScheduledDay = 1;
                    break;
                // A daily schedule has no day to pick, so the list is cleared and the day stored
                // as 0.
                case ScheduleType.Daily:
                    ScheduledDayList = null;
                    ScheduledDay = 0;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hour and minute save menu will not store day information.
        /// </summary>
        private void UpdateScheduledTime(int hour, int minute)
        {
            // Minutes are kept to quarter-hours: a value not divisible by 15 becomes 0, so 20
            // gives 0 and 45 stays 45; 60 passes this test and becomes 0 on the next check.
            if (minute % 15 != 0)
                minute = 0;
            if (minute == 60)
                minute = 0;
            // Only multiples of 15 outside 0–59 other than 60, such as -15 or 75, reach this
            // branch; they keep the stored minute.
            if (minute < 0 || minute > 59)
            {
                minute = Schedule.Time.Minute;
            }

            // An hour outside 0–23 falls back to the stored hour before the AM/PM step below.
            if (hour < 0 || hour > 23)
            {
                hour = Schedule.Time.Hour;
            }

            // Converts the displayed 12-hour value to 24-hour: PM adds 12 except at 12 (noon stays
            // 12), AM turns 12 into 0; so 7 PM gives 19 and 12 AM gives 0.
            if (!Is24Hours)
            {
                if (IsPm)
                {
                    // Check not midday.
                    if (hour < 12)
                    {
                        hour += 12;
                    }
                }
                else
                {
                    if (hour == 12)
                        hour = 0;
                }
            }

            // Keeps the date of the existing time and zeroes the seconds.
            Schedule.Time = new DateTime(Schedule.Time.Year, Schedule.Time.Month, Schedule.Time.Day, hour, minute, 0);
        }

        /// <summary>
        /// Wraps the hour in a fixed date so only the hour affects the formatted result.
        /// </summary>
        private int GetAmPmHour(int hour)
        {
            return GetAmPmHour(new DateTime(2012, 1, 10, hour, 0, 0));
        }

        /// <summary>
        /// Formats with hh (01–12) or HH (00–23) and parses back: in 12-hour mode 0 gives 12 and 15
        /// gives 3, losing AM/PM, which callers track in IsPm; in 24-hour mode 15 stays 15.
        /// </summary>
        private int GetAmPmHour(DateTime time)
        {
            var toStringFormat = Is24Hours ? "HH" : "hh";
            return int.Parse(time.ToString(toStringFormat));
        }

        #endregion

        #region ValidateScheduleCommand

        public ICommand ValidateScheduleCommand { get; private set; }

        /// <summary>
        /// Loads the profile again instead of reusing the one read at construction, and stores the
        /// edited Schedule in it; when scheduling is off the type is saved as None while the day
        /// and time kept in the object are saved as they are.
        /// </summary>
        private void ValidateSchedule(object o)
        {
            var save = false;

            // Save & go back to Schedule main menu
            // If not saved, redirection to home page.
            var profileInfo = CloudProfileManagement.LoadProfileInfo();
            if (Schedule != null && profileInfo != null)
            {
                Schedule.Type = IsScheduled ? ScheduleType : ScheduleType.None;
                profileInfo.SchedulerInfo = Schedule;
                if (CloudProfileManagement.SaveProfileInfo(profileInfo))
                {
                    var view = new CloudBackupScheduleMainView { VM = new CloudBackupScheduleMainViewModel() };

                    ViewBase.ChangeSubView(view, true);

                    save = true;
                }
            }
            // Reached when no schedule or profile is loaded or the save returns false; the message
            // box callback then goes to the cloud backup main view.
            if (!save)
                ViewModelSimulationFactory.ShowMessageBox(GenericTranslateManager.Instance.getValueByKey("IDS_ERR_039"), MessageBoxButton.OK, GoToHomePage);

        }

        /// <summary>
        /// Ignores which button was pressed and returns true.
        /// </summary>
        private bool GoToHomePage(MessageBoxResult messageBoxResult)
        {
            var mainView = new CloudBackupMainView { VM = new CloudBackupMainViewModel() };

            ViewBase.ChangeSubView(mainView, true);
            return true;
        }

        /// <summary>
        /// Always enabled.
        /// </summary>
        private static bool OnCanValidateSchedule(object o)
        {
            return true;
        }

        #endregion

        #region CancelScheduleCommand

        public ICommand CancelScheduleCommand { get; private set; }

        /// <summary>
        /// Nothing is written to the profile, so edits made to Schedule are dropped with this view
        /// model.
        /// </summary>
        private void CancelSchedule(object o)
        {
            var view = new CloudBackupScheduleMainView { VM = new CloudBackupScheduleMainViewModel() };

            ViewBase.ChangeSubView(view, true);
        }

        private static bool OnCanCancelSchedule(object o)
        {
            return true;
        }

        #endregion
    }
}
