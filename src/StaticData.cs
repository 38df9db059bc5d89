using System;
using IXDETIX.Network;
using UnityEngine;

/// <summary>
/// A catalogue loaded from the server: GetStaticData fetches the reply, InitWithDataResponse takes
/// it in. A failed call, or a reply that cannot be taken in, leaves the data as it was.
/// </summary>
public class StaticData<T, R> : GameObjectSingletone<T> where T : Component where R : StaticDataResponse
{
	public static bool IsInitialized { get; private set; }

	public virtual EParsingDataErrorCodes ParsingDataErrorCode
	{
		get { return EParsingDataErrorCodes.ErrStaticData; }
	}

	protected virtual EParsingDataErrorCodes InitWithDataResponse(R response)
	{
		return EParsingDataErrorCodes.None;
	}

	public virtual void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<R>(target, ERestMethodType.GetStaticData, (response, error) => callback.SafeInvoke(response, error));
	}

	/// <summary>
	/// Fetches and takes in the catalogue; the callback gets null, or the error.
	/// </summary>
	public void LoadStaticData(Action<ErrorResponse> onFinished)
	{
		GetStaticData(this, (response, error) =>
		{
			if (error == null)
			{
				EParsingDataErrorCodes code = InitWithDataResponse(response as R);
				if (code == EParsingDataErrorCodes.None)
				{
					IsInitialized = true;
				}
				else
				{
					error = new ErrorResponse { code = ERestErrorCodes.ParsingError, path = typeof(T).Name, message = code.ToString() };
				}
			}

			onFinished.SafeInvoke(error);
		});
	}
}
