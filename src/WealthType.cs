/// <summary>
/// Currencies from 1; lowercase member names match the wealth_ text keys.
/// </summary>
public enum WealthType 
{
    gold = 1,
    dia = 2,
    soulstone = 3,
}
