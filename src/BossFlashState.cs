/*
 * Teleport state: its animator flag is set on entry and cleared on exit, the skill hook runs
 * Boss.SkillFlash, and the skill end returns to idle.
 */
using UnityEngine;

public class BossFlashState : BossState
{
    public BossFlashState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_FLASH, true);
    }

    public override void ExitState()
    {
        SetAnimatorBool(ANI_PARAM_IS_FLASH, false);
    }

    public override void OnSkillDo()
    {
        mBoss.SkillFlash();
    }

    public override void OnSkillEnd()
    {
        mEnemy.SetState(mEnemy.IdleState);
    }
}
