/*
 * Gender reported to analytics, with Unknown when none is known.
 */
namespace RalmeNex.Analytics.Data
{
    public enum UserGender
    {
        Unknown,
        Male,
        Female
    }
}
