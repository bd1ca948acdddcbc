/*
 * Holds a currency type with either a numeric amount or preset text, and builds a display string
 * from them. FullAmountText puts AmountText into a currency pattern looked up through I2
 * Localization.
 */
using UnityEngine;

[System.Serializable]
public class Money
{
    public MoneyType currency;
    public float     amount;
    [HideInInspector]public string    amountText;
    [HideInInspector]public string    currencyCode;
    /// <summary>
    /// Only the text is stored and amount stays 0, but AmountText prefers non-empty text over the
    /// free label.
    /// </summary>
    public Money(string amountText, MoneyType currency, string currencyCode = ""){
        this.amountText = amountText;
        this.currency   = currency;
        this.currencyCode = currencyCode;
    }
    public Money(float amount, MoneyType currency, string currencyCode = ""){
        amountText = amount.ToString();
        this.amount = amount;
        this.currency = currency;
        this.currencyCode = currencyCode;
    }
    public Money(MoneyType currency){
        this.currency = currency;
    }
    protected Money(){}

    public Sprite CurrencyIcon{
        get{ 
            return Resources.Load<Sprite>(currency.ToString()+"Money_Icon");
        }
    }
    public string PriceFormat{
        get{ 
            // Without a currency code the amount is shown bare. Otherwise the term
            // CurrencyCode_<code> supplies the pattern, or else the code is appended, so code EUR
            // with amount 5 and no translation gives "5 EUR".
            if(string.IsNullOrEmpty(currencyCode)) return "{0}";
            string price = string.Empty;
            string key = string.Format("CurrencyCode_{0}",currencyCode);
            if(I2.Loc.LocalizationManager.TryGetTermTranslation (key, out price))
                return price;
            return "{0} " + currencyCode;
        }
    }
    public string FullAmountText{
        get{
            return string.Format(PriceFormat,AmountText);
        }
    }
    protected string AmountText{
        get{ 
            // Empty text with amount 0 becomes the localized Free label, as with Money(MoneyType),
            // which sets neither.
            if(string.IsNullOrEmpty(amountText)){
                if(amount == 0){
                    string title = "Free";
                    string key = string.Format("Free",currencyCode);
                    string translation;
                    if (I2.Loc.LocalizationManager.TryGetTermTranslation(key, out translation))
                        title = translation;
                    return title;
                }else return amount.ToString();
            }
            else{ 
                return amountText;
            }
        }
    }
}
