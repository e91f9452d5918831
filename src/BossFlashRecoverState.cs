/*
 * Teleport-and-heal state: its animator flag is set on entry and cleared on exit, the skill hook
 * runs Boss.SkillFlashRecover, and the skill end returns to idle for a new draw.
 */
using UnityEngine;

public class BossFlashRecoverState : BossState
{
    public BossFlashRecoverState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_FLASHRECOVER, true);
    }

    public override void ExitState()
    {
        SetAnimatorBool(ANI_PARAM_IS_FLASHRECOVER, false);
    }

    public override void OnSkillDo()
    {
        mBoss.SkillFlashRecover();
    }

    public override void OnSkillEnd()
    {
        mEnemy.SetState(mEnemy.IdleState);
    }
}
