using System.Globalization;

/// <summary>
/// A score with its thousands grouped by spaces, e.g. 1234567 gives "1 234 567".
/// </summary>
public static class NumberStringFormat
{
	private static readonly NumberFormatInfo Grouping = new NumberFormatInfo() { NumberGroupSeparator = " ", NumberDecimalDigits = 0 };

	public static string Format(int number)
	{
		return number.ToString("N", Grouping);
	}

	/// <summary>
	/// Text that is not a whole number is returned as it is.
	/// </summary>
	public static string Format(string number)
	{
		long value;
		return long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value.ToString("N", Grouping) : number;
	}
}
