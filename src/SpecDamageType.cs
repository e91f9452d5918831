/// <summary>
/// Index into HeroSpec.damages: the plain weapon hit and the skill missile.
/// </summary>
public enum SpecDamageType
{
    hit,
    skill,
}
