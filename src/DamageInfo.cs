/*
 * Damage payloads handed from damaging objects to damage sensors. The abstract base records which
 * DamageType a payload is, and each subclass adds only the data its type needs: an amount, a push
 * speed with an end time or duration, or an effect name. Receivers such as Boss.SufferDamage
 * branch on DamageType.
 */
using System;


#region DamageInfo

[Serializable]
public abstract class DamageInfo
{
    /// <summary>
    /// IsHeroPureAttack starts false and can change only through SetIsHeroPureAttack.
    /// </summary>
    public DamageInfo(DamageType type)
    {
        DamageType = type;
        IsHeroPureAttack = false;
    }

    public DamageType DamageType { get; private set; }
    public bool IsHeroPureAttack { get; private set; }

    public void SetIsHeroPureAttack(bool isHeroPureAttack)
    {
        IsHeroPureAttack = isHeroPureAttack;
    }
}

public class DamageOnce : DamageInfo
{
    public DamageOnce(int damage) : base(DamageType.Once)
    {
        Damage = damage;
    }

    public int Damage { get; private set; }
}

public class DamagePush : DamageInfo
{
    /// <summary>
    /// FinishTime is an absolute game time; PushAttack passes Time.time plus the push duration.
    /// </summary>
    public DamagePush(float speed, float finishTime) : base(DamageType.Push)
    {
        Speed = speed;
        FinishTime = finishTime;
    }

    public float Speed { get; private set; }
    public float FinishTime { get; private set; }
}

public class DamageSkillPush : DamageInfo
{
    /// <summary>
    /// Holds a length of time, where DamagePush holds an end time.
    /// </summary>
    public DamageSkillPush(float speed, float duration) : base(DamageType.SkillPush)
    {
        Speed = speed;
        Duration = duration;
    }

    public float Speed { get; private set; }
    public float Duration { get; private set; }
}

/// <summary>
/// Carries no data; the type alone asks the receiver to kill, as EnemyKillSensor sends it.
/// </summary>
public class DamageKill : DamageInfo
{
    public DamageKill() : base(DamageType.Kill)
    {
    }
}

public class DamageMeteor : DamageInfo
{
    public DamageMeteor() : base(DamageType.Meteor)
    {
    }
}

public class DamageTargetAttack : DamageInfo
{
    public DamageTargetAttack(int damage, string effectName) : base(DamageType.TargetAttack)
    {
        Damage = damage;
        EffectName = effectName;
    }

    public int Damage { get; private set; }
    public string EffectName { get; private set; }
}

#endregion
