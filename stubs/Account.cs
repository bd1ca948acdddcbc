// Shared by the sign-in stand-ins (Facebook, VK, Google Play Games): reads the account file (RALMENEX_ACCOUNT), one section per network.
using System;
using System.IO;
using System.Text.Json;

static class Account
{
    /// <summary>
    /// The named section from the stand-in's test override or the setting, when it is an object with an id;
    /// false without a file or such a section.
    /// </summary>
    internal static bool TryLoad(string file, string name, out JsonElement section)
    {
        section = default(JsonElement);
        if (string.IsNullOrEmpty(file))
        {
            file = Environment.GetEnvironmentVariable("RALMENEX_ACCOUNT");
        }
        if (string.IsNullOrEmpty(file) || !File.Exists(file))
        {
            return false;
        }
        using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
        {
            JsonElement found;
            if (!document.RootElement.TryGetProperty(name, out found) || Id(found) == null)
            {
                return false;
            }
            section = found.Clone();
            return true;
        }
    }

    /// <summary>
    /// The "id" as text (a number as written); null when the element is not an object with an id.
    /// </summary>
    internal static string Id(JsonElement element)
    {
        JsonElement id;
        if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty("id", out id))
        {
            return null;
        }
        return id.ValueKind == JsonValueKind.String ? id.GetString() : id.GetRawText();
    }

    internal static string Text(JsonElement element, string name)
    {
        JsonElement value;
        return element.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : string.Empty;
    }
}
