/*
 * Account data request whose callback receives an AccountResponse or an ErrorResponse. The access
 * token is sent in the URL query. When a token getter is supplied, it is called every time the
 * query is built and replaces the token given to the constructor.
 */
using System;
using IXDETIX.Network;

namespace TELBEVEX.Network
{
    public class GetAccountRequest : RestRequest<AccountResponse, ErrorResponse>
    {
        protected string access_token;

        public GetAccountRequest(string url, string httpMethod, float timeOut, Action<AccountResponse, ErrorResponse> callback, GetAccessTokenDelegate getAccessToken, string access_token) : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.access_token = access_token;
        }

        protected override string GetURLParams()
        {
            if (GetAccessToken != null)
            {
                access_token = GetAccessToken();
            }

            // For example, token abc gives the query access_token=abc.
            return string.Format("access_token={0}", access_token);
        }
    }
}
