// Stand-in for the maker's STUICore.Backup.SystemBackup (absent): system backup schedule load/save over an XML file.
using STUICore.Backup.Common;

namespace STUICore.Backup.SystemBackup
{
    public static class SchedulerManagement
    {
        private const string FileName = "SystemScheduler.xml";

        // A new unscheduled record when nothing was saved (System/FrequencyViewModel does not check for null).
        public static SchedulerInfo LoadSchedulerInfo()
        {
            return ProfileStore.Load<SchedulerInfo>(FileName) ?? new SchedulerInfo();
        }

        public static void SaveSchedulerInfo(SchedulerInfo info)
        {
            ProfileStore.Save(FileName, info);
        }
    }
}
