/// <summary>
/// Range classes Short, Mid and Long, numbered 1 to 3; zero names none.
/// </summary>
public enum WeaponType
{
    Short = 1,
    Mid = 2,
    Long = 3,
}
