/*
 * Runs one call as a coroutine: Execute starts Send, which builds the parameters from
 * GetURLParams, sends them, waits for the reply and sorts it into a response or an error before
 * calling back. Stop can end the call from outside. The stopped flag and the webRequest field are
 * the state that Send and Stop share.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace IXDETIX.Network
{
	/// <summary>
	/// One REST call: its parameters go in the query (GET) or the form body (POST), it is signed
	/// with the current API key pair, and its reply is parsed into TResponse, or into TError when it
	/// fails. A refused connection, a time-out and an unparsable body become errors with their
	/// codes. The callback runs once, unless the request was stopped.
	/// </summary>
	public class RestRequest<TResponse, TError> : IRequest where TResponse : RestResponse where TError : ErrorResponse, new()
	{
		public const string API_KEY_HEADER = "X-Api-Key";
		public const string API_SIGNATURE_HEADER = "X-Api-Signature";

		protected readonly string url;
		protected readonly string httpMethod;
		protected readonly float timeOut;
		protected readonly Action<TResponse, TError> callback;
		protected readonly GetAccessTokenDelegate GetAccessToken;

		private UnityWebRequest webRequest;
		private Coroutine coroutine;
		private bool stopped;

		public RestRequest(string url, string httpMethod, float timeOut, Action<TResponse, TError> callback, GetAccessTokenDelegate getAccessToken)
		{
			this.url = url;
			this.httpMethod = httpMethod;
			this.timeOut = timeOut;
			this.callback = callback;
			GetAccessToken = getAccessToken;
		}

		/// <summary>
		/// Subclasses supply the whole query or body; the base sends none.
		/// </summary>
		protected virtual string GetURLParams()
		{
			return string.Empty;
		}

		public void Execute()
		{
			coroutine = CoroutineExecuter.Execute(Send());
		}

		public void Stop()
		{
			stopped = true;
			CoroutineExecuter.Stop(ref coroutine);
			if (webRequest != null)
			{
				webRequest.Abort();
			}
		}

		private IEnumerator Send()
		{
			string urlParams = GetURLParams() ?? string.Empty;
			// Any method string other than "POST" is sent as a GET.
			bool post = httpMethod == EHttpMethod.POST.ToString();
			// For POST the parameters travel in the body, so the URL stays bare; a GET with no
			// parameters gets no trailing question mark.
			string requestUrl = post || urlParams.Length == 0 ? url : url + "?" + urlParams;

			webRequest = post ? UnityWebRequest.Post(url, urlParams) : UnityWebRequest.Get(requestUrl);
			// Whole seconds only: 15f stays 15, and 0.5f becomes 1.
			webRequest.timeout = Mathf.CeilToInt(timeOut);
			RestAPIConfig config = RestAPICore.Config;
			if (config != null)
			{
				webRequest.SetRequestHeader(API_KEY_HEADER, config.apiKey ?? string.Empty);
				webRequest.SetRequestHeader(API_SIGNATURE_HEADER, RestAPICore.Sign(new Uri(url).AbsolutePath, urlParams, config.apiSecret));
			}

			yield return webRequest.SendWebRequest();

			// Stop sets this flag before it aborts, so a reply that arrives after Stop is dropped
			// without a callback.
			if (stopped)
			{
				yield break;
			}

			TResponse response = null;
			TError error = null;
			string path = new Uri(url).AbsolutePath;
			if (webRequest.result == UnityWebRequest.Result.Success)
			{
				try
				{
					response = JsonUtility.FromJson<TResponse>(webRequest.downloadHandler.text);
				}
				catch (ArgumentException)
				{
				}

				// A body that throws while parsing and one that parses to null both end here as
				// ParsingError.
				if (response == null)
				{
					error = MakeError(ERestErrorCodes.ParsingError, path, "Cannot parse the reply");
				}
			}
			else if (webRequest.result == UnityWebRequest.Result.ProtocolError)
			{
				// The server's body counts only when it names a code: "{}" leaves code Undefined,
				// so Unity's error text is used instead, with WebRequestError.
				error = ParseError(webRequest.downloadHandler != null ? webRequest.downloadHandler.text : null) ?? MakeError(ERestErrorCodes.WebRequestError, path, webRequest.error);
			}
			else
			{
				error = MakeError(NetworkErrorCode(webRequest.error), path, webRequest.error);
			}

			// Cleared before the callback, so a Stop made from within the callback does not abort
			// a disposed request.
			webRequest.Dispose();
			webRequest = null;
			callback.SafeInvoke(response, error);
		}

		private static TError ParseError(string body)
		{
			if (string.IsNullOrEmpty(body))
			{
				return null;
			}

			try
			{
				TError error = JsonUtility.FromJson<TError>(body);
				return error != null && error.code != ERestErrorCodes.Undefined ? error : null;
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		private static TError MakeError(ERestErrorCodes code, string path, string message)
		{
			return new TError { code = code, path = path, message = message };
		}

		private static ERestErrorCodes NetworkErrorCode(string error)
		{
			// Matched exactly against Unity's error text; any other text, or null, falls to
			// WebRequestError.
			switch (error)
			{
				case "Cannot connect to destination host":
					return ERestErrorCodes.CannotConnectHost;
				case "Cannot resolve destination host":
					return ERestErrorCodes.CannotResolveHost;
				case "Request timeout":
					return ERestErrorCodes.TimeOut;
				case "Malformed URL":
					return ERestErrorCodes.InvalidURL;
				default:
					return ERestErrorCodes.WebRequestError;
			}
		}
	}
}
