// Stands in for the Facebook SDK for Unity (Facebook.Unity): a sign-in stand-in with no network.
// Init succeeds; a login signs in a test user of its own (environment FB_STANDIN_USER,
// FB_STANDIN_TOKEN, FB_STANDIN_NAME, FB_STANDIN_EMAIL, with defaults); a Graph "/me" call answers
// from that user. Every result is handed to the game on the frame loop (EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Every call builds a Result, whose RawResult writes each value as a JSON string, and hands
    /// its callback over with EngineLoop.Post, so no callback runs inside the call. A login sets
    /// CurrentAccessToken only when its posted action runs, so IsLoggedIn stays false until that
    /// action has run. API reads the token at the moment it is called.
    /// </summary>
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { }
    public interface IAppLinkResult : IResult { string Url { get; } }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; private set; }
        public string TokenString { get; private set; }

        internal AccessToken(string userId, string tokenString)
        {
            UserId = userId;
            TokenString = tokenString;
        }
    }

    class Result : ILoginResult, IGraphResult, IAppLinkResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public AccessToken AccessToken { get; set; }
        public string Url { get; set; }

        public Result(Dictionary<string, object> values)
        {
            ResultDictionary = values;
            RawResult = "{" + string.Join(",", values.Select(v => Quote(v.Key) + ":" + Quote(Convert.ToString(v.Value)))) + "}";
        }

        static string Quote(string s)
        {
            var b = new StringBuilder("\"");
            foreach (char c in s)
                b.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            return b.Append('"').ToString();
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            EngineLoop.Post(() => { if (callback != null) callback(result); });
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            EngineLoop.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("FB.Init() has not been called");
            // Only logs here; the Facebook SDK reports the app activation to Facebook's servers.
            Debug.Log("[Facebook stand-in] app activated");
        }

        /// <summary>The test user grants the asked permissions; the token becomes current.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!IsInitialized)
                throw new InvalidOperationException("FB.Init() has not been called");
            string[] granted = (permissions ?? new string[0]).ToArray();
            var token = new AccessToken(Env("FB_STANDIN_USER", "fb-test-user"), Env("FB_STANDIN_TOKEN", "fb-test-token"));
            var result = new Result(new Dictionary<string, object>
            {
                { "user_id", token.UserId }, { "access_token", token.TokenString }, { "permissions", string.Join(",", granted) }
            }) { AccessToken = token };
            EngineLoop.Post(() =>
            {
                AccessToken.CurrentAccessToken = token;
                if (callback != null) callback(result);
            });
        }

        /// <summary>Answers "/me" (fields id, name, email, locale) for the signed-in test user.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            // formData is never read in this stub, while the Facebook SDK sends it as the
            // request's parameters.
            AccessToken token = AccessToken.CurrentAccessToken;
            string[] parts = query.Split('?');
            string path = parts[0].Trim('/');
            var values = new Dictionary<string, object>();
            string error = null;
            if (token == null)
                error = "An active access token must be used to query information about the current user.";
            else if (path != "me" || method != HttpMethod.GET)
                error = "Unsupported request in the stand-in: " + method + " " + query;
            else
            {
                var user = new Dictionary<string, string>
                {
                    { "id", token.UserId }, { "name", Env("FB_STANDIN_NAME", "Test User") },
                    { "email", Env("FB_STANDIN_EMAIL", token.UserId + "@example.com") }, { "locale", "en_US" }
                };
                string fields = parts.Length > 1 ? parts[1].Split('&').Where(p => p.StartsWith("fields=")).Select(p => p.Substring(7)).FirstOrDefault() : null;
                values["id"] = token.UserId;
                foreach (string field in (fields ?? "name").Split(','))
                    if (user.ContainsKey(field))
                        values[field] = user[field];
            }
            if (error != null)
                values["error"] = error;
            Answer(callback, (IGraphResult)new Result(values) { Error = error });
        }

        public static class Mobile
        {
            /// <summary>The stand-in app was not installed through a link, so Url is empty.</summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                Answer(callback, (IAppLinkResult)new Result(new Dictionary<string, object>()) { Url = string.Empty });
            }
        }
    }
}
