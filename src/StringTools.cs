using System;
using System.Globalization;

/// <summary>
/// Text formats for countdowns and money.
/// </summary>
public static class StringTools
{
	private const int SECONDS_IN_MINUTE = 60;
	private const int SECONDS_IN_HOUR = 3600;
	private const int SECONDS_IN_DAY = 86400;

	/// <summary>
	/// The two largest units: "1d 2h" from a day up, "2h 3m" from an hour up, else "3m 4s" (or
	/// "3m" when no seconds label is given). Negative time reads as zero.
	/// </summary>
	public static string FloatTimeTo24hTextFormat(float seconds, string daysLabel, string hoursLabel, string minutesLabel, string secondsLabel = null)
	{
		int total = Math.Max(0, (int)seconds);
		int days = total / SECONDS_IN_DAY;
		int hours = total % SECONDS_IN_DAY / SECONDS_IN_HOUR;
		int minutes = total % SECONDS_IN_HOUR / SECONDS_IN_MINUTE;
		int secs = total % SECONDS_IN_MINUTE;

		if (days > 0)
		{
			return string.Format("{0}{1} {2}{3}", days, daysLabel, hours, hoursLabel);
		}

		if (hours > 0)
		{
			return string.Format("{0}{1} {2}{3}", hours, hoursLabel, minutes, minutesLabel);
		}

		if (secondsLabel == null)
		{
			return string.Format("{0}{1}", minutes, minutesLabel);
		}

		return string.Format("{0}{1} {2}{3}", minutes, minutesLabel, secs, secondsLabel);
	}

	/// <summary>
	/// A clock: "HH:MM:SS" with the days counted into the hours, "MM:SS" under an hour.
	/// </summary>
	public static string FloatTimeTo24hClockFormat(float seconds)
	{
		int total = Math.Max(0, (int)seconds);
		int hours = total / SECONDS_IN_HOUR;
		int minutes = total % SECONDS_IN_HOUR / SECONDS_IN_MINUTE;
		int secs = total % SECONDS_IN_MINUTE;

		if (hours > 0)
		{
			return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, secs);
		}

		return string.Format("{0:00}:{1:00}", minutes, secs);
	}

	/// <summary>
	/// Whole hours, a started hour counted as one: "3h".
	/// </summary>
	public static string FloatTimeToHoursFormat(float seconds, string hoursLabel)
	{
		int hours = (int)Math.Ceiling(Math.Max(0f, seconds) / SECONDS_IN_HOUR);
		return string.Format("{0}{1}", hours, hoursLabel);
	}

	/// <summary>
	/// Thousands set apart by a space: "1 250 000".
	/// </summary>
	public static string IntMoneyToString(int money)
	{
		NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		format.NumberGroupSeparator = " ";
		return money.ToString("#,0", format);
	}
}
