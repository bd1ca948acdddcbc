/*
 * Attaches a MonoBehaviour whose Start method does nothing.
 */
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{
	void Start ()
	{
	}
}
