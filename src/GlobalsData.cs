/*
 * Keeps the server's global settings as text by key name: GetStaticData requests them over REST,
 * InitWithDataResponse fills the table from the response, and the readers parse an entry on each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using IXDETIX.Network;

/// <summary>
/// The server's global settings by key; an absent or unreadable one reads as 0.
/// </summary>
public class GlobalsData : StaticData<GlobalsData, GlobalsDataResponse>
{
	private readonly Dictionary<string, string> globals = new Dictionary<string, string>();

	public int GetGlobalsItemValueInt(EGlobalKeys key)
	{
		string value;
		int result;
		// The key is the enum member's name, so a member must match the server's key text exactly;
		// parsing ignores the device's culture.
		return globals.TryGetValue(key.ToString(), out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
	}

	// A duration setting in seconds, as text: "7d 0h".
	public string GetGlobalsItemValueTime(EGlobalKeys key)
	{
		return StringTools.FloatTimeTo24hTextFormat(GetGlobalsItemValueInt(key), GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes());
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(GlobalsDataResponse response)
	{
		if (response == null || response.globals == null)
		{
			// A missing response or list keeps the previous settings and reports
			// ParsingDataErrorCode.
			return ParsingDataErrorCode;
		}

		// Clearing first drops keys that a newer response no longer sends; a key repeated in one
		// response keeps its last value.
		globals.Clear();
		foreach (GlobalsDataResponse.GlobalsItem item in response.globals)
		{
			globals[item.key] = item.value;
		}

		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<GlobalsDataResponse>(target, ERestMethodType.GetGlobalsData, (response, error) => callback.SafeInvoke(response, error));
	}
}
