/// <summary>
/// Floor kinds numbered from 1, so default zero matches no member.
/// </summary>
public enum TowerFloorType
{
    Medium = 1,
    Final = 2,
}
