/*
 * Asset holding per-level sharing setup for Facebook and VKontakte. For each level and network it
 * keeps a list of localization terms and an object ID, and a share message is the translation of a
 * randomly picked term. Editor context menus rebuild the level list from the current scenario and
 * fill in the VKontakte terms.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using RalmeNex;
using RalmeNex.Social;

public class ShareConfig : ScriptableObject
{
	public List<LevelShareConfig> levels;
	public List<string> fbids;

	/// <summary>
	/// Linear search returning the first entry with that level ID, or null.
	/// </summary>
	public LevelShareConfig GetLevelShareConfig (string levelId)
	{
		foreach (LevelShareConfig config in levels) {
			if (config.levelId == levelId) {
				return config;
			}
		}
		return null;
	}

	[ContextMenu("SetLevels")]
	public void SetLevels () {
		// Replaces the whole list, discarding any configured texts, and adds one entry per
		// scenario level, then one per time-episode level.
		levels = new List<LevelShareConfig> ();
		foreach (Level l in User.Player.GameScenario.ScenarioLevels) {
			LevelShareConfig textsShares = new LevelShareConfig ();
			textsShares.levelId = l.ID;
			levels.Add (textsShares);
		}
		foreach (Level l in User.Player.GameScenario.TimeEpisode.Levels) {
			LevelShareConfig textsShares = new LevelShareConfig ();
			textsShares.levelId = l.ID;
			levels.Add (textsShares);
		}
	}

	[ContextMenu("FillVKTerms")]
	public void FillVKTerms () {
		foreach (LevelShareConfig config in levels) {
			config.vkontakte.messageLocalisationTerms.Clear();
			// Builds twenty terms numbered 001 through 020, padding 1 to 9 with two zeros and 10
			// to 20 with one.
			for (int i = 1; i < 10; i++) {
				config.vkontakte.messageLocalisationTerms.Add("VK_SharingMessage_00" + i);
			}
			for (int i = 10; i < 21; i++) {
				config.vkontakte.messageLocalisationTerms.Add("VK_SharingMessage_0" + i);
			}
		}
	}
}

[System.Serializable]
public class LevelShareConfig {
	public string levelId;
	public SocialRepostConfig facebook;
	public SocialRepostConfig vkontakte;

	public SocialRepostConfig GetSocialNetworkConfig (SocialNetworkType network) {
		switch (network) {
		case SocialNetworkType.Facebook:
			return facebook;
		case SocialNetworkType.VKontakte:
			return vkontakte;
		default:
			return null;
		}
	}
}

[System.Serializable]
public class SocialRepostConfig {
	public List<string> messageLocalisationTerms;
	public string objectId;

	public string ObjectId {
		get {
			return objectId;
		}
	}

	public string Message {
		get {
			// Random.Range with int arguments excludes the upper bound, so every index can be
			// picked; an empty list or a missing translation yields an empty string.
			string term = messageLocalisationTerms.Count > 0 ? messageLocalisationTerms [Random.Range (0, messageLocalisationTerms.Count)] : string.Empty;
			string result = string.Empty;
			if (!string.IsNullOrEmpty(term) && LocalizationManager.TryGetTermTranslation (term, out result)) {
				return result;
			} else {
				return string.Empty;
			}
		}
	}
}
