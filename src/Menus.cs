/// <summary>
/// One menu identifier, CharacterSelectMenu, which has value zero and is the default.
/// </summary>
public enum Menus
{
	CharacterSelectMenu,
}
