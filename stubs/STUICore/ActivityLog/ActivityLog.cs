// Stand-in for the maker's STUICore.ActivityLog (absent): the kinds of activity log entries.
using System;

namespace STUICore.ActivityLog
{
    public enum Component
    {
        RecoveryMedia,
        RestorationSystem
    }

    public class ActivityLogHandler
    {
    }

    public class LogInfo
    {
        public Component ComponentID { get; set; }

        public DateTime Date { get; set; }

        public bool Success { get; set; }
    }

    public class RecoveryMediaInfo : LogInfo
    {
        public bool IsUSB { get; set; }
    }

    public class RestorationSystemInfo : LogInfo
    {
        public int Type { get; set; }
    }
}
