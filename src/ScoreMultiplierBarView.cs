/*
 * Animates a score-multiplier bar where progress is a float: its whole part is the multiplier
 * level and its fraction is the bar fill. UpdateBar only sets a target, and Update moves the shown
 * progress toward it at barSpeed per second. Each time the whole part changes, Update refreshes
 * the "Nx" label, plays the sound and restarts a scale pulse on the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreMultiplierBarView : MonoBehaviour {
    public TaskIconsConfig iconConfig;
    public Image icon;
    public Image progressBarImage;
    public Text multiplierText;
    public AudioClip multiplierSFX;
    public AudioSource audioSource;
    private RectTransform multiplierTextTransform;
    private float currentProgress = 0f;
    private float targetProgress = 0f;
    private int currentMultiplier = 1;
    public float barSpeed = 1.5f;
    private float multiplierLabeScaleFactor = 1.1f;
    private float showMultiplierCollectedTime = 0.5f;

    private RectTransform MultiplierTextTransform
    {
        get
        {
            if (multiplierTextTransform == null)
                multiplierTextTransform = multiplierText.rectTransform;
            return multiplierTextTransform;
        }
    }

    public void Setup(Game game)
    {
        var config = game.scoreMultiplier.Config;
        this.gameObject.SetActive(game.scoreMultiplier.IsActivated);
        icon.sprite = iconConfig.GetSpriteByType(config.ballType, config.ballColor);
        currentProgress = 0f;
        targetProgress = 0f;
        currentMultiplier = 1;
        multiplierText.text = string.Format("{0}x", currentMultiplier);
        progressBarImage.fillAmount = currentProgress % 1f;
        UpdateBar(game.scoreMultiplier);
    }

    public void UpdateBar(ScoreMultiplier multiplier)
    {
        targetProgress = multiplier.FullProgress;
    }

    private void Update()
    {
        if (currentProgress == targetProgress)
            return;

        // Min makes the value land exactly on the target, so the equality check above stops
        // further work. A target below the current value is reached at once.
        currentProgress = Mathf.Min(barSpeed * Time.deltaTime + currentProgress, targetProgress);
        progressBarImage.fillAmount = currentProgress % 1f;
        // For example, progress 2.4 fills the bar to 40% and shows "3x".
        int multiplier = (int)currentProgress + 1;
        if (multiplier != currentMultiplier)
        {
            currentMultiplier = multiplier;
            multiplierText.text = string.Format("{0}x", currentMultiplier);
            if (multiplierSFX != null)
                audioSource.PlayOneShot(multiplierSFX);
            this.StopCoroutine("ShowMultiplierCollected");
            this.StartCoroutine("ShowMultiplierCollected");
        }
    }

    private System.Collections.IEnumerator ShowMultiplierCollected()
    {
        float timer = 0f;
        while (true)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.unscaledDeltaTime;
            // The scale rises from 1 to 2.1 at the midpoint (0.25 s) and returns to 1. Using
            // unscaled time keeps the pulse running while the time scale is zero.
            float mScale = Mathf.Sin(Mathf.PI * Mathf.Clamp01(timer / showMultiplierCollectedTime)) * multiplierLabeScaleFactor + 1f;
            MultiplierTextTransform.localScale = Vector3.one * mScale;
            if (timer > showMultiplierCollectedTime)
                break;
        }
    }
}
