/*
 * Base for the boss skill states: it keeps the enemy typed as Boss for the skill calls and names
 * the animator bool parameters the states toggle.
 */
using UnityEngine;

public abstract class BossState : EnemyState
{
    protected Boss mBoss;

    protected const string ANI_PARAM_IS_RUN = "IsRun";
    protected const string ANI_PARAM_IS_SUMMON = "IsSummon";
    protected const string ANI_PARAM_IS_SHOOT = "IsShoot";
    protected const string ANI_PARAM_IS_SHIELD = "IsShield";
    protected const string ANI_PARAM_IS_RECOVER = "IsRecover";
    protected const string ANI_PARAM_IS_FLASHRECOVER = "IsFlashRecover";
    protected const string ANI_PARAM_IS_FLASH = "IsFlash";

    public BossState(Enemy enemy, Animator animator) : base(enemy, animator)
    {
        // The cast throws if the enemy is not a Boss.
        mBoss = (Boss)enemy;
    }

    /// <summary>
    /// Empty hooks; skill states override them to run their skill and to leave the state.
    /// </summary>
    public virtual void OnSkillDo()
    {

    }

    public virtual void OnSkillEnd()
    {

    }
}
