/*
 * Keeps this object alive across scene loads and starts a Flurry session in Awake using the
 * Android API key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FlurryInit : MonoBehaviour {

	public string iosAPIKey;
	public string androidAPIKey;

	private string APIKey
	{
		get
		{
			return androidAPIKey;
		}
	}

	void Awake () {
		DontDestroyOnLoad(gameObject);	
		FlurryAndroid.onStartSession(APIKey, false, false);
	}
}
