// Stand-in for the maker's STUICore.Backup.Common (absent): a backup schedule and its kinds.
using System;

namespace STUICore.Backup.Common
{
    // The files spell one kind several ways; each spelling is an alias of one value. OnHS and
    // Immediat stay apart from "not scheduled" because switches in src list them beside it.
    public enum ScheduleType
    {
        Undefined = 0,
        UNDEFINED = Undefined,
        None = Undefined,
        Never = Undefined,
        Nothing = Undefined,
        Disabled = Undefined,
        Manual = Undefined,
        Daily = 1,
        DAILY = Daily,
        Weekly = 2,
        WEEKLY = Weekly,
        Monthly = 3,
        MONTHLY = Monthly,
        OnHS = 4,
        Immediat = 5
    }

    public class SchedulerInfo
    {
        public ScheduleType Type { get; set; }

        // Only the hour and minute are used.
        public DateTime Time { get; set; }

        // 1-7 (Monday first) for weekly, 1-28 for monthly, 0 for daily.
        public int Day { get; set; }

        // The last run; DateTime.MinValue when none has run.
        public DateTime Last { get; set; }

        // The next run worked out from Type, Day and Time; DateTime.MinValue when none is due.
        public DateTime Next
        {
            get
            {
                var now = DateTime.Now;
                var at = now.Date.AddHours(Time.Hour).AddMinutes(Time.Minute);
                switch (Type)
                {
                    case ScheduleType.Daily:
                        return at > now ? at : at.AddDays(1);
                    case ScheduleType.Weekly:
                        if (Day < 1 || Day > 7)
                        {
                            return DateTime.MinValue;
                        }
                        var wanted = Day % 7; // 7 (Sunday) is DayOfWeek 0
                        at = at.AddDays((wanted - (int)now.DayOfWeek + 7) % 7);
                        return at > now ? at : at.AddDays(7);
                    case ScheduleType.Monthly:
                        if (Day < 1 || Day > 28)
                        {
                            return DateTime.MinValue;
                        }
                        at = new DateTime(now.Year, now.Month, Day, Time.Hour, Time.Minute, 0);
                        return at > now ? at : at.AddMonths(1);
                    default:
                        return DateTime.MinValue;
                }
            }
        }
    }
}
