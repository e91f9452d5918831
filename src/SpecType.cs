/// <summary>
/// Spec kinds numbered implicitly from 0, ending with bloodsucking at 9.
/// </summary>
public enum SpecType
{
	damage1,
	damage2,
	criticalProbability,
	criticalDamage,
	defense,
	bonusHp,
	shieldHp,//보호막
	recoveryPerSec,
	bonusGold,
	bloodsucking,
}
