/*
 * Manages a reminder for the next time-locked level. While the app is in focus, pending local
 * notifications are cancelled. When focus is lost, if the player allows notifications and the next
 * unlock is still ahead, one notification is scheduled for that moment with localized text,
 * falling back to notificationText.
 */
using I2.Loc;
using System;
using UnityEngine;

public class LevelsNotificationsManager : MonoBehaviour
{
	public const string levelsNotificationLocId = "PushNotification_Levels";
	public string notificationText = "There is a new photo with Sophie";

	/// <summary>
	/// -1 means no stored ID; the getter re-reads PlayerPrefs while the cached value is -1, and the
	/// setter writes only on change.
	/// </summary>
	private int notifictionID = -1;

	public string NotificationText {
		get {
			string result = string.Empty;
			if (LocalizationManager.TryGetTermTranslation(levelsNotificationLocId, out result)) {
				return result;
			} else {
				return notificationText;
			}
		}
	}

	private int NotifictionID {
		get {
			if (notifictionID == -1) {
				notifictionID = PlayerPrefs.GetInt("LevelsNotificationID", -1);
			}
			return notifictionID;
		}
		set {
			if (value != notifictionID) {
				notifictionID = value;
				PlayerPrefs.SetInt("LevelsNotificationID", notifictionID);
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
				if (User.Player.GameScenario.TimeEpisode.NextLevelUnlockTime.CompareTo(DateTime.UtcNow) > 0) {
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
		// Fractional seconds are truncated; for example, an unlock 90.7 s ahead schedules the
		// notification 90 s from now.
		long seconds = (long)(User.Player.GameScenario.TimeEpisode.NextLevelUnlockTime - DateTime.UtcNow).TotalSeconds;
		RalmeNex.EtceteraMetro.EtceteraMetro.ScheduleLocalNotification(NotificationText, DateTimeOffset.UtcNow.AddSeconds(seconds));
	}
}
