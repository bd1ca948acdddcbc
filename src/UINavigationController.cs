using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stack of screens. The screens from the top down to the first one that is not an overlay are
/// visible (active), the others are hidden. Only screens whose visibility changes get the appear
/// and disappear calls, so a screen under a dialog keeps its state.
/// </summary>
public class UINavigationController : MonoBehaviour
{
    /// <summary>
    /// Pushed on Start when nothing was pushed before.
    /// </summary>
    public UIViewController rootViewController;

    List<UIViewController> stack = new List<UIViewController>();

    public UIViewController current
    {
        get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
    }

    void Start()
    {
        if (rootViewController != null && stack.Count == 0)
            Push(rootViewController);
    }

    void Update()
    {
        // The Android back key.
        if (Input.GetKeyDown(KeyCode.Escape) && current != null)
            current.Back();
    }

    public void Push(UIViewController vc)
    {
        List<UIViewController> newStack = new List<UIViewController>(stack);
        newStack.Add(vc);
        SetStack(newStack);
    }

    /// <summary>
    /// Pops down to root, then pushes vc; a root that is not in the stack replaces the whole stack.
    /// </summary>
    public void Push(UIViewController vc, UIViewController root)
    {
        int rootIndex = stack.IndexOf(root);
        List<UIViewController> newStack = rootIndex >= 0 ? stack.GetRange(0, rootIndex + 1) : new List<UIViewController> { root };
        newStack.Add(vc);
        SetStack(newStack);
    }

    /// <summary>
    /// The bottom screen is never popped.
    /// </summary>
    public void Pop()
    {
        if (stack.Count < 2)
            return;
        List<UIViewController> newStack = new List<UIViewController>(stack);
        newStack.RemoveAt(newStack.Count - 1);
        SetStack(newStack);
    }

    void SetStack(List<UIViewController> newStack)
    {
        List<UIViewController> wasVisible = VisibleScreens(stack);
        List<UIViewController> willBeVisible = VisibleScreens(newStack);
        List<UIViewController> disappearing = wasVisible.FindAll(x => !willBeVisible.Contains(x));
        List<UIViewController> appearing = willBeVisible.FindAll(x => !wasVisible.Contains(x));
        appearing.Reverse();
        // The stack changes first, so callbacks that push or pop work on the new stack.
        stack = newStack;

        foreach (var vc in disappearing)
            vc.ViewWillDisappear();
        foreach (var vc in appearing)
        {
            vc.gameObject.SetActive(true);
            vc.ViewWillAppear();
        }
        foreach (var vc in disappearing)
        {
            vc.gameObject.SetActive(false);
            vc.ViewDidDisappear();
        }
        foreach (var vc in appearing)
        {
            // A callback may already have hidden it again.
            if (vc.IsVisible)
                vc.ViewDidAppear();
        }
    }

    /// <summary>
    /// Top first.
    /// </summary>
    static List<UIViewController> VisibleScreens(List<UIViewController> screens)
    {
        List<UIViewController> visible = new List<UIViewController>();
        for (int i = screens.Count - 1; i >= 0; i--)
        {
            if (!visible.Contains(screens[i]))
                visible.Add(screens[i]);
            if (!screens[i].isOverlay)
                break;
        }
        return visible;
    }
}
