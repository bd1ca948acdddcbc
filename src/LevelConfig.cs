/*
 * A level asset holding normal and easy gameplay configs, a level type and a background ID. It
 * builds localized texts and resource paths from the level ID. GetGameConfig lets remote config
 * override either gameplay config: a JSON string stored under the ID, or under the ID plus
 * "_Easy", replaces the asset default when it parses.
 */
using UnityEngine;
using I2.Loc;


public class LevelConfig : RemoteConfigObject {

	public bool backGroundOffset;

	#region Paths
	public static readonly string smallPhotosDirectory = "SophiesPhotos/Small/";
	public static readonly string largePhotosDirectory = "SophiesPhotos/Large/";
	public static readonly string backgroundsDirectory = "Backgrounds/";

	#endregion


	#region Public fields
	public string backGroundId = "Default";
	public LevelType type;
	public LevelGameConfig defaultGameConfig;
	public LevelGameConfig defaultEasyGameConfig;
	#endregion

	#region Remote config
	/// <summary>
	/// Only the normal default config is returned as JSON; the easy config is not included.
	/// </summary>
	protected override string ConfigObjectJson
	{
		get { return JsonUtility.ToJson(defaultGameConfig); }
	}
	#endregion


	/// <summary>
	/// Looks up the term "&lt;ID&gt;_Title" and falls back to the asset's name when there is no
	/// translation.
	/// </summary>
	public string Title
	{
		get {
			string title = string.Empty;
			string termFormat = string.Format("{0}_Title", ID);
			if (LocalizationManager.TryGetTermTranslation(termFormat, out title))
			{
				return title;
			}
			return this.name;
		}
	}

	public string Comments
	{
		get {
			string title = string.Empty;
			string termFormat = string.Format("{0}_Comments", ID);
			if (LocalizationManager.TryGetTermTranslation(termFormat, out title))
			{
				return title;
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// A level with tasks shows only the tasks text. Otherwise the bronze target text is joined
	/// with the "InTapsStep" phrase (for Steps levels) or the "InSecondsStep" phrase, formatted
	/// with stepsCount.
	/// </summary>
	public string Descriprion {
		get {
			if (GetGameConfig(false).tasks.Count > 0)
				return TasksDescription;
			string title = string.Empty;
			string term = type == LevelType.Steps ? "InTapsStep" : "InSecondsStep";
			title = string.Empty;
			LocalizationManager.TryGetTermTranslation(term, out title);
			return LikesTargetDescription + " " + string.Format(title, GetGameConfig(false).stepsCount);
		}
	}

	public string LikesTargetDescription {
		get {
			string title = string.Empty;
			string term = "LevelTargetLikes";
			// This English text is used when the term has no translation; {0} receives
			// bronzeLikeScore.
			title = "Get {0} likes";
			string translation;
			if (LocalizationManager.TryGetTermTranslation(term, out translation))
				title = translation;
			return string.Format(title, GetGameConfig(false).levelLikes.bronzeLikeScore);
		}
	}
	
	public string TasksDescription {
		get {
			string title = string.Empty;
			if (GetGameConfig(false).tasks.Count > 0)
			{
				string term = "LevelTargetTasks";
				title = "Collect all orders";
				string translation;
				if (LocalizationManager.TryGetTermTranslation (term, out translation))
					title = translation;
			}
			return title;
		}
	}

	public string SmallImagePath {
		get { return smallPhotosDirectory + ID; }
	}

	public string LargeImagePath {
		// Only the large path lower-cases the ID; the small path keeps its case.
		get { return largePhotosDirectory + ID.ToLower(); }
	}

	public string BackgroundPath {
		get { return backgroundsDirectory + backGroundId; }
	}

	public LevelGameConfig GetGameConfig (bool easy) {
		string configKey = easy ? ID + "_Easy" : ID;
		string configJson = RemoteConfig.Instance.GetStringValue (configKey, null);
		LevelGameConfig conf = easy ? defaultEasyGameConfig : defaultGameConfig;
		// An empty or missing remote value, or JSON that deserializes to null, keeps the asset
		// default.
		if (!string.IsNullOrEmpty (configJson)) {
			var config = JsonUtility.FromJson<LevelGameConfig> (configJson);
			if (config != null)
				conf = config;
		}
		return conf;
	}
}
