// Stands in for Stan's Assets local notifications (AndroidNotificationManager, AndroidNotificationBuilder,
// LocalNotificationTemplate, UM_NotificationController, SA.Common.Util.IdFactory, AN_PoupsProxy,
// UM_ExampleStatusBar): scheduled notifications are kept in a list and cancelling removes them.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Util
{
    public static class IdFactory
    {
        // Kept in PlayerPrefs so ids stay unique across starts.
        public static int NextId
        {
            get
            {
                int id = PlayerPrefs.GetInt("SA.Common.Util.IdFactory") + 1;
                PlayerPrefs.SetInt("SA.Common.Util.IdFactory", id);
                return id;
            }
        }
    }
}

namespace SA.Android.Notifications
{
    public static class AN_NotificationsNamespace
    {
    }
}

public class AndroidNotificationBuilder
{
    public int id;
    public string title;
    public string message;
    public int seconds;

    public AndroidNotificationBuilder(int id, string title, string message, int seconds)
    {
        this.id = id;
        this.title = title;
        this.message = message;
        this.seconds = seconds;
    }
}

public class LocalNotificationTemplate
{
    public int id;
    public string title;
    public string message;
}

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
    private List<LocalNotificationTemplate> scheduled = new List<LocalNotificationTemplate>();

    public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        // The notification is only stored, so nothing is delivered when the seconds pass. Android
        // posts the notification after that delay.
        CancelLocalNotification(builder.id);
        scheduled.Add(new LocalNotificationTemplate { id = builder.id, title = builder.title, message = builder.message });
    }

    // A copy, so callers may cancel while going through it.
    public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll = false)
    {
        return new List<LocalNotificationTemplate>(scheduled);
    }

    public void CancelLocalNotification(int id)
    {
        scheduled.RemoveAll(n => n.id == id);
    }

    public void CancelAllLocalNotifications()
    {
        scheduled.Clear();
    }
}

public class UM_NotificationController : SA.Common.Pattern.Singleton<UM_NotificationController>
{
    public void ShowNotificationPoup(string title, string message)
    {
        Debug.Log("Notification: " + title + ": " + message);
    }

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        int id = SA.Common.Util.IdFactory.NextId;
        AndroidNotificationManager.Instance.ScheduleLocalNotification(new AndroidNotificationBuilder(id, title, message, seconds));
        return id;
    }

    public void CancelLocalNotification(int id)
    {
        AndroidNotificationManager.Instance.CancelLocalNotification(id);
    }

    public void CancelAllLocalNotifications()
    {
        AndroidNotificationManager.Instance.CancelAllLocalNotifications();
    }
}

public static class AN_PoupsProxy
{
    public static void showMessage(string title, string message)
    {
        Debug.Log("Popup: " + title + ": " + message);
    }
}

public static class UM_ExampleStatusBar
{
    private static string shown;

    public static string text
    {
        get { return shown; }
        set
        {
            shown = value;
            Debug.Log("Status bar: " + value);
        }
    }
}
