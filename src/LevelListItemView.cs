using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One post of the level feed: photo (once the level is completed), comments, high score and
/// rating. A tap raises onSelected.
/// </summary>
public class LevelListItemView : MonoBehaviour
{
    public Text highscoreText;
    public Text commentsText;
    public Image photoImage;
    public Image ratingImage;
    /// <summary>
    /// Indexed by rating, so it needs an entry for every rating value.
    /// </summary>
    public List<Sprite> ratingSprites;
    public LayoutElement layoutElement;

    public event Action<Level> onSelected;

    protected Level level;
    protected bool elemetsAreVisible;

    BundleImageLoader imageLoader;
    bool photoLoaded;
    RectTransform rectTransform;

    public RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();
            return rectTransform;
        }
    }

    public virtual void Setup(Level level)
    {
        this.level = level;
        gameObject.name = "Post_" + level.ID;
        commentsText.text = level.Config.Comments;
        ShowViewElements(true);
        UpdateValues();
        LoadPhoto();
    }

    public virtual void UpdateValues()
    {
        if (level.IsUnlocked)
        {
            highscoreText.text = level.Data.Highscores.ToString();
            ratingImage.sprite = ratingSprites[level.Data.Rating];
            photoImage.gameObject.SetActive(level.IsCompleted);
            LoadPhoto();
        }
        commentsText.enabled = level.IsCompleted;
        gameObject.SetActive(level.IsUnlocked);
    }

    /// <summary>
    /// The tap on the post.
    /// </summary>
    public void OnItemClick()
    {
        if (onSelected != null)
            onSelected(level);
    }

    protected virtual void ShowViewElements(bool flag)
    {
        ratingImage.gameObject.SetActive(flag);
        highscoreText.gameObject.SetActive(flag);
        commentsText.gameObject.SetActive(flag);
        photoImage.gameObject.SetActive(level.IsCompleted && flag);
        elemetsAreVisible = flag;
    }

    void OnEnable()
    {
        // OnEnable also runs on Instantiate, before Setup. Subclasses that do not call the base
        // UpdateValues get a newly completed level's photo here.
        if (level != null)
            LoadPhoto();
    }

    /// <summary>
    /// The small photo comes from its asset bundle once the level is completed; it is loaded once.
    /// </summary>
    void LoadPhoto()
    {
        if (photoLoaded || imageLoader != null || !level.IsCompleted)
            return;
        imageLoader = new BundleImageLoader();
        imageLoader.LoadBundleImage(level.ID, level.Config.SmallImagePath, 0, (sprite) => {
            imageLoader = null;
            photoLoaded = true;
            photoImage.sprite = sprite;
        });
    }
}
