/*
 * Runs three of the game's pieces under the engine host: an AutoDestroy effect clone, the
 * RemoteConfig singleton meeting a second copy created by a scene load, and Followers reloaded
 * from PlayerPrefs. Each test advances the host's clock or frames, then asserts through Unity's
 * object truth test, where a destroyed object counts as false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game's own MonoBehaviours and saved objects run under the engine stand-in as the game needs them.
/// </summary>
public class EngineTests : GameTest
{
    [Fact]
    public void AutoDestroy_EffectCloneIsRemovedAfterItsTimeNotBefore()
    {
        // As Game.QuitGame does with its result effect prefab.
        GameObject prefab = Host.MakePrefab(new GameObject("LevelCompletedEffect"));
        prefab.AddComponent<AutoDestroy>().time = 0.5f;

        GameObject effect = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        // 0.4 s is under the 0.5 s lifetime, so the clone still lives; 0.2 s more makes 0.6 s and
        // removes it, while the prefab stays.
        Host.RunFor(0.4f);
        Assert.True(effect);

        Host.RunFor(0.2f);
        Assert.False(effect);
        Assert.True(prefab);
    }

    [Fact]
    public void RemoteConfig_InstanceSurvivesSceneLoad_SceneCopyRemovesItself()
    {
        RemoteConfig copy = null;
        Host.RegisterScene("MainMenu", () => copy = new GameObject("SceneRemoteConfig").AddComponent<RemoteConfig>());
        RemoteConfig config = RemoteConfig.Instance;
        Host.RunFrame();

        SceneManager.LoadScene("MainMenu");
        Host.RunFor(0.1f);

        // The cast to object skips Unity's equality, proving the scene's copy was created; the
        // next assert shows it was then destroyed.
        Assert.NotNull((object)copy);
        Assert.False(copy);
        Assert.True(config);
        Assert.Same(config, RemoteConfig.Instance);
    }

    [Fact]
    public void Followers_AddedFollowersComeBackFromPrefs()
    {
        Followers followers = User.Player.Inventory.Followers;
        followers.Add("Level_1_1", 2);
        followers.Add("Level_1_1");
        followers.Add("Share", 4);

        Followers loaded = Followers.LoadFromPrefs();

        // 2 + 1 + 4 = 7 followers, and the two Level_1_1 adds merge into one transaction of 3.
        Assert.Equal(7, loaded.Count);
        Assert.Equal(2, loaded.transactions.Count);
        Assert.Equal(3, loaded.transactions.Find(t => t.sourceId == "Level_1_1").count);
    }
}
