/*
 * Level list entry that hides itself while its level is locked, and shows either a photo or a
 * no-photo button depending on whether the level is completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeLevelListItemView : LevelListItemView {
    public Button noPhotoBtn;

    public override void UpdateValues()
    {
        if (level.IsUnlocked)
        {
            highscoreText.text = level.Data.Highscores.ToString();
            photoImage.gameObject.SetActive(level.IsCompleted);
            noPhotoBtn.gameObject.SetActive(!level.IsCompleted);
            // Rating is used directly as an index into ratingSprites.
            ratingImage.sprite = ratingSprites[level.Data.Rating];
        }
        commentsText.enabled = level.IsCompleted;
        this.gameObject.SetActive(level.IsUnlocked);
    }

    protected override void ShowViewElements(bool flag)
    {
        if(!flag && elemetsAreVisible)
        {
            // Before the elements are hidden, the current height is stored as the preferred height
            // so the item keeps its size in the layout.
            layoutElement.preferredHeight = RectTransform.rect.height;
        }
        ratingImage.gameObject.SetActive(flag);
        highscoreText.gameObject.SetActive(flag);
        commentsText.gameObject.SetActive(level.IsCompleted && flag);
        photoImage.gameObject.SetActive(level.IsCompleted && flag);
        noPhotoBtn.gameObject.SetActive(!level.IsCompleted && flag);
        elemetsAreVisible = flag;
    }
    
}
