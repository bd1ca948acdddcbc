/*
 * Opens a game-experience session on startup and whenever the app regains focus, and closes it
 * when focus is lost.
 */
using UnityEngine;
using static User;

public class GameExperienceController : MonoBehaviour {

    void Awake()
    {
        GameExperience.StartSession();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
            GameExperience.StartSession();
        else
            GameExperience.CloseSession();
    }
}
