using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs with a secure option: a secure value is kept under its own key with a check sum, and
/// one changed outside the game reads as the default. Save writes the prefs out at once.
/// </summary>
public static class PlayerPrefsManager
{
	private const string SECURE_PREFIX = "secure_";

	private static string Sign(string key, string value)
	{
		using (SHA256 sha = SHA256.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key + "\n" + value));
			return BitConverter.ToString(hash, 0, 8).Replace("-", string.Empty);
		}
	}

	public static void SetString(string key, string value, bool secure, bool save)
	{
		if (secure)
		{
			PlayerPrefs.SetString(SECURE_PREFIX + key, value + "|" + Sign(key, value));
		}
		else
		{
			PlayerPrefs.SetString(key, value);
		}

		if (save)
		{
			PlayerPrefs.Save();
		}
	}

	public static string GetString(string key, string defaultValue, bool secure)
	{
		if (!secure)
		{
			return PlayerPrefs.GetString(key, defaultValue);
		}

		string stored = PlayerPrefs.GetString(SECURE_PREFIX + key, null);
		int separator = stored != null ? stored.LastIndexOf('|') : -1;
		if (separator < 0)
		{
			return defaultValue;
		}

		string value = stored.Substring(0, separator);
		return stored.Substring(separator + 1) == Sign(key, value) ? value : defaultValue;
	}

	public static void SetInt(string key, int value, bool secure, bool save)
	{
		SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture), secure, save);
	}

	public static int GetInt(string key, int defaultValue, bool secure)
	{
		int value;
		return int.TryParse(GetString(key, null, secure), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}
}
