namespace RalmeNex.Social
{
    public interface ISocialProfile
    {
        string Id { get; }
        string Firstname { get; }
        string Lastname { get; }
        string Fullname { get; }
        /// <summary>
        /// May be null when the network gave no picture.
        /// </summary>
        ISocialNetworkImage Photo { get; }
        bool HasMobile { get; }
        bool IsAppUser { get; }
    }
}
