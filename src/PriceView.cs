using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Price of a shop item: a loading mark until the price is known, then the amount with the
/// currency icon (hidden when the currency has none).
/// </summary>
public class PriceView : MonoBehaviour
{
    public GameObject loadingView;
    public Text amountText;
    public Image currencyIcon;

    public void SetLoadingState()
    {
        HideAllViews();
        loadingView.SetActive(true);
    }

    public void SetPrice(Money price)
    {
        HideAllViews();
        amountText.text = price.FullAmountText;
        amountText.gameObject.SetActive(true);
        Sprite icon = price.CurrencyIcon;
        currencyIcon.sprite = icon;
        currencyIcon.gameObject.SetActive(icon != null);
    }

    public void HideAllViews()
    {
        loadingView.SetActive(false);
        amountText.gameObject.SetActive(false);
        currencyIcon.gameObject.SetActive(false);
    }
}
