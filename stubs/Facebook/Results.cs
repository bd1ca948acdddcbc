// Stand-in for Facebook SDK for Unity (Facebook.Unity): result types handed to the callbacks.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    class Result : ILoginResult, IGraphResult, IAppInviteResult, IShareResult
    {
        public string Error { get; set; }

        public bool Cancelled { get; set; }

        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();

        public string PostId { get; set; }
    }
}
