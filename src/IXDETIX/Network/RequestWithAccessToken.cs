using System;

namespace IXDETIX.Network
{
	/// <summary>
	/// A request sent with the access token that is current when it goes out.
	/// </summary>
	public class RequestWithAccessToken<TResponse, TError> : RestRequest<TResponse, TError> where TResponse : RestResponse where TError : ErrorResponse, new()
	{
		public RequestWithAccessToken(string url, string httpMethod, float timeOut, Action<TResponse, TError> callback, GetAccessTokenDelegate getAccessToken)
			: base(url, httpMethod, timeOut, callback, getAccessToken)
		{
		}

		protected override string GetURLParams()
		{
			return string.Format("access_token={0}", GetAccessToken != null ? GetAccessToken() : string.Empty);
		}
	}
}
