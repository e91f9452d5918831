/*
 * Run state: its animator flag is set on entry and cleared on exit, and the target coming in range
 * returns it to idle.
 */
using UnityEngine;

public class BossRunState : BossState
{
    public BossRunState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        SetAnimatorBool(ANI_PARAM_IS_RUN, true);
    }

    public override void ExitState()
    {
        SetAnimatorBool(ANI_PARAM_IS_RUN, false);
    }

    public override void OnTargetEnterRange()
    {
        mEnemy.SetState(mEnemy.IdleState);
    }
}
