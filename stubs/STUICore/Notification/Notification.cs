// Stand-in for the maker's STUICore.Notification (absent): notification kinds, criticality and the viewed mark.
using System;
using System.Globalization;
using STUICore.Core;

namespace STUICore.Notification
{
    /// <summary>
    /// Ordered so that a higher value is more urgent.
    /// </summary>
    public enum CriticalityEnum
    {
        Regular,
        Important
    }

    public enum NotificationType
    {
        Welcome,
        Overview,
        TipsTrick
    }

    public sealed class NotificationManager
    {
        private static readonly NotificationManager _instance = new NotificationManager();

        public static NotificationManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Records when the notifications were last viewed ("NotificationsViewed" under the product key).
        /// </summary>
        public void MarkAsViewed()
        {
            RegistryHelper.WriteInRegistryData("NotificationsViewed", DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
