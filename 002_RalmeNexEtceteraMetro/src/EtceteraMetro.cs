using System;

namespace RalmeNex.EtceteraMetro
{
	/// <summary>
	/// Every method is an empty body, so calls are accepted and ignored.
	/// </summary>
	public class EtceteraMetro
	{
		public static void ScheduleLocalNotification (string message, DateTimeOffset deliveryTime)
		{
		}
		
		public static void CancelLocalNotifications ()
		{
		}
		
		public static void OpenWindowsStoreReviewPage (string appId)
		{
		}
	}
}
