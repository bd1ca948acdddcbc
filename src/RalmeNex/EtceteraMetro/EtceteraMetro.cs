using System;

namespace RalmeNex.EtceteraMetro
{
	/// <summary>
	/// Calls are accepted and written to the console; nothing is shown.
	/// </summary>
	public class EtceteraMetro
	{
		public static void ScheduleLocalNotification (string message, DateTimeOffset deliveryTime)
		{
			Console.WriteLine("Local notification at " + deliveryTime.ToString("u") + ": " + message);
		}
		
		public static void CancelLocalNotifications ()
		{
			Console.WriteLine("Local notifications cancelled");
		}
		
		public static void OpenWindowsStoreReviewPage (string appId)
		{
			Console.WriteLine("Store review page: " + appId);
		}
	}
}
