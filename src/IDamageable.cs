/*
 * Contract for objects that take damage as a DamageInfo list in one call.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IDamageable
{
	void SufferDamage(List<DamageInfo> damageInfos);
}
