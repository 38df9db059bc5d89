using System;

namespace IXDETIX.Network
{
	/// <summary>
	/// A failed call: the server's error body, or one the client makes for a network failure.
	/// </summary>
	[Serializable]
	public class ErrorResponse
	{
		public ERestErrorCodes code = ERestErrorCodes.Undefined;
		public string path = string.Empty;
		public string message = string.Empty;

		public override string ToString()
		{
			return string.Format("ErrorResponse code:{0} path:{1} message:{2}", code, path, message);
		}
	}
}
