/// <summary>
/// What one swing of the hero's weapon deals: the hit damage with the attack buff applied, and the
/// critical chance and extra rate of the hero's spec.
/// </summary>
public class WeaponInfo
{
    public WeaponInfo(HeroSpec spec, float buff)
    {
        damage = spec.CalcDamage((int)SpecDamageType.hit, buff);
        criticalProbability = spec.criticalProbability;
        criticalDamage = spec.criticalDamage;
    }

    public int damage { get; private set; }
    public float criticalProbability { get; private set; }
    public float criticalDamage { get; private set; }
}
