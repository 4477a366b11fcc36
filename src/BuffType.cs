/// <summary>
/// The kind of a buff (BuffInfo.type).
/// </summary>
public enum BuffType
{
}
