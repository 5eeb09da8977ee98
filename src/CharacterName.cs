/// <summary>
/// Six character names; Sam has value zero, so it is the default.
/// </summary>
public enum CharacterName
{
	Sam,
	Josh,
	Michelle,
	Chris,
	Nikki,
	Russell
}
