/*
 * Heal state: its animator flag is set on entry and cleared on exit, the skill hook runs
 * Boss.SkillRecover, and the skill end returns to idle for a new draw.
 */
using UnityEngine;

public class BossRecoverState : BossState
{
    public BossRecoverState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_RECOVER, true);
    }

    public override void ExitState()
    {
        SetAnimatorBool(ANI_PARAM_IS_RECOVER, false);
    }

    public override void OnSkillDo()
    {
        mBoss.SkillRecover();
    }

    public override void OnSkillEnd()
    {
        mEnemy.SetState(mEnemy.IdleState);
    }
}
