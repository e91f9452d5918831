/*
 * Death state: sets the die animator flag and spawns EF_Die at the enemy's die-effect position.
 */
using UnityEngine;

public class BossDieState : BossState
{
    public BossDieState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_DIE, true);

        PoolMgr.Get("EF_Die", mEnemy.dieEffectPos);
    }
}
