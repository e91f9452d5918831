using System;
using System.Collections.Generic;

/// <summary>
/// The hero's battle numbers before any card buff: stat levels (Calc.GetStatValue), the specs of
/// the equipped items at their enhance levels and the bonus of every owned skin. The Calc methods
/// apply a card buff sum, a rate added to 1 (0.4 makes a value 1.4 times as big).
/// </summary>
public class HeroSpec
{
    public HeroSpec()
    {
        damages = new int[Enum.GetValues(typeof(SpecDamageType)).Length];
    }

    /// <summary>
    /// Indexed by (int)SpecDamageType: the weapon hit and the skill.
    /// </summary>
    public int[] damages { get; private set; }
    public int hp { get; private set; }
    public int defense { get; private set; }
    public int shieldHp { get; private set; }
    /// <summary>
    /// Share of shieldHp restored each second.
    /// </summary>
    public float shieldRecoveryPerSec { get; private set; }
    /// <summary>
    /// Chance (0..1) that a hit on the hero misses.
    /// </summary>
    public float dodge { get; private set; }
    /// <summary>
    /// Chance (0..1) that a weapon hit is critical.
    /// </summary>
    public float criticalProbability { get; private set; }
    /// <summary>
    /// Extra damage rate of a critical hit: the hit deals damage × (1 + criticalDamage).
    /// </summary>
    public float criticalDamage { get; private set; }
    /// <summary>
    /// Chance (0..1) that a hurt enemy heals the hero.
    /// </summary>
    public float bloodsucking { get; private set; }
    /// <summary>
    /// Bonus gold rate given on top of the gold won in a stage.
    /// </summary>
    public float gold { get; private set; }

    public void CalcBaseValues()
    {
        // Item specs, summed per spec type over the equipped items.
        var specs = new Dictionary<SpecType, float>();
        foreach (SpecType type in Enum.GetValues(typeof(SpecType)))
        {
            specs[type] = 0f;
        }
        foreach (ItemType itemType in Enum.GetValues(typeof(ItemType)))
        {
            BaseItemRecord item = Data.GetEquippedItem(itemType);
            if (item == null)
            {
                continue;
            }
            int level = Data.GetItemLevel(item.id);
            foreach (ItemSpecInfo spec in InventoryItemInfo.GetItemSpecInfos(item, level))
            {
                specs[spec.type] += Convert.ToSingle(spec.value);
            }
        }

        int skinDamageAmount;
        float skinDamageRate;
        int skinHpAmount;
        float skinHpRate;
        Util.GetSkinSpecValues(SkinSpec.Damage, out skinDamageAmount, out skinDamageRate);
        Util.GetSkinSpecValues(SkinSpec.Hp, out skinHpAmount, out skinHpRate);

        float baseDamage = Calc.GetStatValue(StatType.Damage) + skinDamageAmount;
        damages[(int)SpecDamageType.hit] = Util.Float2Int(baseDamage * (1f + specs[SpecType.damage1] + skinDamageRate));
        damages[(int)SpecDamageType.skill] = Util.Float2Int(baseDamage * (1f + specs[SpecType.damage2] + skinDamageRate));
        criticalProbability = specs[SpecType.criticalProbability];
        criticalDamage = specs[SpecType.criticalDamage];

        float baseHp = Calc.GetStatValue(StatType.Hp) + skinHpAmount;
        hp = Util.Float2Int(baseHp * (1f + specs[SpecType.bonusHp] + skinHpRate));
        defense = Util.Float2Int(specs[SpecType.defense]);
        shieldHp = Util.Float2Int(hp * specs[SpecType.shieldHp]);
        shieldRecoveryPerSec = specs[SpecType.recoveryPerSec];

        dodge = Calc.GetStatValue(StatType.Dodge);
        bloodsucking = specs[SpecType.bloodsucking];
        gold = Calc.GetStatValue(StatType.Gold) + specs[SpecType.bonusGold];
    }

    public int CalcDamage(int damageType, float buff)
    {
        return Util.Float2Int(damages[damageType] * (1f + buff));
    }

    public int CalcDefense(float buff)
    {
        return Util.Float2Int(defense * (1f + buff));
    }

    public float CalcBloodsucking(float buff)
    {
        return bloodsucking * (1f + buff);
    }

    public float CalcPushDistance(float buff)
    {
        return Const.Attack.PushDistance * (1f + buff);
    }

    public int CalcGold(int baseGold, float buff)
    {
        return Util.Float2Int(baseGold * (1f + buff));
    }
}
