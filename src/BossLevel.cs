/// <summary>
/// Four boss stages, Boss1 to Boss4, with implicit values zero through three.
/// </summary>
public enum BossLevel
{
	Boss1, Boss2, Boss3, Boss4,
}
