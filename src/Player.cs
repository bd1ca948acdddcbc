using UnityEngine;

/// <summary>
/// The save game. Every part is loaded from PlayerPrefs when the player is created.
/// </summary>
public class Player
{
    public const string gameScenarioAssetName = "GameScenario";

    public Player()
    {
        Settings = Settings.LoadFromPrefs(User.GameExperience.FirstRunDate);
        Inventory = new Inventory();
        Wallet = new Wallet();
        GameScenario = new GameScenario(Resources.Load<GameScenarioConfig>(gameScenarioAssetName), Inventory.Followers.Count);
    }

    public Settings Settings { get; private set; }
    public Inventory Inventory { get; private set; }
    public Wallet Wallet { get; private set; }
    public GameScenario GameScenario { get; private set; }
}
