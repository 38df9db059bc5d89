// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB, its results and delegates. It answers as for a user who
// is not signed in and whose sign-in is refused: no access token, every log-in and payment answers an error.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IPayResult : IResult
    {
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    public static class FB
    {
        private class RefusedResult : ILoginResult, IPayResult
        {
            public string Error { get; set; }
            public bool Cancelled => false;
            public AccessToken AccessToken => null;
        }

        public static class Canvas
        {
            public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
                string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback) =>
                Refuse(callback, "Pay " + product);
        }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Fixed at false, unlike the SDK, where it is true after a log-in succeeds.
        /// </summary>
        public static bool IsLoggedIn => false;

        public static void Init(InitDelegate onInitComplete)
        {
            Debug.Log("FB: initialized");
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) =>
            Refuse(callback, "log in with " + string.Join(",", permissions));

        public static void LogOut() => Debug.Log("FB: log out");

        private static void Refuse<T>(FacebookDelegate<T> callback, string request) where T : IResult
        {
            Debug.Log("FB: " + request + ": refused, not signed in");
            // Answers at once, inside the call; the SDK calls back later, when its dialog or
            // request ends.
            if (callback != null) callback((T)(IResult)new RefusedResult { Error = "User is not signed in to Facebook" });
        }
    }
}
