/*
 * Startup component for the first scene. It survives scene loads and starts in-app purchasing in
 * Awake. In Start it sets the frame rate, logs analytics, caches ads, migrates old player data,
 * signs in to social and game services, preloads large level images, fetches remote config, and
 * then switches to nextSceneName shortly after the splash screen ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using RalmeNex.Social;
using RalmeNex.FirebaseCloud;

public class Initialization : MonoBehaviour, IAuthDelegate
{
	public StoreConfig storeConfig;
	public string nextSceneName = "MainMenu";

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
		// Called in Awake so the purchase service is already initializing when Start methods in
		// the scene run.
		IAPService.Instance.Init(
			User.Player,
			storeConfig);
    }

	private void Start ()
	{
		Application.targetFrameRate = 60;

		GameScenario scenario = User.Player.GameScenario;

		ExternalAnalytics.LogAppOpen(RalmeNex.GameVersion.Revision);

		Debug.Log("Cache ads");
		AdvService.Instance.CacheAdvertistment();

		Legacy.UpdatePlayerData (User.Player);

		ISocialNetwork vkSN = SocialNetworks.GetSocialNetworkByType(SocialNetworkType.VKontakte);
		ISocialNetwork facebookSN = SocialNetworks.GetSocialNetworkByType(SocialNetworkType.Facebook);

		GameService.Instance.Authenticate ();
		// Facebook login events go to FirebaseAuth rather than this component; both social
		// networks then try a silent login with no completion callback.
		facebookSN.RegisterAuthDelegate(FirebaseAuth.Instance);
		vkSN.SilentLogin(null);
		facebookSN.SilentLogin (null);

		List<string> preloadPaths = new List<string> ();

		// Scenario levels are queued before time-episode levels, and that order carries into both
		// loading passes.
		foreach (Level l in scenario.ScenarioLevels) {
			string path = l.Config.LargeImagePath;
			preloadPaths.Add (path);
		}

		foreach (Level l in scenario.TimeEpisode.Levels) {
			string path = l.Config.LargeImagePath;
			preloadPaths.Add (path);
		}
			
		foreach (string p in preloadPaths) {
			BundleLoader.Instance.LoadBundle(p);
		}
		
		// Every path is requested twice: first with the default call, then with 1 as second
		// argument. The second pass starts only after all first-pass requests were issued.
		foreach (string p in preloadPaths) {
			BundleLoader.Instance.LoadBundle(p, 1);
		}

		RemoteConfig.Instance.FetchAsync();

		StartCoroutine(WaitForEndSplash());
    }

    private IEnumerator WaitForEndSplash()
    {
		while (true)
        {
            yield return null;
            if (!Application.isShowingSplashScreen)
            {
                // Invoked by method name, so renaming LoadMainMenu breaks the scene switch; the
                // extra second passes after the splash closes.
                Invoke("LoadMainMenu", 1);
                yield break;
            }
        }
    }

    void LoadMainMenu()
    {
        SceneManager.LoadScene(nextSceneName);
    }

	/// <summary>
	/// IAuthDelegate callbacks that only log.
	/// </summary>
	public void OnLoggedIn(ISocialNetwork network)
	{
		Debug.Log("Delegate Facebook auth: loggedIn");
	}

	public void OnLogout(ISocialNetwork network)
	{
		Debug.Log("Delegate Facebook auth: logout");
	}
}
