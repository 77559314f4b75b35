// Stand-in for the maker's STUICore.Backup.Cloud (absent): the online storage figures and backup history the cloud dashboards build.
using System;
using System.Collections.ObjectModel;

namespace STUICore.Backup.Cloud
{
    public enum UserAccountStatusType
    {
        Active
    }

    public class OnlineDataStorageInfo
    {
        public OnlineDataStorageInfo(string account, long usedSpace, long totalSpace, UserAccountStatusType status,
                                     DateTime expiration, DateTime lastBackup, bool isValid)
        {
        }
    }

    public class OnlineBackupHistory
    {
        public OnlineBackupHistory(int fileCount, long size, DateTime date)
        {
        }
    }

    public class CollectionOnlineBackupHistory : ObservableCollection<OnlineBackupHistory>
    {
    }
}
