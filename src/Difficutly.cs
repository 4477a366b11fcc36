/// <summary>
/// Names of the three difficulty levels that GameController's methods compare against.
/// </summary>
public static class Difficutly
{
	public static string BEGINNER = "BEGINNER";
	public static string INTERMEDIATE = "INTERMEDIATE";
	public static string RANKED = "RANKED";
}
