namespace Extensions.WidgetsInitializationExtensions
{
	/// <summary>
	/// The text a widget shows: the text itself, or the localized text of a key with its
	/// parameters filled in.
	/// </summary>
	public static class LabelText
	{
		public static string Resolve(string text, bool isLocalizeKey, StringParam[] parameters)
		{
			if (text == null)
			{
				return string.Empty;
			}

			if (isLocalizeKey)
			{
				return GameStrings.GetLocalizedString(text, parameters);
			}

			if (parameters != null)
			{
				foreach (StringParam parameter in parameters)
				{
					if (parameter.Key != null)
					{
						text = text.Replace("{" + parameter.Key + "}", parameter.Value);
					}
				}
			}

			return text;
		}
	}
}
