// Stand-in for the device's local notifications (UnityEngine.iOS): keeps the schedule in memory and logs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.iOS
{
    public enum CalendarUnit
    {
        None = 0,
        Day = 16
    }

    public class LocalNotification
    {
        public DateTime fireDate;
        public string alertBody;
        public CalendarUnit repeatInterval;
    }

    public static class NotificationServices
    {
        private static readonly List<LocalNotification> scheduled = new List<LocalNotification>();

        public static LocalNotification[] scheduledLocalNotifications
        {
            get { return scheduled.ToArray(); }
        }

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            // Nothing is ever delivered. Entries stay in this list after their fireDate, whereas
            // on iOS a delivered one-off notification leaves the scheduled list.
            scheduled.Add(notification);
            Debug.Log("NotificationServices.ScheduleLocalNotification \"" + notification.alertBody + "\" at " +
                      notification.fireDate + (notification.repeatInterval == CalendarUnit.None ? "" : ", every " + notification.repeatInterval));
        }

        public static void CancelAllLocalNotifications()
        {
            Debug.Log("NotificationServices.CancelAllLocalNotifications: " + scheduled.Count + " cancelled");
            scheduled.Clear();
        }

        /// <summary>Clears delivered notifications; the stand-in delivers none, so only logs.</summary>
        public static void ClearLocalNotifications()
        {
            Debug.Log("NotificationServices.ClearLocalNotifications");
        }
    }
}
