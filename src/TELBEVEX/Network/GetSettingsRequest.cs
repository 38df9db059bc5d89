/*
 * Settings request whose callback receives a SettingsResponse or an ErrorResponse. The constructor
 * maps the runtime platform to a number that is sent in the query. When a token getter is
 * supplied, it is called every time the query is built and replaces the stored token.
 */
using System;
using IXDETIX.Network;
using UnityEngine;

namespace TELBEVEX.Network
{
    public class GetSettingsRequest : RestRequest<SettingsResponse, ErrorResponse>
    {
        protected string access_token = string.Empty;
        /// <summary>
        /// Holds -1 only until the constructor runs.
        /// </summary>
        protected int platform = -1;

        public GetSettingsRequest(string url, string httpMethod, float timeOut, Action<SettingsResponse, ErrorResponse> callback, GetAccessTokenDelegate getAccessToken, string access_token, RuntimePlatform platform) : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.access_token = access_token;

            // iPhone maps to 1, Android to 2, and every other platform to 0.
            if (platform == RuntimePlatform.IPhonePlayer)
            {
                this.platform = 1;
            }
            else if (platform == RuntimePlatform.Android)
            {
                this.platform = 2;
            }
            else
            {
                this.platform = 0;
            }
        }

        protected override string GetURLParams()
        {
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }

            // For example, token abc on Android gives access_token=abc&platform=2.
            return string.Format("access_token={0}&platform={1}", access_token, platform);
        }
    }
}
