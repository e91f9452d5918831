/*
 * Shield state: its animator flag is set on entry and cleared on exit, the skill hook raises a
 * three-second shield, and the skill end returns to idle.
 */
using UnityEngine;

public class BossShieldState : BossState
{
    public BossShieldState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_SHIELD, true);
    }

    public override void ExitState()
    {
        SetAnimatorBool(ANI_PARAM_IS_SHIELD, false);
    }

    public override void OnSkillDo()
    {
        mBoss.SkillShield(3.0f);
    }

    public override void OnSkillEnd()
    {
        mEnemy.SetState(mEnemy.IdleState);
    }
}
