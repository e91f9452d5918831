/// <summary>
/// Two match outcomes, with Victory as 0, the default value.
/// </summary>
public enum GameOverType
{
    Victory,
    Defeat,
}
