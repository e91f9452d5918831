/*
 * Drives a boss enemy as a state machine that, each time it returns to idle, draws its next action
 * by weighted random choice and then runs the matching skill. InitBoss must run first: it records
 * the start position and an attack spot three units to its left, sets up the missile launcher and
 * the heal limit, and opens with a five-second shield. The Boss*State objects built in
 * CreateStates call back into the Skill* methods, and each skill state returns to IdleState, whose
 * entry calls NextState again. The shield flag set here is read by SufferDamage and by Missile
 * when a missile strikes the boss.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;
using JS;

public class Boss : Enemy 
{
    /***********************変数・プロパティ***********************/
    #region variables properties
    [SerializeField]
    private MissileLauncher _missileLauncher;
    /// <summary>
    /// Weight per target state; only entries with poten above zero take part in NextState, and a
    /// later entry for the same state overwrites an earlier one.
    /// </summary>
    [SerializeField]
    protected StateInfo[] _stateInfo;
    [SerializeField]
    private SortingGroup _sortingGroup;

    /// <summary>
    /// Minion spawn callback taking an optional position; summonEnemy skips it while unset.
    /// </summary>
    private Action<Vector2?> m_OnSummonEnemy;
    /// <summary>
    /// Body renderers handed to mFlashColor, filled by FindBossBodyRenderers.
    /// </summary>
    List<SpriteRenderer> mRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Position at InitBoss time; it is one of the two flash targets and the base x for summoned
    /// minions.
    /// </summary>
    private Vector2 mInitPos;
    /// <summary>
    /// Second flash target, set 3 world units left of the start.
    /// </summary>
    private Vector2 mAttackPos;

    private GameObject mShieldObj;
    private bool mIsShield;

    /// <summary>
    /// Heals done so far.
    /// </summary>
    private int mHealCnt;
    /// <summary>
    /// Healing stays possible while mHealCnt is not above this limit, so a limit of 1 allows two
    /// heals and 0 allows one.
    /// </summary>
    private int mMaxHealCnt;

    public EnemyState RunState {get; private set;}
    public EnemyState SummonState {get; private set;}
    public EnemyState ShootState {get; private set;}
    public EnemyState ShieldState {get; private set;}
    public EnemyState RecoverState {get; private set;}
    public EnemyState FlashRecoverState {get; private set;}
    public EnemyState FlashState {get; private set;}


    // parameters
    private float RunSpeed { get { return mInfo.moveSpeed * 2.0f; } }
    public bool IsShield { get { return mIsShield; } }

    /// <summary>
    /// Boss position, used as the spawn point for the blocking, shield, heal and vanish effects.
    /// </summary>
    private Vector2 defaultEffectPos
    {
        get{ return this.transform.position; }
    }
    #endregion

    /***********************メソッド***********************/
    #region methods

    public void InitBoss(Action<Vector2?> onSummonEnemy)
    {
        m_OnSummonEnemy = onSummonEnemy;

        mInitPos = this.transform.position;
        mAttackPos = new Vector2(this.transform.position.x - 3.0f, this.transform.position.y);

        // Boss missiles go on the DamagingToHero layer and fly toward negative x.
        int missileLayer = LayerMask.NameToLayer("DamagingToHero");
        Vector2 missileDirection = Vector2.left;
        _missileLauncher.Init(missileLayer, missileDirection, MissileType.BossMissile);

        // Every launched missile shares this one info: a single DamageOnce of damage2, a pass
        // count of 1 so the first Enemy or Hero contact removes it, and BossMissileSpeed.
        var damageInfos = new List<DamageInfo>();
        damageInfos.Add(new DamageOnce(mInfo.damage2));
        var info = new MissileInfo(damageInfos, 1, Const.Enemy.BossMissileSpeed);
        _missileLauncher.SetMissileInfo(info);
      
        mFlashColor.InitColor();

        mIsShield = false;
        mHealCnt = 0;
        // Bosses with at least 10000 max HP keep the limit of 1; weaker ones drop to 0.
        mMaxHealCnt = 1;
        if(mInfo.maxHp < 10000)
            mMaxHealCnt = 0;

        // Opens the fight with a five-second shield, which also sets mIsShield back to true.
        SkillShield(5.0f);
    }

    /// <summary>
    /// Works with the single _renderer or, when it is null, with the _sortingGroup; SetSortingOrder
    /// and FindBossBodyRenderers make the same choice.
    /// </summary>
    protected override void InitRenderers()
    {
        string sortingLayerName = "enemy";
        if (_renderer != null)
        {
            _renderer.sortingLayerName = sortingLayerName;
        }
        else
        {
            _sortingGroup.sortingLayerName = sortingLayerName;
        }
        FindBossBodyRenderers();

        mFlashColor.Init(mRenderers);
    }

    protected override void SetSortingOrder()
    {
        // Body and _canvas share the fixed order -100.
        int sortingOrder = -100;
        if (_renderer != null)
        {
            _renderer.sortingOrder = sortingOrder;
        }
        else
        {
            _sortingGroup.sortingOrder = sortingOrder;
        }
        _canvas.sortingOrder = sortingOrder;
    }

    /// <summary>
    /// Clears and refills mRenderers instead of replacing it, so the same list object stays in use;
    /// without _renderer it takes every SpriteRenderer under _sortingGroup.
    /// </summary>
    private void FindBossBodyRenderers()
    {
        var result = new List<SpriteRenderer>();
        if (_renderer != null)
        {
            result.Add(_renderer);
        }
        else
        {
            result.AddRange(_sortingGroup.GetComponentsInChildren<SpriteRenderer>());
        }
        mRenderers.Clear();
        mRenderers.AddRange(result);
    }

    private void summonEnemy(Vector2? pos = null)
    {
        if (m_OnSummonEnemy != null)
        {
            m_OnSummonEnemy.Invoke(pos);
        }
    }

    protected override void CreateStates()
    {
        MoveState = new BossMoveState(this, mAnimator);
        AttackState = new BossAttackState(this, mAnimator);
        IdleState = new BossIdleState(this, mAnimator);
        DieState = new BossDieState(this, mAnimator);

        RunState = new BossRunState(this, mAnimator);
        SummonState = new BossSummonState(this, mAnimator);
        ShootState = new BossShootState(this, mAnimator);
        ShieldState = new BossShieldState(this, mAnimator);
        RecoverState = new BossRecoverState(this, mAnimator);
        FlashRecoverState = new BossFlashRecoverState(this, mAnimator);
        FlashState = new BossFlashState(this, mAnimator);
    }

    /// <summary>
    /// While running and not pushed, the base velocity is replaced by -RunSpeed, twice moveSpeed
    /// toward negative x; a push keeps the base value.
    /// </summary>
    protected override float CalcVelocity()
    {
        float velocity = base.CalcVelocity();
        if (!IsPushed && CurState == RunState)
        {
            velocity = -RunSpeed;
        }
        return velocity;
    }

    /// <summary>
    /// Builds one weight per BossState index, starting from zero and filled from _stateInfo, then
    /// zeroes options the situation rules out and draws one state in proportion to the weights
    /// left.
    /// </summary>
    public void NextState()
    {
        Const.BossState state = Const.BossState.Idle;

        float[] PatternRatio = new float[(int)Const.BossState.Length];
        for (int i = 0; i < PatternRatio.Length; i++)
            PatternRatio[i] = 0.0f;

        for(int i = 0; i < _stateInfo.Length; i ++)
        {
            if(_stateInfo[i].poten > 0.0f)
            {
                PatternRatio[(int) _stateInfo[i].TargetState] = _stateInfo[i].poten;
            }
        }
        
        // With the target in range, walking, running and both teleports are dropped; with it away,
        // Attack and Shoot are.
        if(targetSensor.IsTargetInArea)
        {
            PatternRatio[(int)Const.BossState.Move] = 0.0f;
            PatternRatio[(int)Const.BossState.Run] = 0.0f;
            PatternRatio[(int)Const.BossState.Flash] = 0.0f;
            PatternRatio[(int)Const.BossState.FlashRecover] = 0.0f;
        }
        else
        {
            PatternRatio[(int)Const.BossState.Attack] = 0.0f;
            PatternRatio[(int)Const.BossState.Shoot] = 0.0f;
        } 
        
        // Example: maxHp 10000 gives a threshold of 6000, so Shield and Shoot stay off until HP is
        // 6000 or lower, and also once heals are used up.
        if(mHp > mInfo.maxHp * 0.6 || mHealCnt > mMaxHealCnt)
        {
            PatternRatio[(int)Const.BossState.Shield] = 0.0f;
            PatternRatio[(int)Const.BossState.Shoot] = 0.0f;
        }

        if(mHealCnt > mMaxHealCnt)
        {
            PatternRatio[(int)Const.BossState.Recover] = 0.0f;
            PatternRatio[(int)Const.BossState.FlashRecover] = 0.0f;
        }
     
        // Flash is also off while the stage holds more than Const.Enemy.maxCount enemies.
        if(StageController.Inst.EnemyCount > Const.Enemy.maxCount)
        {
            PatternRatio[(int)Const.BossState.Flash] = 0.0f;
        }

        float allPotential = 0.0f;

        for(int i = 0; i < PatternRatio.Length; i ++)
        {
            allPotential += PatternRatio[i];
        }

        // Roulette draw in [0, total], walking weights in index order and skipping zeros: with
        // weights 2 and 1 the total is 3, and a draw of 2.5 passes the first cumulative 2 and
        // lands on the second at 3. A total of zero matches nothing and keeps Idle.
        float sum = UnityEngine.Random.Range(0.0f, allPotential);
        float cum = 0.0f;
        for (int i = 0 ; i < PatternRatio.Length ; i++)
        {
            if(PatternRatio[i]>0.0f)
            {
                cum += PatternRatio[i];
                if (sum <= cum)
                {
                    state = (Const.BossState) i; 
                    break;
                }
            }
        }

        switch(state)
        {
            case Const.BossState.Idle:
                SetState(IdleState);
                break;

            case Const.BossState.Attack:
                SetState(AttackState);
                break;

            case Const.BossState.Move:
                SetState(MoveState);
                break;

            case Const.BossState.Run:
                SetState(RunState);
                break;

            case Const.BossState.Flash:
                SetState(FlashState);
                break;

            case Const.BossState.FlashRecover:
                SetState(FlashRecoverState);
                break;

            case Const.BossState.Recover:
                SetState(RecoverState);
                break;

            case Const.BossState.Shield:
                SetState(ShieldState);
                break;

            case Const.BossState.Shoot:
                SetState(ShootState);
                break;

            case Const.BossState.Summon:
                SetState(SummonState);
                break;
        }
    }

    /// <summary>
    /// While shielded, Once, Meteor and TargetAttack hits spawn EF_Blocking and do no damage; Push
    /// and Kill always reach the base handler, SkillPush is ignored, and any other type falls
    /// through the switch unhandled.
    /// </summary>
    protected override void SufferDamage(DamageInfo damageInfo)
    {
        switch (damageInfo.DamageType)
        {
            case DamageType.Once:
            case DamageType.Meteor:
            case DamageType.TargetAttack:
                if (mIsShield)
                    PoolMgr.Get("EF_Blocking", defaultEffectPos, this.transform);
                else
                    base.SufferDamage(damageInfo);
                break;
            case DamageType.Push:
                base.SufferDamage(damageInfo);
                break;
            case DamageType.SkillPush:
                break;
            case DamageType.Kill:
                base.SufferDamage(damageInfo);
                break;

        }
    }

    public void SkillSummon()
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_BossSummon);

        // The int overload of Random.Range excludes the upper bound, so 4 to 7 minions.
        StartCoroutine(summon(UnityEngine.Random.Range(4, 8)));          
    }

    /// <summary>
    /// Each step waits 0.1 s, summons one minion at y 0.5 and 2 to 6 units right of the start x,
    /// then starts a fresh coroutine for the rest; cnt 4 gives four summons about 0.1 s apart.
    /// </summary>
    private IEnumerator summon(int cnt)
    {
        yield return YieldInstructionCache.WaitForSeconds(0.1f);

        summonEnemy(new Vector2(mInitPos.x + UnityEngine.Random.Range(2.0f, 6.0f), 0.5f));

        cnt --;

        if(cnt > 0)
         StartCoroutine(summon(cnt));
    }

    public void SkillFlash()
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_BossTeleport);

        PoolMgr.Get("EF_Disappear", defaultEffectPos, this.transform);

        // Jumps to whichever spot is farther from the current position, so repeated flashes
        // alternate; e.g. start x 10, attack spot 7, standing at 10: distances 0 and 3, so it
        // moves to 7.
        if(Mathf.Abs(transform.position.x - mInitPos.x) > Mathf.Abs(transform.position.x - mAttackPos.x))
        {
            transform.position = mInitPos;
        }
        else
        {
            transform.position = mAttackPos;
        }  
    }

    public void SkillFlashRecover()
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_BossTeleport);
        SkillFlash();

        // The heal follows the teleport by 0.3 s and is found by method name, so renaming
        // SkillRecover breaks it.
        Invoke("SkillRecover", 0.3f);
    }

    public void SkillRecover()
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_BossHeal);

        mHealCnt ++;

        PoolMgr.Get("EF_Heal", defaultEffectPos, this.transform);

        // Restores 30% of maxHp, capped at maxHp and truncated to int; maxHp 10000 at 8000 HP
        // gives 11000, capped to 10000.
        float hp = mHp + mInfo.maxHp * 0.3f;

        if(hp > mInfo.maxHp) hp = mInfo.maxHp;

        mHp = (int) hp;
        UpdateHpBar();
    }

    public void SkillShoot()
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_BossShoot);

        _missileLauncher.Launch();
    }

    /// <summary>
    /// The pending stop is cancelled and the current shield hidden before a new one spawns, so
    /// overlapping calls leave one shield whose timer restarts at the new duration; the stop is
    /// invoked by method name.
    /// </summary>
    public void SkillShield(float duration=3.0f)
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_BossAttack);

        CancelInvoke("stopShield");
        stopShield();

        mShieldObj = PoolMgr.Get("EF_EnemyShield", 
                                defaultEffectPos, 
                                this.transform);

        mIsShield = true;
        Invoke("stopShield", duration);
    }

    private void stopShield()
    {
        if(mShieldObj != null) mShieldObj.SetActive(false);
        mIsShield = false;
    }

    protected override void OnDie()
    {
        SoundMng.instance.PlayEfx(SoundType.Efx_BossDie);
        // The shield is hidden and the flag cleared before base death handling.
        stopShield();
        base.OnDie();
    }

    /// <summary>
    /// Empty, so the base creation step does nothing for the boss; its health goes to the game UI
    /// through UpdateHpBar.
    /// </summary>
    protected override void CreateHpBar()
    {
    }

    protected override void UpdateHpBar()
    {
        // Boss HP is shown on the shared boss bar of the game UI.
        GameUIMgr.Inst.UpdateBossHealthBar(mHp, mInfo.maxHp);
    }

    #endregion
}
