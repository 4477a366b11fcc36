using System.Globalization;

public static class PrettyScore
{
	/// <summary>
	/// The whole number below 1000, then thousands and millions with one decimal: 950, 1.5k, 2.3M.
	/// </summary>
	public static string BeautifyScore(float score)
	{
		if (score < 1000f)
		{
			return ((int)score).ToString(CultureInfo.InvariantCulture);
		}
		if (score < 1000000f)
		{
			return (score / 1000f).ToString("0.0", CultureInfo.InvariantCulture) + "k";
		}
		return (score / 1000000f).ToString("0.0", CultureInfo.InvariantCulture) + "M";
	}
}
