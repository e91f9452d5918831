/// <summary>
/// Weapon identifiers run from 101 to 121 without gaps, twenty-one in all. Default zero is not a
/// member, so an unset value names no weapon.
/// </summary>
public enum WeaponId 
{
    SteelDagger = 101, // 단검
    SteelSword = 102, // 장검
    SteelHammer = 103, // 망치
    BlessedDagger = 104,
    BlessedSword = 105,
    BlessedHammer = 106,
    SquirrelDagger = 107,
    LizardSword = 108,

    HedgehogHammer = 109,
    SnakeDagger = 110,
    EagleSword  = 111,
    BoarHammer  = 112,
    GoblinDagger= 113,
    OrcSword     = 114,
    OrgeHammer   = 115,
    Echidna = 116,
    Gorgons = 117,
    Argos = 118,

    Pooka = 119,
    Marid = 120,
    Efreeti = 121,
}
