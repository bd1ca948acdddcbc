using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rating bar from 0 to 3: the bar fills by a third per rating and each reached rating lights
/// its star.
/// </summary>
public class RatingProgressView : MonoBehaviour
{
    public Image progressBarImage;
    public List<Image> starImages;
    public Sprite starOnSprite;
    public Sprite starOffSprite;

    public void UpdateValues(float ratingProgress)
    {
        progressBarImage.fillAmount = Mathf.Clamp01(ratingProgress / 3f);
        for (int i = 0; i < starImages.Count; i++)
        {
            starImages[i].sprite = ratingProgress >= i + 1 ? starOnSprite : starOffSprite;
        }
    }
}
