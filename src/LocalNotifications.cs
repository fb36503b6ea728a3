/// <summary>
/// Static shortcuts to the UM_NotificationController singleton for popup and scheduled local
/// notifications. ScheduleNotification returns the id the controller gives, or -1 when no
/// controller instance exists, and that id is what CancelNotification takes.
/// </summary>
public static class LocalNotifications {

	public static void ShowNotification (string title, string message) {
		SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ShowNotificationPoup (title, message);
	}

	public static int ScheduleNotification(string title, string message, int seconds) {
		if (SA.Common.Pattern.Singleton<UM_NotificationController>.Instance == null) return -1;

		return SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(title, message, seconds);
	}

	public static void CancelNotification (int notificationID) {
		SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelLocalNotification(notificationID);
	}

	public static void CancelAllNotifications () {
		SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications ();
	}
}
