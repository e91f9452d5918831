/// <summary>
/// The stat a skin affects, with None as the default 0.
/// </summary>
public enum SkinSpec
{
	None,
	Damage,
	Hp,
}
