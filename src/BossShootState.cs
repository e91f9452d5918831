/*
 * Missile state: its animator flag is set on entry and cleared on exit, the skill hook fires one
 * missile through Boss.SkillShoot, and the skill end returns to idle.
 */
using UnityEngine;

public class BossShootState : BossState
{
    public BossShootState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_SHOOT, true);
    }

    public override void ExitState()
    {
        SetAnimatorBool(ANI_PARAM_IS_SHOOT, false);
    }

    public override void OnSkillDo()
    {
        mBoss.SkillShoot();
    }

    public override void OnSkillEnd()
    {
        mEnemy.SetState(mEnemy.IdleState);
    }
}
