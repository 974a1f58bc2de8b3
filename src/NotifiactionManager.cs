/*
 * Schedules iOS local notifications through UnityEngine.iOS, either for a given time or for today
 * at a given hour, optionally repeating daily. Awake and every resume from pause clear delivered
 * notifications and cancel all scheduled ones. As a result, anything scheduled earlier is dropped
 * when the app returns to the foreground.
 */
using System;
using UnityEngine;
using UnityEngine.iOS;



public class NotifiactionManager : MonoBehaviour
{

    public static void NotificationMessage(string message, int hour, bool isRepeatDay)
    {

        int year = DateTime.Now.Year;

        int month = DateTime.Now.Month;

        int day = DateTime.Now.Day;

        // hour must be 0 to 23 or the DateTime constructor throws. The date is always today in
        // local time, even if that hour has already passed.
        DateTime date = new DateTime(year, month, day, hour, 0, 0);


        NotificationMessage(message, date, isRepeatDay);

    }




    public static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
        LocalNotification notification = new LocalNotification();
        notification.fireDate = newDate;
        notification.alertBody = message;
        if (isRepeatDay)
        {
            notification.repeatInterval = CalendarUnit.Day;
        }
        NotificationServices.ScheduleLocalNotification(notification);
    }






    void Awake()
    {


        CleanNotification();
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
        }
        else
        {
            CleanNotification();
        }
    }

    public static void CleanNotification()
    {
        NotificationServices.ClearLocalNotifications();
        NotificationServices.CancelAllLocalNotifications();
    }

}
