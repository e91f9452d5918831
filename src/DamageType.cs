/// <summary>
/// Damage kinds, numbered implicitly from 0 in their declared order.
/// </summary>
public enum DamageType
{
	Once,
	Push,
	SkillPush,
	Kill,
    Meteor,
    TargetAttack,
}
