/*
 * Implements the enemy state machine. Each state reacts to Enemy's callbacks and changes state
 * through Enemy.SetState, which exits the old state before entering the new one. Move walks until
 * the hero enters range, and the treasure goblin never leaves it. Attack fires its trigger and,
 * when the attack cycle ends, goes to Idle if the hero is still in range or back to Move
 * otherwise. Idle waits AttackDelay, then picks Attack or Move the same way. Die plays the death
 * animation and effect, and hooks a state does not override do nothing.
 */
using UnityEngine;

public abstract class EnemyState
{
    public EnemyState( Enemy enemy, Animator animator )
    {
        mEnemy               = enemy;
        mAnimator            = animator;
    }

    /// <summary>
    /// The controller has to define IsMove and IsDie as bools and IsAttack as a trigger, matching
    /// how they are set below.
    /// </summary>
    protected const string ANI_PARAM_IS_MOVE    = "IsMove";
    protected const string ANI_PARAM_IS_ATTACK  = "IsAttack";
    protected const string ANI_PARAM_IS_DIE     = "IsDie";

    protected Enemy mEnemy;
    protected Animator mAnimator;

    protected void SetAnimatorBool( string name, bool value )
    {
        mAnimator.SetBool( name, value );
    }

    protected void SetAnimatorTrigger( string name )
    {
        mAnimator.SetTrigger( name );
    }

    public virtual void EnterState()
    {
    }

    public virtual void ExitState()
    {
    }

    public virtual void OnTargetEnterRange()
    {
    }

    public virtual void OnTargetExitRange()
    {
    }

    public virtual void OnAttackCycleEnd()
    {
    }
}

public class EnemyMoveState : EnemyState
{
    public EnemyMoveState( Enemy enemy, Animator animator )
    : base( enemy, animator )
    {
    }

    public override void EnterState()
    {
        SetAnimatorBool( ANI_PARAM_IS_MOVE, true );
    }

    public override void ExitState()
    {
        SetAnimatorBool( ANI_PARAM_IS_MOVE, false );
    }

    public override void OnTargetEnterRange()
    {
        // The treasure goblin never attacks and keeps walking.
        if( !mEnemy.CheckEnemyId( EnemyId.GoblinTreasure ) )
        {
            mEnemy.SetState( mEnemy.AttackState );
        }
    }
}

public class EnemyAttackState : EnemyState
{
    public EnemyAttackState( Enemy enemy, Animator animator )
    : base( enemy, animator )
    {
    }

    public override void EnterState()
    {
        // A trigger resets itself, so ExitState has nothing to clear.
        SetAnimatorTrigger( ANI_PARAM_IS_ATTACK );
    }

    public override void OnAttackCycleEnd()
    {
        if( mEnemy.targetSensor.IsTargetInArea )
        {
            mEnemy.SetState( mEnemy.IdleState );
        }
        else
        {
            mEnemy.SetState( mEnemy.MoveState );
        }
    }
}

public class EnemyIdleState : EnemyState
{
    public EnemyIdleState( Enemy enemy, Animator animator )
    : base( enemy, animator )
    {
    }

    public override void EnterState()
    {
        mEnemy.DoAfterSeconds( 
            () => { 
                // Drops the delayed action if the enemy left Idle during the wait, since
                // DoAfterSeconds cannot be cancelled.
                if( mEnemy.CurState == mEnemy.IdleState )
                {
                    if( mEnemy.targetSensor.IsTargetInArea )
                    {
                        mEnemy.SetState( mEnemy.AttackState );
                    }
                    else
                    {
                        mEnemy.SetState( mEnemy.MoveState ); 
                    }
                }
            }, 
            mEnemy.AttackDelay
        );
    }
}

public class EnemyDieState : EnemyState
{
    public EnemyDieState( Enemy enemy, Animator animator )
    : base( enemy, animator )
    {
    }

    public override void EnterState()
    {
        // Stays set; Enemy releases the object when the DieEnd event arrives.
        SetAnimatorBool( ANI_PARAM_IS_DIE, true );
        PoolMgr.Get( "EF_Die", mEnemy.dieEffectPos, null, 1 );
    }
}
