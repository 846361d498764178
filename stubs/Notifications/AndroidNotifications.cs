// Stand-in for Area730 Android Notifications: prints what the phone would schedule (with its id: a later one of the same id replaces it) or clear.
using UnityEngine;

namespace Area730.Notifications
{
	public class Notification
	{
		public int id;
		public string title, body;
		public long delay;
	}

	public class NotificationBuilder
	{
		Notification n;
		public NotificationBuilder(int id, string title, string body) { n = new Notification { id = id, title = title, body = body }; }
		public NotificationBuilder setTicker(string ticker) { return this; }
		public NotificationBuilder setDelay(long ms) { n.delay = ms; return this; }
		public NotificationBuilder setAutoCancel(bool autoCancel) { return this; }
		public NotificationBuilder setSmallIcon(string icon) { return this; }
		public NotificationBuilder setLargeIcon(string icon) { return this; }
		public Notification build() { return n; }
	}

	public static class AndroidNotifications
	{
		public static void scheduleNotification(Notification n) { EngineHost.Report("notification: " + n.title + " | " + n.body + " | in " + n.delay / 1000 + " s (id " + n.id + ")"); }
		public static void cancelAll() { EngineHost.Report("notifications cleared"); }
		public static void clearAll() { }
	}
}
