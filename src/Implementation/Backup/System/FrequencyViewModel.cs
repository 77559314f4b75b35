using System.Collections.Generic;
using System.Windows.Input;
using STUICore.Backup.Common;
using STUICore.Backup.SystemBackup;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.SystemBackup;
using TranslateFrmk;
namespace BelmeRa.Implementation.Backup.System
{
    /// <summary>
    /// View-model class in charge of backup System-related scheduling configuration and navigation within the backup system section.
    /// </summary>
    class FrequencyViewModel: ViewModelBase
    {
        #region Properties
        private SchedulerInfo _schedule;
        private int _hour;
        private bool _isScheduled;
        private long _maximumHour;
        private long _minimumHour;
        private long _maximumMinute;
        private long _minimumMinute;
        private bool _is24Hours;
        private bool _isPm;
        private static Dictionary<ScheduleType, string> _scheduleTypeList;
        private Dictionary<int, string> _scheduledDayList;
        private static Dictionary<int, string> _scheduledDayOfWeek;
        private static Dictionary<int, string> _scheduledDayOfMonth;

        public string CustomTitle
        {
            get
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_017"); //Schedule Backup
            }
        }
        public string CustomSubTitle
        {
            get
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_018"); //Scheduling Frequency
            }
        }
        public string CustomNotes
        {
            get
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_027"); //Notes to self
            }
        }

        /// <summary>
        /// Returns or updates scheduling information.
        /// </summary>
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
        /// Hour defined by user.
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
        /// Minute defined by user.
        /// </summary>
        public int Minute
        {
            // Minute has no field of its own and reads straight from Schedule.Time, so it needs a
            // loaded schedule.
            get { return Schedule.Time.Minute; }
            set
            {
                UpdateScheduledTime(Hour, value);
                OnPropertyChanged("Minute");
            }
        }

        /// <summary>
        /// Indicates whether the user selected a specific scheduling frequency, or not.
        /// </summary>
        public bool IsScheduled
        {
            get { return _isScheduled; }
            set
            {
                _isScheduled = value;
                if (value && Schedule.Type == ScheduleType.Undefined)
                {
                    ScheduleType = ScheduleType.Weekly;
                }
                OnPropertyChanged("IsScheduled");
            }
        }

        /// <summary>
        /// Maximum hour authorized for scheduling, depending on daytime format (12 or 24 hours).
        /// </summary>
        public long MaximumHour
        {
            get { return _maximumHour; }
            set
            {
                _maximumHour = value;
                OnPropertyChanged("MaximumHour");
            }
        }

        /// <summary>
        /// Minimum hour authorized for scheduling, depending on daytime format (12 or 24 hours).
        /// </summary>
        public long MinimumHour
        {
            get { return _minimumHour; }
            set
            {
                _minimumHour = value;
                OnPropertyChanged("MinimumHour");
            }
        }

        /// <summary>
        /// Maximum minutes authorized for scheduling, depending on daytime format (12 or 24 hours).
        /// </summary>
        public long MaximumMinute
        {
            get { return _maximumMinute; }
            set
            {
                _maximumMinute = value;
                OnPropertyChanged("MaximumMinute");
            }
        }

        /// <summary>
        /// Minimum minutes authorized for scheduling, depending on daytime format (12 or 24 hours).
        /// </summary>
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
        /// Indicates whether the user has elected 24-hour format, or 12-hour format on False.
        /// </summary>
        public bool Is24Hours
        {
            get { return _is24Hours; }
            set
            {
                _is24Hours = value;
                OnPropertyChanged("Is24Hours");
            }
        }

        /// <summary>
        /// Indicates whether the user has elected 12-hour PM format, or ante meridiem hour on False.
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
        /// Scheduling frequency types available to the user.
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
        /// <summary>
        /// List of scheduling day, depending on frequency selected (if user selected a monthly backup, ScheduledDayList represents a list of day of month to be scheduled ; if user selected a weekly backup, it represents a list of days of week).
        /// </summary>
        public Dictionary<int, string> ScheduledDayList
        {
            get
            {
                return _scheduledDayList;
            }

            set
            {
                _scheduledDayList = value;
                OnPropertyChanged("ScheduledDayList");
            }
        }

        /// <summary>
        /// Selected frequency from ScheduleTypeList enumerator.
        /// </summary>
        public ScheduleType ScheduleType
        {
            get { return Schedule != null ? Schedule.Type : ScheduleType.Undefined; }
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
        /// Scheduling defined day, can either be a day of the week (between 1 and 7) or a day in month (between 1 and 28).
        /// </summary>
        public int ScheduledDay
        {
            get { return Schedule != null ? Schedule.Day : 1; }
            set
            {
                if (Schedule != null)
                {
                    Schedule.Day = value;
                }
                OnPropertyChanged("ScheduledDay");
            }
        }

        /// <summary>
        /// Command called when the user validates frequency changes.
        /// </summary>
        public ICommand ValidateScheduleCommand { get; set; }

        /// <summary>
        /// Command called when the user cancels frequency changes.
        /// </summary>
        public ICommand CancelScheduleCommand { get; set; }
        #endregion

        #region Constructors / Destructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FrequencyViewModel()
        {
            ValidateScheduleCommand = new DelegateCommand<object>(ValidateSchedule, OnCanValidateSchedule);
            CancelScheduleCommand = new DelegateCommand<object>(CancelSchedule, OnCanCancelSchedule);
            InitFrequencyList();
            InitTimeRange();
            RetrieveSchedulerInfos();
        }
        #endregion

        #region Frequency management
        /// <summary>
        /// Initializes all scheduling frequency-type lists (ScheduleTypeList, ScheduledDayOfMonth and ScheduledDayOfWeek).
        /// </summary>
        private static void InitFrequencyList()
        {
            // The lists are static and built once per process, so their translated labels keep the
            // language that was active on first use.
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
                // Days run 1 to 28 only, so every monthly day exists in every month.
                for (var day = 1; day < 29; day++)
                {
                    _scheduledDayOfMonth.Add(day, day.ToString());
                }
            }
        }

        /// <summary>
        /// Initializes the timeslot available to the user, depending on the time format selected.
        /// </summary>
        private void InitTimeRange()
        {
            MaximumMinute = 59;
            MinimumMinute = 0;
            // The format is always forced to 12-hour, so the hour range is always 1 to 12 here.
            Is24Hours = false;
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
        /// Retrieves scheduler information reads from file.
        /// </summary>
        public void RetrieveSchedulerInfos()
        {
            // Retrieve the scheduler from file
            Schedule = SchedulerManagement.LoadSchedulerInfo();
            // Loading sets IsScheduled, whose setter sets Weekly only for an Undefined type when
            // the value is true, so a stored Undefined type stays Undefined here.
            IsScheduled = Schedule.Type != ScheduleType.Undefined;

            // Initialize scheduled day values
            var scheduledDay = Schedule.Day;
            // Then update list (lists must be presented from 1 so there's no need to store last both list in order to let the user store it's last selection)
            UpdateScheduledDayList();
            ScheduledDay = scheduledDay;
            // Decided from the stored 24-hour value before Hour is set, because setting Hour
            // rewrites Schedule.Time through UpdateScheduledTime while IsPm is still false.
            var isPm = Schedule.Time.Hour > 11;
            // In 12-hour mode stored hour 15 gives 3 and stored hour 0 gives 12; the AM/PM half is
            // restored by setting IsPm afterwards.
            Hour = GetAmPmHour(Schedule.Time.Hour);
            // Overwrite daytime format (24-hour format)
            // Scheduler maintains a 24h memo (used for job creation), encase PM format was selected we need to update daytime format once more
            if (!Is24Hours)
            {
                if (isPm)
                {
                    // Setting IsPm rebuilds Schedule.Time; with Hour 3 and IsPm true the stored
                    // hour returns to 15.
                    IsPm = true;
                }
            }
        }

        /// <summary>
        /// Updates scheduled day list relying on selected scheduling frequency.
        /// </summary>
        private void UpdateScheduledDayList()
        {
            if (Schedule == null)
            {
                return;
            }
            switch (Schedule.Type)
            {
                // Every frequency change resets the day, because a weekday index and a day of the
                // month are not interchangeable.
                case ScheduleType.Weekly:
                    ScheduledDayList = _scheduledDayOfWeek;
                    ScheduledDay = 1;
                    break;
                case ScheduleType.Monthly:
                    ScheduledDayList = _scheduledDayOfMonth;
                    ScheduledDay = 1;
                    break;
                case ScheduleType.Daily:
                    // Daily needs no day list; a day of 0 marks the day as unused.
                    ScheduledDayList = null;
                    ScheduledDay = 0;
                    break;
            }
        }

        /// <summary>
        /// Updates time of day to perform backup job.
        /// </summary>
        private void UpdateScheduledTime(int hour, int minute)
        {
            // A value outside the valid range keeps the current stored part instead of throwing in
            // the DateTime constructor.
            if (minute < 0 || minute > 59)
            {
                minute = Schedule.Time.Minute;
            }
            if (hour < 0 || hour > 23)
            {
                hour = Schedule.Time.Hour;
            }
            if (!Is24Hours)
            {
                // 12-hour to 24-hour conversion: 3 PM becomes 15, 12 PM stays 12, 12 AM becomes 0
                // and other AM hours stay as they are.
                if (IsPm && hour < 12)
                {
                    hour += 12;
                }
                if (!IsPm && hour == 12)
                {
                    hour = 0;
                }
            }
            // Only hour and minute change; the date part and the seconds (always 0) come from the
            // current schedule.
            Schedule.Time = new global::System.DateTime(Schedule.Time.Year,
                Schedule.Time.Month,
                Schedule.Time.Day,
                hour,
                minute,
                0);
        }

        private int GetAmPmHour(int hour)
        {
            // Only the hour matters here; the fixed date just gives a valid DateTime to format.
            return GetAmPmHour(new global::System.DateTime(2012, 1, 10, hour, 0, 0));
        }
        private int GetAmPmHour(global::System.DateTime time)
        {
            var formatH = "hh";
            if (Is24Hours)
            {
                formatH = "HH";
            }
            // "hh" gives 01 to 12, so hour 0 maps to 12 and 13 to 1; "HH" keeps 0 to 23.
            return int.Parse(time.ToString(formatH));
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Validates frequency selection, saves it and navigates back to SystemBackupMainView.
        /// </summary>
        private void ValidateSchedule(object o)
        {
            // Don't retrieve then save, just update schedule corresponding with user settings, save and exit to main
            Schedule.Type = IsScheduled ? ScheduleType : ScheduleType.Undefined;

            // Save updated schedule to file
            SchedulerManagement.SaveSchedulerInfo(Schedule);

            var v = new SystemBackupMainView { VM = new SystemBackupMainViewModel() };
            ViewBase.ChangeSubView(v, true);
        }

        /// <summary>
        /// Indicates whether the command ValidateSchedule() can be called or not.
        /// </summary>
        private static bool OnCanValidateSchedule(object o)
        {
            return true;
        }

        /// <summary>
        /// Cancels frequency selection and navigates back to SystemMainView.
        /// </summary>
        private void CancelSchedule(object o)
        {
            var v = new SystemBackupMainView { VM = new SystemBackupMainViewModel() };
            ViewBase.ChangeSubView(v, true);
        }

        /// <summary>
        /// Indicates whether the command CancelSchedule() can be called or not.
        /// </summary>
        private static bool OnCanCancelSchedule(object o)
        {
            return true;
        }
        #endregion
    }
}
