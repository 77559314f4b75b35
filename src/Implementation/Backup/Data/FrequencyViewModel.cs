/*
 * Lets the user choose whether and when the profile's data backup runs: daily, weekly on a
 * weekday, or monthly on a day of the month, at an hour and minute shown in 12-hour form while
 * Is24Hours stays false, as InitTimeRange leaves it. The constructor wires the two commands, fills
 * the shared lookup dictionaries, sets the hour and minute ranges, and then loads the stored
 * profile's SchedulerInfo into Schedule. The Hour, Minute and IsPm setters all write through
 * UpdateScheduledTime, which keeps Schedule.Time in 24-hour form. The ScheduleType setter
 * refreshes the day list and resets the day. Validation writes Schedule back into the profile and
 * returns to the data backup main view, while cancelling returns to that view without saving.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using STUICore.Backup.Common;
using STUICore.Backup.DataBackup;
using STUIMvvmCommon.View;
using STUIMvvmCommon.ViewModel;
using STUIViews.Backup.DataBackup;
using TranslateFrmk;

namespace BelmeRa.Implementation.Backup.Data
{
    internal class FrequencyViewModel : ViewModelBase
    {
        #region Attributes

        /// <summary>
        /// The object being edited. Minute and every time setter read Schedule.Time, so it must be
        /// set before they run, and RetrieveSchedulerInfos does this in the constructor.
        /// </summary>
        private SchedulerInfo _schedule;
        /// <summary>
        /// The hour as shown to the user (1 to 12 in 12-hour mode), not the 24-hour value stored in
        /// Schedule.Time; IsPm supplies the half of the day.
        /// </summary>
        private int _hour;
        private bool _isScheduled;
        private long _maximumHour;
        private long _minimumHour;
        private long _maximumMinute;
        private long _minimumMinute;
        private bool _is24Hours;
        private bool _isPm;
        /// <summary>
        /// Static and filled once by InitFrequencyList, so every instance shares the same
        /// dictionaries, and the ScheduleTypeList setter replaces the shared one for all instances.
        /// </summary>
        private static Dictionary<ScheduleType, string> _scheduleTypeList;
        private static Dictionary<int, string> _scheduledDayOfWeek, _scheduledDayOfMonth;
        /// <summary>
        /// Refers to one of the shared day dictionaries, or is null for daily schedules, depending
        /// on Schedule.Type.
        /// </summary>
        private Dictionary<int, string> _scheduledDayList;

        #endregion Attributes

        #region Properties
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
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_076");
            }
        }
        public string CustomNotes
        {
            get
            {
                return GenericTranslateManager.Instance.getValueByKey("IDS_BACK_077");
            }
        }
        public SchedulerInfo Schedule
        {
            get
            {                
                return _schedule;
            }
            set
            { 
                _schedule = value;
                OnPropertyChanged("Schedule");
            }
        }

        public int Hour
        {
            get
            {
                return _hour;
            }

            set
            {
                // Stored before UpdateScheduledTime runs because that call reads the new value
                // back through Hour; the minute comes from Schedule.Time and is unchanged.
                _hour = value;
                UpdateScheduledTime(Hour, Minute);
                OnPropertyChanged("Hour");
            }
        }

        /// <summary>
        /// Has no backing field. The minute lives only in Schedule.Time, and the setter stores it
        /// there through UpdateScheduledTime, which discards values outside 0 to 59.
        /// </summary>
        public int Minute
        {
            get
            {
                return Schedule.Time.Minute;
            }
            set
            {
                UpdateScheduledTime(Hour, value);
                OnPropertyChanged("Minute");
            }
        }

        public bool IsScheduled
        {
            get
            {
                return _isScheduled;
            }
            set
            {
                _isScheduled = value;
                // Turning scheduling on with no type yet picks WEEKLY through the ScheduleType
                // setter, which also loads the weekday list and resets the day to 1. Turning it
                // off leaves Type as it is until ValidateSchedule writes UNDEFINED.
                if (value && Schedule.Type == ScheduleType.UNDEFINED)
                    ScheduleType = ScheduleType.WEEKLY;
                OnPropertyChanged("IsScheduled");
            }
        }

        public long MaximumHour
        {
            get
            {
                return _maximumHour;
            }
            set
            {
                _maximumHour = value;
                OnPropertyChanged("MaximumHour");
            }
        }

        public long MinimumHour
        {
            get
            {
                return _minimumHour;
            }
            set
            {
                _minimumHour = value;
                OnPropertyChanged("MinimumHour");
            }
        }

        public long MaximumMinute
        {
            get
            {
                return _maximumMinute;
            }
            set
            {
                _maximumMinute = value;
                OnPropertyChanged("MaximumMinute");
            }
        }

        public long MinimumMinute
        {
            get
            {
                return _minimumMinute;
            }
            set
            {
                _minimumMinute = value;
                OnPropertyChanged("MinimumMinute");
            }
        }

        public bool Is24Hours
        {
            get
            {
                return _is24Hours;
            }
            set
            {
                _is24Hours = value;
                OnPropertyChanged("Is24Hours");
            }
        }

        public bool IsPm
        {
            get
            {
                return _isPm;
            }
            set
            {
                _isPm = value;
                // Re-applies the shown hour so Schedule.Time moves to the other half of the day:
                // Hour 7 becomes 19:00 when IsPm turns true and 07:00 when it turns false.
                UpdateScheduledTime(Hour, Minute);
                OnPropertyChanged("IsPm");
            }
        }

        public Dictionary<ScheduleType, string> ScheduleTypeList
        {
            get
            {
                return _scheduleTypeList;
            }
            set
            {
                _scheduleTypeList = value;
                OnPropertyChanged("ScheduleTypeList");
            }
        }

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
        public ScheduleType ScheduleType
        {
            get
            {
                if (Schedule != null)
                    return Schedule.Type;
                // Returns UNDEFINED when no Schedule is loaded; in that case the setter only
                // raises notifications.
                return ScheduleType.UNDEFINED;
            }
            set
            {
                if (Schedule != null)
                    Schedule.Type = value;
                OnPropertyChanged("ScheduleType");
                // Called after the type is written because UpdateScheduledDayList switches on
                // Schedule.Type. It also resets ScheduledDay, so a change of type discards the
                // chosen day.
                UpdateScheduledDayList();
            }

        }
        public int ScheduledDay
        {
            get
            {
                if (Schedule != null)
                    return Schedule.Day;
                // 1 is the first key of both day lists and is used when no Schedule is loaded.
                return 1;
            }
            set
            {
                if (Schedule != null)
                    Schedule.Day = value;
                OnPropertyChanged("ScheduledDay");
            }
        }

        #endregion Properties

        #region Commands

        public global::System.Windows.Input.ICommand ValidateScheduleCommand
        {
            get;
            set;
        }
        public global::System.Windows.Input.ICommand CancelScheduleCommand
        {
            get;
            set;
        }
        #endregion Commands

        #region Constructors

        public FrequencyViewModel()
        {
            ValidateScheduleCommand = new DelegateCommand<object>(ValidateSchedule, OnCanValidateSchedule);
            CancelScheduleCommand = new DelegateCommand<object>(CancelSchedule, OnCanCancelSchedule);
            // Order matters: the day dictionaries must exist before RetrieveSchedulerInfos assigns
            // one to ScheduledDayList, and Is24Hours must be set before it converts the stored
            // hour.
            InitFrequencyList();
            InitTimeRange();
            RetrieveSchedulerInfos();
        }
        #endregion Constructors

        #region Methods
        private static void InitFrequencyList()
        {
            // Each dictionary is built only while it is still null, so the translation lookups run
            // once per process and the labels keep the language that was active at that time.
            if (_scheduleTypeList == null)
            {
                _scheduleTypeList = new Dictionary<ScheduleType, string>()
                {
                    {ScheduleType.DAILY, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_061")},
                    {ScheduleType.WEEKLY, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_060")},
                    {ScheduleType.MONTHLY, GenericTranslateManager.Instance.getValueByKey("IDS_BACK_062")}
                };
            }

            if (_scheduledDayOfWeek == null)
            {
                // Keys 1 to 7 are the values stored in Schedule.Day for weekly schedules.
                _scheduledDayOfWeek = new Dictionary<int, string>()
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
                // Builds 28 entries, for days 1 to 28, and each label is the number itself.
                for (int day = 1; day < 29; day++)
                    _scheduledDayOfMonth.Add(day, day.ToString());
            }
        }

        private void InitTimeRange()
        {
            MaximumMinute = 59;
            MinimumMinute = 0;
            // Set to false here, so the else branch applies and hours run from 1 to 12; the other
            // branch gives 0 to 23.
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
        public void RetrieveSchedulerInfos()
        {
            var profile = ProfileManagement.LoadProfileInfo();

            // Without a stored profile or schedule an empty, unscheduled one is edited, because the
            // Minute getter and the time setters read Schedule.Time.
            Schedule = (profile == null || profile.SchedulerInfo == null) ? new SchedulerInfo() : profile.SchedulerInfo;
            // Derived from the stored type. UNDEFINED is how ValidateSchedule records an
            // unscheduled profile, so the setter's WEEKLY fallback can't fire here.
            IsScheduled = (Schedule.Type != ScheduleType.UNDEFINED);
            // The day is saved first because UpdateScheduledDayList resets ScheduledDay to 1, or
            // to 0 for daily. Restoring it afterwards keeps the stored day, so a monthly schedule
            // on day 15 stays on 15.
            var profileSchedulerInfoDay = Schedule.Day;
            UpdateScheduledDayList();
            ScheduledDay = profileSchedulerInfoDay;
            // PM is read from the 24-hour value before Hour is set, because that setter rewrites
            // Schedule.Time while IsPm is still false. For 15:30, pm is true, Hour becomes 3 and
            // Time is briefly 03:30, and then IsPm = true turns it back into 15:30. For 00:10,
            // Hour is 12 and Time stays 00:10.
            var pm = Schedule.Time.Hour > 11;
            Hour = GetAmPmHour(Schedule.Time.Hour);

            if (!Is24Hours)
            {
                if (pm)
                {
                    IsPm = true;
                }
            }
        }

        private void UpdateScheduledDayList()
        {
            if (Schedule == null)
                return;

            // A change of type picks the matching day list and a default day; UNDEFINED and other
            // values leave both as they were.
            switch (Schedule.Type)
            {
                case ScheduleType.WEEKLY:
                    ScheduledDayList = _scheduledDayOfWeek;
                    ScheduledDay = 1;
                    break;

                case ScheduleType.MONTHLY:
                    ScheduledDayList = _scheduledDayOfMonth;
                    ScheduledDay = 1;
                    break;

                case ScheduleType.DAILY:
                    ScheduledDayList = null;
                    // Daily schedules carry no day, and this is stored as 0.
                    ScheduledDay = 0;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Set datetime for scheduled backup
        /// </summary>
        /// <param name="hour">set hours for day,you need to adjust to the corresponding scope of action according to the time format</param>
        /// <param name="minute">set minutes for hour</param>
        private void UpdateScheduledTime(int hour, int minute)
        {
            //if minute is not in range of 0 to 59, the default minute is set
            if (minute < 0 || minute > 59)
                minute = Schedule.Time.Minute;

            // In the same way, an hour outside 0 to 23 falls back to the current 24-hour value,
            // and in 12-hour mode the AM/PM step below can still shift it.
            if (hour < 0 || hour > 23)
            {
                hour = Schedule.Time.Hour;
            }
            // Converts the shown 12-hour value to 24-hour form: 7 PM gives 19, 12 AM gives 0, 12
            // PM stays 12, and AM hours 1 to 11 pass through unchanged.
            if (!Is24Hours)
            {
                if (IsPm && hour < 12)
                    hour += 12;
                if (!IsPm && hour == 12)
                    hour = 0;
            }

            // Keeps the existing date part and sets the seconds to zero; only the time of day is
            // edited.
            Schedule.Time = new DateTime(Schedule.Time.Year, Schedule.Time.Month, Schedule.Time.Day, hour, minute, 0);
        }

        /// <summary>
        /// get schedule hour value(1-12 or 0-23 AM or PM)
        /// </summary>
        /// <param name="hour">inter actualy hour</param>
        /// <returns>hours for 12-24 hour format</returns>
        private int GetAmPmHour(int hour)
        {
            // The fixed date only carries the hour into the formatter. An hour outside 0 to 23
            // makes the DateTime constructor throw ArgumentOutOfRangeException.
            return GetAmPmHour(new DateTime(2012, 1, 10, hour, 0, 0));
        }

        /// <summary>
        /// get schedule hour value(1-12 or 0-23 AM or PM)
        /// </summary>
        /// <param name="time">date, and time</param>
        /// <returns>hours for 12-24 hour format</returns>
        private int GetAmPmHour(DateTime time)
        {
            // "hh" formats the hour on a 12-hour clock (hour 0 gives 12, hour 13 gives 01), and
            // "HH" formats it on a 24-hour clock; the two-digit text is then parsed back to an
            // int.
            var hourFormat = "hh";
            if (Is24Hours)
                hourFormat = "HH";
            return int.Parse(time.ToString(hourFormat));
        }
        #region Commands'Actions


        private void ValidateSchedule(object o)
        {
            // An unscheduled profile is saved with type UNDEFINED, which RetrieveSchedulerInfos
            // reads back as IsScheduled false.
            Schedule.Type = (IsScheduled ? ScheduleType : ScheduleType.UNDEFINED);
            // The profile is reloaded and only its SchedulerInfo is replaced. Without a stored
            // profile nothing is saved, but the view still returns to the data backup main view.
            var profile = ProfileManagement.LoadProfileInfo();
            if (profile != null)
            {
                profile.SchedulerInfo = Schedule;
                ProfileManagement.SaveProfileInfo(profile);
            }

            var subView = new DataBackupMainView
            {
                VM = new DataBackupMainViewModel(),
            };
            ViewBase.ChangeSubView(subView, true);
        }

        private static bool OnCanValidateSchedule(object o)
        {
            return true;
        }

        private void CancelSchedule(object o)
        {
            // Returns to the data backup main view without calling SaveProfileInfo.
            var subView = new DataBackupMainView
            {
                VM = new DataBackupMainViewModel(),
            };
            ViewBase.ChangeSubView(subView, true);
        }

        private static bool OnCanCancelSchedule(object o)
        {
            return true;
        }

        #endregion Commands'Actions
        #endregion Methods
    }
}
