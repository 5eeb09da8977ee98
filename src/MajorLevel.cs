/// <summary>
/// Nine stages in order; Boss1 here is 5, not BossLevel.Boss1's 0, so integer casts don't match
/// names.
/// </summary>
public enum MajorLevel
{
	Tutorial,
	Level1, Level2, Level3, Level4,
	Boss1, Boss2, Boss3, Boss4
}
