using System;
using UnityEngine;

/// <summary>
/// Five star buttons; a tap raises onRate with the number of stars.
/// </summary>
public class RateStarsView : MonoBehaviour
{
    public event Action<int> onRate;

    public void Init()
    {
        gameObject.SetActive(true);
    }

    public void Terminate()
    {
        gameObject.SetActive(false);
    }

    public void OnStar1Btn() { Rate(1); }
    public void OnStar2Btn() { Rate(2); }
    public void OnStar3Btn() { Rate(3); }
    public void OnStar4Btn() { Rate(4); }
    public void OnStar5Btn() { Rate(5); }

    void Rate(int stars)
    {
        if (onRate != null)
            onRate(stars);
    }
}
