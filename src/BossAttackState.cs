/*
 * Boss melee state that, at the end of each attack cycle, returns to idle so the next action is
 * drawn.
 */
using UnityEngine;

public class BossAttackState : EnemyAttackState
{
    public BossAttackState (Enemy enemy, Animator animator) : base (enemy, animator)
    {

    }

    public override void OnAttackCycleEnd()
    {
        mEnemy.SetState(((Boss)mEnemy).IdleState);
    }
}
