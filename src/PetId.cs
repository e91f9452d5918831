/// <summary>
/// Pet ids in two groups of three: 1 to 3, and 11 to 13.
/// </summary>
public enum PetId
{

    Target1 = 1,
    Target2,
    Target3,

    Splash1 = 11,
    Splash2,
    Splash3,
}
