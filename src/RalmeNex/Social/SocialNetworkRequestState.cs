/*
 * Tells how a social network request ended: completed, cancelled or failed. Only failures carry an
 * error text.
 */
namespace RalmeNex.Social
{
    /// <summary>
    /// Result of a social network request. Each factory returns a new object, so callers may
    /// change it.
    /// </summary>
    public class SocialNetworkRequestState
    {
        public enum RequestState
        {
            Completed,
            Cancelled,
            Failed
        }

        public RequestState state;
        public string errorMessage;

        /// <summary>
        /// Private, so a state can only be made through the three factories.
        /// </summary>
        private SocialNetworkRequestState(RequestState state, string errorMessage)
        {
            this.state = state;
            this.errorMessage = errorMessage;
        }

        public static SocialNetworkRequestState Completed()
        {
            // errorMessage is empty, not null, for completed and cancelled requests.
            return new SocialNetworkRequestState(RequestState.Completed, string.Empty);
        }

        public static SocialNetworkRequestState Cancelled()
        {
            return new SocialNetworkRequestState(RequestState.Cancelled, string.Empty);
        }

        public static SocialNetworkRequestState Failed(string error)
        {
            return new SocialNetworkRequestState(RequestState.Failed, error);
        }
    }
}
