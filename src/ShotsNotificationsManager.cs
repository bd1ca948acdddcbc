/*
 * Schedules a lives-refill reminder. On start or when focus returns, pending local notifications
 * are cancelled. When focus is lost, notifications are enabled and the player has at most three
 * lives, one is scheduled at the refill time with localized text, falling back to
 * notificationText.
 */
using I2.Loc;
using System;
using UnityEngine;

public class ShotsNotificationsManager : MonoBehaviour
{
	public const int shotsCountForNotifications = 3;
	public const string shotsNotificationLocId = "PushNotification_Shots";
	public string notificationText = "Hey full lives";

	private int notifictionID = -1;

	public string NotificationText {
		get {
			string result = string.Empty;
			if (LocalizationManager.TryGetTermTranslation(shotsNotificationLocId, out result)) {
				return result;
			} else {
				return notificationText;
			}
		}
	}

	/// <summary>
	/// -1 marks no stored ID; the cached value is re-read from PlayerPrefs while it is -1 and
	/// written back only when it changes.
	/// </summary>
	private int NotifictionID {
		get {
			if (notifictionID == -1) {
				notifictionID = PlayerPrefs.GetInt("ShotsNotificationID", -1);
			}
			return notifictionID;
		}
		set {
			if (value != notifictionID) {
				notifictionID = value;
				PlayerPrefs.SetInt("ShotsNotificationID", notifictionID);
			}
		}
	}

	private void Start()
	{
		ClearNotifications();
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus) {
			ClearNotifications();
		} else {
			if (User.Player.Settings.Notifications) {
				if (User.Player.Inventory.Lives.AvailableLivesCount <= shotsCountForNotifications) {
					ScheduleNotification();
				}
			}
		}
	}
	
	private void ClearNotifications()
	{
		RalmeNex.EtceteraMetro.EtceteraMetro.CancelLocalNotifications();
		if (NotifictionID != -1) {
			NotifictionID = -1;
		}
	}
	
	private void ScheduleNotification()
	{
		// The delay is measured against RalmeNex.RealDateTime's clock, then added to the device's
		// UTC time, with fractions of a second dropped.
		long seconds = (long)(User.Player.Inventory.Lives.RefillTime - RalmeNex.RealDateTime.DateTime.UtcNow).TotalSeconds;
		RalmeNex.EtceteraMetro.EtceteraMetro.ScheduleLocalNotification(NotificationText, DateTimeOffset.UtcNow.AddSeconds(seconds));
	}
}
