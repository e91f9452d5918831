/// <summary>
/// Box kinds numbered 1 to 3, so the default 0 names none.
/// </summary>
public enum BoxType
{
  wood=1,
  silver,
  gold,
}
