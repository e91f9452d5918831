/*
 * Boss walking state that drops back to idle, and so to a new draw, once the target comes in
 * range.
 */
using UnityEngine;

public class BossMoveState : EnemyMoveState
{
    public BossMoveState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void OnTargetEnterRange()
    {
        mEnemy.SetState(mEnemy.IdleState);
    }
}
