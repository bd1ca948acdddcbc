// Shared by the store stand-ins (Prime31 IAP, Unity IAP): reads the store catalogue (RALMENEX_STORE), the prices the store sells at.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

static class StoreCatalogue
{
    /// <summary>
    /// id → (price, currency) from the stand-in's test override or the setting; null when there is no
    /// catalogue (every product then sells at 0.99 USD, see TryGetPrice).
    /// </summary>
    internal static Dictionary<string, KeyValuePair<string, string>> Load(string file)
    {
        if (string.IsNullOrEmpty(file))
        {
            file = Environment.GetEnvironmentVariable("RALMENEX_STORE");
        }
        if (string.IsNullOrEmpty(file) || !File.Exists(file))
        {
            return null;
        }
        Dictionary<string, KeyValuePair<string, string>> catalogue = new Dictionary<string, KeyValuePair<string, string>>();
        using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
        {
            foreach (JsonElement product in document.RootElement.GetProperty("products").EnumerateArray())
            {
                JsonElement price = product.GetProperty("price");
                JsonElement currency;
                catalogue[product.GetProperty("id").GetString()] = new KeyValuePair<string, string>(
                    price.ValueKind == JsonValueKind.String ? price.GetString() : price.GetRawText(),
                    product.TryGetProperty("currency", out currency) ? currency.GetString() : "USD");
            }
        }
        return catalogue;
    }

    /// <summary>
    /// Whether the catalogue sells the product, and at what (price, currency); without a catalogue every
    /// product sells at 0.99 USD.
    /// </summary>
    internal static bool TryGetPrice(Dictionary<string, KeyValuePair<string, string>> catalogue, string id, out KeyValuePair<string, string> price)
    {
        price = new KeyValuePair<string, string>("0.99", "USD");
        return catalogue == null || catalogue.TryGetValue(id, out price);
    }
}
