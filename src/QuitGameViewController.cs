using System;
using UnityEngine;

/// <summary>
/// Give-up dialog over the game. The answer reaches the callback once the dialog is gone: true
/// gives up, false goes on.
/// </summary>
public class QuitGameViewController : UIViewController
{
    Action<bool> callback;
    bool isQuit;

    public void InitWithGame(Game game, Action<bool> isQuitCallback)
    {
        callback = isQuitCallback;
        isQuit = false;
        navigationController.Push(this);
    }

    public void OnQuitBtn()
    {
        Finish(true);
    }

    public void OnContinueBtn()
    {
        Finish(false);
    }

    public override void Back()
    {
        Finish(false);
    }

    void Finish(bool quit)
    {
        isQuit = quit;
        base.Back();
    }

    public override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        Action<bool> handler = callback;
        callback = null;
        if (handler != null)
        {
            handler(isQuit);
        }
    }
}
