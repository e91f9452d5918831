/*
 * Idle state whose entry at once asks the boss to draw and enter its next state.
 */
using UnityEngine;

public class BossIdleState : EnemyIdleState
{
    public BossIdleState(Enemy enemy, Animator animator) : base(enemy, animator)
    {

    }

    public override void EnterState()
    {
        ((Boss) mEnemy).NextState();
    }

}
