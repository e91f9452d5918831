/*
 * Runs a single enemy. Damage arrives through a damage sensor, the hero is noticed through a
 * target sensor, and animation events come in through a listener; all of these are routed into
 * EnemyState objects that decide animation and movement. Awake does the one-time wiring, and Init
 * must run before use to load stats, reset HP and push flags and enter MoveState; Init can run
 * again on a reused object. Horizontal velocity is recomputed after every state change or push,
 * and pushes override walking. Death goes through DieState, and the pooled object is released when
 * DieEnd arrives, except for the treasure goblin, which is released at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JS;

[RequireComponent(typeof(Rigidbody2D))]
public class Enemy : MonoBehaviour, IAnimationEventReceivable, IDamageable, ITargetRecognizable
{
    [SerializeField] Transform      _canvasTr;
    protected Canvas                _canvas;
    [SerializeField] protected SpriteRenderer   _renderer;
    [SerializeField] AnimationEventListener _animationEventListener;
    [SerializeField] protected DamageSensor _damageSensor;
    [SerializeField] TargetSensor   _targetSensor;
    [SerializeField] GameObject     _hpBarPrefab;

    protected EnemyInfo mInfo;
    protected int       mHp;
    Rigidbody2D mBody;
    protected Animator  mAnimator;

    [SerializeField] Transform      _dustEffectPos;
    [SerializeField] Transform      _dieEffectPos;

    public int Id                                               { get; private set; }
    int AttackDamage                                            { get { return mInfo.damage; } }
    float MoveSpeed                                             { get { return mInfo.moveSpeed; } }
    public float AttackDelay                                    { get { return mInfo.attackDelay; } }
    public int Gold                                             { get { return mInfo.gold; } }
    public TargetSensor targetSensor                            { get { return _targetSensor; } }
    /// <summary>
    /// The point halfway from the collider centre to its left edge. For example, centre (3,1) with
    /// extents (0.8,0.5) gives (2.6,1).
    /// </summary>
    Vector2 hitEffectPos                                        { get { Bounds bounds = _damageSensor._collider.bounds; return bounds.center + new Vector3(-bounds.extents.x * 0.5f, 0, 0); } }
    /// <summary>
    /// Same x as hitEffectPos, raised by a quarter of the collider height; the example above gives
    /// (2.6,1.25).
    /// </summary>
    Vector2 targetAttackEffectPos                               { get { Bounds bounds = _damageSensor._collider.bounds; return bounds.center + new Vector3(-bounds.extents.x * 0.5f, bounds.extents.y * 0.5f, 0); } }
    /// <summary>
    /// Without a marker, this falls back to 0.3 units left of the collider's lower-left corner.
    /// </summary>
    Vector2 dustEffectPos                                       { get { return _dustEffectPos != null ? (Vector2)_dustEffectPos.position : (Vector2)(_damageSensor._collider.bounds.min - Vector3.right * 0.3f); } }
    /// <summary>
    /// Without a marker, this falls back to the top centre of the collider.
    /// </summary>
    public Vector2 dieEffectPos                                 { get { return _dieEffectPos != null ? (Vector2)_dieEffectPos.position : (Vector2)(_damageSensor._collider.bounds.center + new Vector3(0, _damageSensor._collider.bounds.extents.y, 0)); } }

    HpBar mHpBar;
    GameObject mHpBarObj;

    /// <summary>
    /// The handle is kept only for skill pushes, so a newer push can cancel one; plain pushes run
    /// without a stored handle.
    /// </summary>
    Coroutine mPushedBySkillCoroutine = null;
    /// <summary>
    /// While either push flag is set, CalcVelocity uses mPushSpeed instead of walking speed.
    /// </summary>
    bool mIsPushed          = false;
    bool mIsPushedBySkill   = false;
    float mPushSpeed        = 0.0f;
    /// <summary>
    /// Reused on each UpdateVelocity call, with y always 0.
    /// </summary>
    Vector2 mVelocity       = new Vector2();

    public EnemyState CurState                                  { get; private set; }
    public EnemyState PrevState                                 { get; private set; }
    public EnemyState MoveState                                 { get; protected set; }
    public EnemyState AttackState                               { get; protected set; }
    public EnemyState IdleState                                 { get; protected set; }
    public EnemyState DieState                                  { get; protected set; }
    /// <summary>
    /// Stays true once set, because SetState refuses to leave DieState.
    /// </summary>
    public bool IsDie                                           { get { return CurState == DieState; } }
    protected bool IsPushed                                     { get { return mIsPushed; } }

    System.Action<Enemy>            m_OnDie;
    System.Action<Enemy, int>       m_OnHurt;

    protected FlashColor mFlashColor;

    void Awake()
    {
        mBody = GetComponent<Rigidbody2D>();

        // _animationEventListener must be assigned, and the states created below drive this
        // Animator.
        mAnimator   = _animationEventListener.animator;

        _animationEventListener.SetReceiver( this );
        _damageSensor.SetReceiver( this );
        _targetSensor.SetReceiver( this );

        _canvas = _canvasTr.GetComponent<Canvas>();
        // The canvas and the renderer share the "enemy" layer so SetSortingOrder can order them
        // together.
        _canvas.sortingLayerName = "enemy";

        // States need mAnimator already set and must exist before anything calls SetState.
        CreateStates();
        CreateHpBar();

        // Reuses an existing FlashColor or adds one, so InitRenderers and Init can rely on
        // mFlashColor.
        FlashColor flashColor = GetComponent<FlashColor>();
        if( flashColor == null )
        {
            flashColor = gameObject.AddComponent<FlashColor>();
        }
        mFlashColor = flashColor;

        InitRenderers();
    }

    /// <summary>
    /// Virtual so a subclass can register other renderers; this version uses only _renderer, and
    /// only when it is assigned.
    /// </summary>
    protected virtual void InitRenderers()
    {
        if( _renderer != null )
        {
            _renderer.sortingLayerName = "enemy";

            mFlashColor.Init( _renderer );
        }
    }

    protected virtual void SetSortingOrder()
    {
        // GoblinTreasure draws at 10 and SkelBomb at 20, above the default 0. The canvas gets the
        // same order so the HP bar stays with its sprite.
        int sortingOrder    = 0;
        if( CheckEnemyId( EnemyId.GoblinTreasure ) )
        {
            sortingOrder    = 10;
        }
        else if( CheckEnemyId( EnemyId.SkelBomb ) )
        {
            sortingOrder    = 20;
        }

        if( _renderer != null )
        {
            _renderer.sortingOrder  = sortingOrder;
        }
        _canvas.sortingOrder    = sortingOrder;
    }

    protected virtual void CreateStates()
    {
        MoveState   = new EnemyMoveState( this, mAnimator );
        AttackState = new EnemyAttackState( this, mAnimator );
        IdleState   = new EnemyIdleState( this, mAnimator );
        DieState    = new EnemyDieState( this, mAnimator );
    }

    /// <summary>
    /// Clears what a previous use left behind. Both states are nulled before SetState(MoveState);
    /// otherwise a leftover DieState would make SetState return at once, or an old state would get
    /// ExitState.
    /// </summary>
    public void Init( int id, EnemyInfo info, System.Action<Enemy> onDie, System.Action<Enemy, int> onHurt )
    {
        Id          = id;

        mInfo       = info;
        m_OnDie     = onDie;
        m_OnHurt    = onHurt;

        // HP starts at initialHp, which can be below maxHp after EnemyInfo.SetHp.
        mHp         = mInfo.initialHp;
        UpdateHpBar();

        mIsPushed = false;
        mIsPushedBySkill = false;

        mFlashColor.InitColor();

        SetSortingOrder();

        PrevState   = null;
        CurState    = null;
        SetState( MoveState );
    }

    /// <summary>
    /// Order is: remember the previous state, exit the old one, enter the new one, then recompute
    /// velocity so walking starts or stops with the state. Once DieState is current, every later
    /// call is ignored.
    /// </summary>
    public void SetState( EnemyState newState )
    {
        if( CurState == DieState )
        {
            return;
        }

        PrevState   = CurState;

        if( CurState != null )
        {
            CurState.ExitState();
        }
        CurState = newState;
        CurState.EnterState();

        UpdateVelocity();
    }

    /// <summary>
    /// Zeroes animation speed and body velocity; any later UpdateVelocity, for example from
    /// SetState, writes a velocity again.
    /// </summary>
    public void Stop()
    {
        mAnimator.speed = 0;
        mBody.velocity = Vector2.zero;
    }

    public void OnAnimationEventReceive( AnimationEventType eventType )
    {
        switch( eventType )
        {
            // The hit lands only if the enemy is still attacking and the hero is still in range on
            // the attack frame. A SkelBomb plays its blast sound on that frame whether or not the
            // hero is hit.
            case AnimationEventType.Attack:
                if( CurState == AttackState )
                {
                    if( _targetSensor.IsTargetInArea )
                    {
                        Hero.Inst.SufferDamage( AttackDamage, Id );
                    }
                    if( CheckEnemyId( EnemyId.SkelBomb ) )
                    {
                        SoundMng.instance.PlayEfx( SoundType.Efx_Bomb );
                    }
                }
                break;
            case AnimationEventType.AttackEnd:
                // A SkelBomb dies at the end of its attack instead of cycling back to Idle or
                // Move.
                if( CheckEnemyId( EnemyId.SkelBomb ) )
                {
                    OnDie();
                }
                else
                {
                    CurState.OnAttackCycleEnd();
                }
                break;
            case AnimationEventType.DieEnd:
                // Returns the object to its pool once the death animation ends.
                Util.DestroyPooledObject( gameObject );
                break;
            // These two events require the current state to be a BossState; the casts throw
            // otherwise.
            case AnimationEventType.SkillDo:
                ((BossState)CurState).OnSkillDo();
                break;
            case AnimationEventType.SkillEnd:
                ((BossState)CurState).OnSkillEnd();
                break;
        }
    }

    public void OnTargetEnterRecognitionArea( string listenerTag )
    {
        // Entering range costs the hero half the attack damage at once, except for the treasure
        // goblin, SkelBomb and bosses; for example, damage 15 passes 7.5 to Float2Int.
        if( !CheckEnemyId( EnemyId.GoblinTreasure ) && !CheckEnemyId( EnemyId.SkelBomb ) && !(this is Boss) )
        {
            Hero.Inst.SufferDamage( Util.Float2Int( AttackDamage * 0.5f ), Id );
        }
        CurState.OnTargetEnterRange();
    }

    public void OnTargetExitRecognitionArea( string listenerTag )
    {
        CurState.OnTargetExitRange();
    }

    /// <summary>
    /// Entries are applied in order, and the single-entry overload checks for death itself, so
    /// entries after a lethal hit do nothing.
    /// </summary>
    public void SufferDamage( List<DamageInfo> damageInfos )
    {
        if( CurState == DieState )
        {
            return;
        }

        foreach( var damageInfo in damageInfos )
        {
            SufferDamage( damageInfo );
        }
    }

    /// <summary>
    /// Dispatches on DamageType; each 'as' cast relies on the runtime type matching DamageType.
    /// </summary>
    protected virtual void SufferDamage( DamageInfo damageInfo )
    {
        if( CurState == DieState )
        {
            return;
        }

        switch( damageInfo.DamageType )
        {
            case DamageType.Once:
                {
                    var once = damageInfo as DamageOnce;
                    HandleOnceDamage( once.Damage, once.IsHeroPureAttack );
                }
                break;
            
            case DamageType.Push:
                {
                    // A running regular push blocks any new push, while a running skill push is
                    // cancelled and replaced.
                    if( mIsPushed )
                    {
                        break;
                    }
                    StopPusehdBySkillCoroutine();
                    var push = damageInfo as DamagePush;
                    // FinishTime is absolute. For example, 12.4 at Time.time 12.1 gives a 0.3 s
                    // push, and a time already past starts nothing.
                    float duration = push.FinishTime - Time.time;
                    if( duration > 0 )
                    {
                        StartCoroutine( BePushed( push.Speed, duration ) );
                    }
                }
                break;

            case DamageType.SkillPush:
                {
                    // The treasure goblin cannot be skill-pushed.
                    if( CheckEnemyId( EnemyId.GoblinTreasure ) )
                    {
                        break;
                    }
                    if( mIsPushed )
                    {
                        break;
                    }
                    StopPusehdBySkillCoroutine();
                    var skillPush = damageInfo as DamageSkillPush;
                    mPushedBySkillCoroutine = StartCoroutine( BePushedBySkill( skillPush.Speed, skillPush.Duration ) );
                }
                break;

            case DamageType.Kill:
                OnDie();
                break;

            case DamageType.Meteor:
                {
                    // Meteor damage is a fixed share of max HP, with one ratio for bosses and
                    // another for other enemies. The goblin gets 0, and since the hit is not a
                    // hero pure attack, HandleOnceDamage leaves it untouched.
                    int damage = 0;
                    if( CheckEnemyId( EnemyId.GoblinTreasure ) )
                    {
                        damage = 0;
                    }
                    else if( this is Boss )
                    {
                        damage = Util.Float2Int( mInfo.maxHp * Const.Scroll.MeteorDamageRatioForBossPerAttack );
                    }
                    else
                    {
                        damage = Util.Float2Int( mInfo.maxHp * Const.Scroll.MeteorDamageRatioForEnemyPerAttack );
                    } 
                    HandleOnceDamage( damage, false );
                }
                break;
            
            case DamageType.TargetAttack:
                {
                    // The goblin ignores target attacks entirely, so no effect is spawned.
                    if( CheckEnemyId( EnemyId.GoblinTreasure ) )
                    {
                        break;
                    }
                    // create effect
                    var targetAttack = damageInfo as DamageTargetAttack;
                    GameObject effectUnit = PoolMgr.Get( targetAttack.EffectName, 1 );
                    if( effectUnit != null )
                    {
                        // Parented to the enemy so it follows, then placed at the world position.
                        effectUnit.transform.SetParent( transform, false );
                        effectUnit.transform.position = targetAttackEffectPos;
                    }

                    HandleOnceDamage( targetAttack.Damage, false );
                }
                break;
        }
    }

    void Blink()
    {
        mFlashColor.Blink();
    }

    IEnumerator BePushed( float speed, float duration )
    {
        PoolMgr.Get( "EF_Dust", dustEffectPos, transform, 1 );

        mPushSpeed      = speed;
        mIsPushed       = true;
        UpdateVelocity();

        // Truncates to hundredths, so 0.347 s waits 0.34 s.
        float seconds   = Mathf.Floor( duration * 100 ) * 0.01f;
        yield return YieldInstructionCache.WaitForSeconds( seconds );

        mIsPushed       = false;
        UpdateVelocity();
    }

    System.Collections.IEnumerator BePushedBySkill( float speed, float duration )
    {
        mPushSpeed          = speed;
        mIsPushedBySkill    = true;
        UpdateVelocity();

        // Unlike BePushed, the full duration is waited without truncation.
        yield return YieldInstructionCache.WaitForSeconds( duration );

        mIsPushedBySkill    = false;
        UpdateVelocity();
    }

    /// <summary>
    /// Cancels a running skill push so a new push can take over; velocity is left for the following
    /// push to set.
    /// </summary>
    void StopPusehdBySkillCoroutine()
    {
        if( mIsPushedBySkill == true )
        {
            if( mPushedBySkillCoroutine != null )
            {
                StopCoroutine( mPushedBySkillCoroutine );
                mPushedBySkillCoroutine = null;
            }
            mIsPushedBySkill    = false;
        }
    }

    public void UpdateVelocity()
    {
        float velocityX     = CalcVelocity();
        mVelocity.x         = velocityX;
        mVelocity.y         = 0;
        mBody.velocity      = mVelocity;
    }

    protected virtual float CalcVelocity()
    {
        float velocityX     = 0.0f;
        // A push wins over walking, and only MoveState walks, leftward. For example, MoveSpeed 1.5
        // gives -1.5, and a push of speed 3 gives 3 in any state.
        if( IsPushed == true || mIsPushedBySkill == true )
        {
            velocityX       = mPushSpeed;
        }
        else
        {
            if( CurState == MoveState )
            {
                velocityX   = - MoveSpeed;
            }
        }
        return velocityX;
    }

    /// <summary>
    /// The action runs after the delay no matter what changed, so callers check the state
    /// themselves, as EnemyIdleState does.
    /// </summary>
    public void DoAfterSeconds( System.Action action, float delay )
    {
        StartCoroutine( CoroutineMethod( action, delay ) );
    }
    IEnumerator CoroutineMethod( System.Action action, float delay )
    {
        yield return YieldInstructionCache.WaitForSeconds( delay );
        action();
    }

    protected virtual void OnDie()
    {
        // The treasure goblin skips DieState: its coroutines stop, the callback fires and the
        // object returns to the pool at once. Other enemies enter DieState, which hides the bar
        // through UpdateHpBar, and report their death; release waits for DieEnd.
        if( CheckEnemyId( EnemyId.GoblinTreasure ) )
        {
            StopAllCoroutines();
            if( m_OnDie != null )
            {
                m_OnDie( this );
            }
            Util.DestroyPooledObject( gameObject );
        }
        else
        {
            SetState( DieState );
            UpdateHpBar();
            if( m_OnDie != null )
            {
                m_OnDie( this );
            }
        }
    }

    protected void HandleOnceDamage( int damage, bool isHeroPureAttack )
    {
        // On the goblin only hero pure attacks count. They report 0 damage, spawn a coin effect,
        // play the gold sound and blink, and HP is never touched.
        if( CheckEnemyId( EnemyId.GoblinTreasure ) )
        {
            if( isHeroPureAttack == true )
            {
                if( m_OnHurt != null )
                {
                    m_OnHurt.Invoke( this, 0 );
                }

                PoolMgr.Get( "EF_Coin", transform.position, null, 1 );
                SoundMng.instance.PlayEfx( SoundType.Efx_GoldDrop );
                Blink();
            }
        }
        else
        {
            // data control
            int sufferedDamage = Mathf.Min( damage, mHp );
            // The loss is capped at the remaining HP. For example, 30 damage on 12 HP reports 12
            // to onHurt, while the floating text still shows 30.
            mHp     = mHp - sufferedDamage;

            if( isHeroPureAttack == true )
            {
                if( m_OnHurt != null )
                {
                    m_OnHurt.Invoke( this, sufferedDamage );
                }
            }

            // view control
            UpdateHpBar();
            AddDamageText( damage.ToString() );
            PoolMgr.Get( "EF_Hit", hitEffectPos, null, 1 );
            SoundMng.instance.PlayEfx( SoundType.Efx_MonsterHit );

            // OnDie runs before Blink, so a killing hit still flashes.
            if( mHp <= 0 ) // Death
            {
                OnDie();
            }

            Blink();
        }
    }

    /// <summary>
    /// Runs once per enemy from Awake, so a reused enemy keeps the same bar across Init calls.
    /// </summary>
    protected virtual void CreateHpBar()
    {
        GameObject hpBarObj = Instantiate( _hpBarPrefab );
        hpBarObj.transform.SetParent( _canvasTr, false );

        mHpBarObj   = hpBarObj;
        mHpBar      = hpBarObj.GetComponent<HpBar>();
    }

    protected virtual void UpdateHpBar()
    {
        mHpBar.UpdateHpBar( mHp, mInfo.maxHp );

        // The bar is hidden at full HP, at zero HP and in DieState.
        bool visible    = 0 < mHp && mHp < mInfo.maxHp && CurState != DieState;
        mHpBarObj.SetActive( visible );
    }

    void AddDamageText( string text )
    {
        FloatingText.ShowDamage( text, _canvasTr.position, FloatingText._Type.EnemyDamage );
    }

    /// <summary>
    /// Compares the numeric Id given to Init with the enum value.
    /// </summary>
    public bool CheckEnemyId( EnemyId enemyId )
    {
        return Id == (int)enemyId;
    }
}
