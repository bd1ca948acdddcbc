/*
 * Lazy singleton holding the roulette's config asset and the time the wheel next becomes
 * available. The time is stored in PlayerPrefs as invariant-culture text and read back on first
 * access. The wheel counts as available once that time has passed.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections.Generic;

public class Roulette 
{
	public const string rouletteConfigAssetName = "Roulette";

	private static Roulette instance;
	private DateTime availableTime;

	private Roulette () {}

	private static Roulette LoadFromPrefs(RouletteConfig config)
	{
		// With no saved value the current UTC time is used, and the object initializer below
		// writes it back through the setter, so the first run saves it at once.
		DateTime availableTime = DateTime.Parse(PlayerPrefs.GetString("Roulette.availableTime",DateTime.UtcNow.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

		return new Roulette {
			Config = config,
			AvailableTime = availableTime
		};
	}

	/// <summary>
	/// Returns an instance of Roulette.
	/// </summary>
	/// <value>The instance.</value>
	public static Roulette Instance
	{
		get 
		{
			if (instance == null) 
			{
				RouletteConfig config = Resources.Load<RouletteConfig>(rouletteConfigAssetName);
				instance = LoadFromPrefs(config);
			}
			return instance;
		}
	}

	public RouletteConfig Config {
		get;
		private set;
	}

	public DateTime AvailableTime 
	{
		get 
		{
			return availableTime;
		}
		private set 
		{
			availableTime = value;
			PlayerPrefs.SetString("Roulette.availableTime", availableTime.ToString(CultureInfo.InvariantCulture));
		}
	}

	public bool IsAvailable
	{
		get
		{
			// The comparison is strict, so a saved time equal to the current instant does not yet
			// count as available.
			return AvailableTime.CompareTo(DateTime.UtcNow) < 0;
		}
	}

}

/// <summary>
/// The RouletteConfig determine prize sets for each wheel
/// </summary>
public class RouletteConfig : ScriptableObject {
	private int RefillTimeInMinutes = 10;
	public List<RoulettePrizeConfig> prizes;
}

/// <summary>
/// Abstract RoulettePrize - prize from the roulette
/// </summary>
public abstract class RoulettePrizeConfig :  ScriptableObject  {
}
