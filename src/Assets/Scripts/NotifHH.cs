/*
 * Schedules Android local notifications for a pending gift and for reminders 7, 14 and 28 days
 * after the saved first day. CheckNotif runs at most about once per second unless forced.
 * scheduled records whether notifications are queued. Once the gift is under 10 seconds away,
 * everything is cancelled so a later pass can reschedule it.
 */
using UnityEngine;
using Area730.Notifications;

public static class NotifHH {

	static bool scheduled;
	static bool inited;
	static float lastChecked = -1;

	private static long[] Pattern(){
		int a = 200;
		int b = 500;
		long[] p = new long[] {0, a, a, a, a, b, a, a, a, a};

		return p;
	}

	/// <summary>
	/// Cancels pending notifications and clears shown ones; with _schedule true, a forced check
	/// immediately reschedules them.
	/// </summary>
	public static void ClearNotifs(bool _schedule = true){
		scheduled = false;
		AndroidNotifications.cancelAll ();
		AndroidNotifications.clearAll ();
		if (_schedule)
			CheckNotif (true);
	}

	//LOCAL NOTIF
	public static void CheckNotif(bool force = false){

		if (!inited) {
			inited = true;
		}

		//STILL TO RECEIVE GIFT, SCHEDULE
		if (scheduled) {
		
			if (Time.time-lastChecked>1 || force) {

				int t = GiftSystem.DifSeconds();
				if (t<10) {
					ClearNotifs(false); 
				}
			}
		}
		
		// && binds tighter than ||, so force re-enters this branch even when notifications are
		// already scheduled. A gift exactly 10 seconds away matches neither branch.
		if (!scheduled && Time.time-lastChecked>1 || force) {

			int t = GiftSystem.DifSeconds();
			if (t>10) {

				ClearNotifs(false); 

				ScheduleGift(t);

				ScheduleDays();

				scheduled = true;
			}
		}

		lastChecked = Time.time;
	}

	private static int ScheduleGift(int _seconds){
		int id = -1;
		
		// The delay is passed to the builder in milliseconds, so 60 seconds becomes 60000.
		int timeLocal = Mathf.RoundToInt(_seconds);
		if (timeLocal>0) {
			NotificationBuilder builder = new NotificationBuilder(
				
				101, //notification id
				Localization.GetText(35), //first line with bold font (title)
				Localization.GetText(36) //second line (text)
				
			);

			builder
				.setTicker(Localization.GetText(35))
				.setDelay((long)timeLocal*1000)
				.setAutoCancel(true)
				.setSmallIcon("face2")
				.setLargeIcon("face");	
			
			AndroidNotifications.scheduleNotification(builder.build());
			
		}
		
		return id;
	}

	private static void ScheduleDays(){
		// Each milestone is scheduled only while fewer days than that milestone have passed since
		// firstDay.
		int startDay = SaveCentral.GetInt("firstDay");
		int nowDay = AnalyticsUn.NowDay();
		
		int diff = nowDay-startDay;
		
		if (diff<7) {
			ScheduleDay(7);
		}

		if (diff<14) {
			ScheduleDay(14);
		}

		if (diff<28) {
			ScheduleDay(28);
		}
	}

	/// <summary>
	/// firstDay is read as a day count since 1970-01-01. The result is the seconds from local now
	/// until firstDay plus _days, so 7.75 lands at 18:00 on day 7.
	/// </summary>
	private static int GetDiffForDay(float _days){
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		System.DateTime first = epochStart.AddDays(SaveCentral.GetInt("firstDay"));
		System.DateTime someDay = first.AddDays(_days);
		
		System.TimeSpan diff = someDay - System.DateTime.Now;
		return (int)diff.TotalSeconds;
	}

	/// <summary>
	/// Notification ids 107, 114 and 128 keep each milestone distinct from the gift id 101.
	/// </summary>
	private static int ScheduleDay(int _days){
		int id = -1;
		
		int timeLocal = GetDiffForDay(_days+0.75f);
		
		if (timeLocal>0) {
			NotificationBuilder builder = new NotificationBuilder(
				100 + _days, //notification id
				Localization.GetText(64), //first line with bold font (title)
				Localization.GetText(65) //second line (text)
				
			);

			builder
				.setTicker(Localization.GetText(64))
				.setDelay((long)timeLocal*1000)
				.setAutoCancel(true)
				.setSmallIcon("face2")
				.setLargeIcon("face");		
			
			AndroidNotifications.scheduleNotification(builder.build());
			
		}
		
		return id;
	}

}
