/*
 * Summon state: its animator flag is set on entry and cleared on exit, the skill hook starts
 * Boss.SkillSummon, and the skill end returns to idle.
 */
using UnityEngine;

public class BossSummonState : BossState
{
    public BossSummonState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_SUMMON, true);
    }

    public override void ExitState()
    {
        SetAnimatorBool(ANI_PARAM_IS_SUMMON, false);
    }

    public override void OnSkillDo()
    {
        mBoss.SkillSummon();
    }

    public override void OnSkillEnd()
    {
        // End Summon.
        mEnemy.SetState(mEnemy.IdleState);
    }
}
