/*
 * Destroys its own game object after a delay of `time` seconds.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public float time = 1f;
	void Start () {
		Invoke ("Remove", time);
	}
	
	void Remove () {
		Destroy (gameObject);
	}

}
