/*
 * Runs the player hero as a singleton: Init reads a HeroSpec to set hp, dodge, defense,
 * bloodsucking, weapon, missile launcher, push distance and shield, after Awake has cached the
 * animator and registered this object with the animation and damage listeners. SetState is a small
 * state machine over Idle, Attack, Move and Die that drives animator triggers; Die is final until
 * Init runs again. Incoming hits arrive through the damage sensor, pass the shield first, then
 * defense, and every hp change goes through SetHp or SetHpWithAnimation, which clamp the value and
 * push it to GameUIMgr. Buff cards, enemy hits and wave activation call back in to adjust stats
 * mid-run.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using JS;

[RequireComponent(typeof(Rigidbody2D))]
public class Hero : JS.Singleton<Hero>, IAnimationEventReceivable, IDamageable
{
    public enum _State
    {
        Idle = 0,
        Attack,
        Move,
        Die
    }

    [SerializeField]
    private SpriteRenderer _renderer;
    [SerializeField]
    private AnimationEventListener _animationEventListener;
    [SerializeField]
    private DamageSensor _damageSensor;
    [SerializeField]
    private Transform _weaponPosition;
    [SerializeField]
    private Transform _rangePosition;
    [SerializeField]
    private Transform _weaponChargingPosition;
    [SerializeField]
    private Push _push;
    [SerializeField]
    private RangeAttack _pushAttack;
    [SerializeField]
    private Shield _shield;
    [SerializeField]
    private MissileLauncher _missileLauncher;

    [SerializeField]
    private Transform _floatingTextPosition;
    [SerializeField]
    private GameObject _scrollHealEffect;

    GameObject mWeaponObj;
    Animator mAnimator;
    Rigidbody2D mBody;
    Vector2 mVelocity;
    Transform tr;

    Weapon mWeapon;
    /// <summary>
    /// Counts attacks so that even counts play IsAttack and odd counts play IsAttack2; Init resets
    /// it to 0.
    /// </summary>
    int attackCount;

    private int mMaxHp;
    private int mHp;
    private float mDodge;
    private int mDefense;
    private float mBloodsucking;
    /// <summary>
    /// Run once when the hero enters Die.
    /// </summary>
    private System.Action m_OnDie;

    public int MaxHp { get { return mMaxHp; } }

    private const string ANI_PARAM_IS_ATTACK = "IsAttack";
    private const string ANI_PARAM_IS_ATTACK2 = "IsAttack2";
    private const string ANI_PARAM_IS_DIE = "IsDie";
    private const string ANI_PARAM_IS_MOVE = "IsMove";
    private const string ANI_PARAM_IS_IDLE = "IsIdle";

    private Vector2 boostEffectPos
    {
        get
        {
            return _damageSensor._collider.bounds.center;
        }
    }

    /// <summary>
    /// Picks a random point inside the sensor collider: x from the center out to half the x extent,
    /// y within half the height around the center.
    /// </summary>
    private Vector2 hitEffectPos
    {
        get
        {
            var bounds = _damageSensor._collider.bounds;
            var extent = bounds.extents;
            var x = Random.value * extent.x * 0.5f;
            var y = extent.y * (Random.value - 0.5f);
            return bounds.center + new Vector3(x, y);
        }
    }

    public _State State { get; private set; }

    /// <summary>
    /// Must run before Init, which uses mAnimator; it also registers this hero to receive animation
    /// events and damage from the sensor.
    /// </summary>
    private void Awake()
    {
        tr = GetComponent<Transform>();
        mBody = GetComponent<Rigidbody2D>();
        mAnimator = _animationEventListener.animator;
        _animationEventListener.SetReceiver(this);
        _damageSensor.SetReceiver(this);
    }

    public void Init(HeroSpec spec, System.Action onDie)
    {
        mAnimator.runtimeAnimatorController = SkinInfo.GetHeroSkinAnimator(Data.InUseSkinId);
        // Asks Unity to release assets that are no longer referenced after the controller swap.
        Resources.UnloadUnusedAssets();

        SkinInfo skin = Const.FindSkinInfo(Data.InUseSkinId);
        if(skin != null)
        {
            _renderer.transform.localScale  = skin.scale;
            _renderer.transform.localPosition = skin.pos;
        }

        // Clears triggers left over from an earlier run so they cannot fire on the new one.
        mAnimator.ResetTrigger(ANI_PARAM_IS_ATTACK);
        mAnimator.ResetTrigger(ANI_PARAM_IS_ATTACK2);
        mAnimator.ResetTrigger(ANI_PARAM_IS_DIE);
        mAnimator.ResetTrigger(ANI_PARAM_IS_IDLE);

        Util.InitBlink(_renderer);
        m_OnDie = onDie;
        mMaxHp = spec.hp;
        SetHp(spec.hp);
        mDodge = spec.dodge;
        mDefense = spec.defense;
        mBloodsucking = spec.bloodsucking;

        WeaponRecord weaponRecord = (WeaponRecord)Data.GetEquippedItem(ItemType.weapon);
        if (weaponRecord != null)
        {
            // Uses the last two digits of the id for the pooled prefab name, so id 1203 loads
            // weapon03.
            string objName = string.Format("weapon{0:D2}", weaponRecord.id % 100);
            mWeaponObj = PoolMgr.Get(objName, 1);
            mWeaponObj.transform.SetParent(transform, false);
            mWeaponObj.transform.position = _weaponPosition.position;
            mWeapon = mWeaponObj.GetComponent<Weapon>();
            var info = new WeaponInfo(spec, 0f);
            var grade = Data.GetItem(ItemType.weapon, weaponRecord.id).grade;
            mWeapon.Init(_weaponChargingPosition.position, _rangePosition.position, info, grade);

            var enemyLayerMask = LayerMask.NameToLayer("DamagingToEnemy");
            var launchDirection = Vector2.right;
            MissileType missileType = MissileType.HeroMissile_Common;
            // Rare and Epic weapons get their own missile type; any other grade uses the common
            // missile.
            if(grade.Equals(GradeType.Rare))
            {
                missileType = MissileType.HeroMissile_Rare;
            }
            else if(grade.Equals(GradeType.Epic))
            {
                missileType = MissileType.HeroMissile_Epic;
            }
            _missileLauncher.Init(enemyLayerMask, launchDirection, missileType);
            // Without an equipped weapon this whole block is skipped, so mWeapon and the launcher
            // keep whatever they held before.
            UpdateMissileLauncher(spec, 0f);
        }

        attackCount = 0;
        // Turning it on and then off lets Unity run its Awake and OnEnable once while leaving it
        // inactive.
        _pushAttack.gameObject.SetActive(true);
        _pushAttack.gameObject.SetActive(false);

        var pushDistance = spec.CalcPushDistance(0f);
        _push.SetPushDistance(pushDistance);

        // The shield is shown only with positive shield hp, but it is initialized in either case.
        _shield.gameObject.SetActive(spec.shieldHp > 0);
        _shield.Init(spec.shieldHp, spec.shieldRecoveryPerSec);

        SetState(_State.Idle);
    }

    /// <summary>
    /// Rebuilds the missile payload, a pure hero hit of CalcDamage(1, buff) plus a push, and hands
    /// it to the launcher; it is called again when an Attack buff changes the damage.
    /// </summary>
    private void UpdateMissileLauncher(HeroSpec spec, float buff)
    {
        var list = new List<DamageInfo>();

        var damageOnce = new DamageOnce(spec.CalcDamage(1, buff));
        damageOnce.SetIsHeroPureAttack(true);
        list.Add(damageOnce);

        // A push power of 0.1 gives force 0.1 / 0.1 = 1.
        var pushPower = 0.1f;
        var force = pushPower / 0.1f;
        list.Add(new DamageSkillPush(force, pushPower));

        var info = new MissileInfo(list, Const.Attack.MissilePassCount, Const.Attack.MissileSpeed, Const.Attack.MissileDistance);
        _missileLauncher.SetMissileInfo(info);
    }

    /// <summary>
    /// Once the hero is in Die, every later call, including another Die, returns before doing
    /// anything.
    /// </summary>
    private void SetState(_State state)
    {
        if(State == _State.Die)
        {
            return;
        }

        State = state;
        switch (state)
        {
            case _State.Idle:
                SetAnimatorTrigger(ANI_PARAM_IS_IDLE);
                break;
            case _State.Attack:
                if (attackCount % 2 == 0)
                    SetAnimatorTrigger(ANI_PARAM_IS_ATTACK);
                else
                    SetAnimatorTrigger(ANI_PARAM_IS_ATTACK2);

                attackCount++;
                break;
            case _State.Move:
                SetAnimatorParameter(ANI_PARAM_IS_IDLE, false);
                SetAnimatorParameter(ANI_PARAM_IS_MOVE, true);
                // Moves the hero right by MoveDistance relative to where it stands, then goes back
                // to Idle; that Idle is ignored if the hero died during the move.
                transform.DOMoveX(Const.Hero.MoveDistance, Const.Hero.MoveDuration).SetRelative(true).OnComplete(() =>
                {
                    SetAnimatorParameter(ANI_PARAM_IS_MOVE, false);
                    SetState(_State.Idle);
                });
                break;
            // Stops shield recovery and the weapon before firing the die trigger and the onDie
            // callback.
            case _State.Die:
                SetAnimatorParameter(ANI_PARAM_IS_IDLE, false);
                _shield.SetRecoveryEnabled(false);
                _shield.gameObject.SetActive(false);
                mWeapon.SetAvailable(false);
                SoundMng.instance.PlayEfx(SoundType.Efx_PlayerDie);
                SetAnimatorTrigger(ANI_PARAM_IS_DIE);
                if (m_OnDie != null)
                {
                    m_OnDie();
                }
                break;
        }
    }

    private void SetHp(int hp)
    {
        // Keeps hp within 0 to max, so overheal or overkill is cut off before the bar is updated.
        mHp = Mathf.Clamp(hp, 0, mMaxHp);
        GameUIMgr.Inst.UpdateHealthBar(mHp, mMaxHp);
    }

    /// <summary>
    /// Same clamp as SetHp, but the bar animates from the old value over duration.
    /// </summary>
    private void SetHpWithAnimation(int hp, float duration)
    {
        var prevHp = mHp;
        mHp = Mathf.Clamp(hp, 0, mMaxHp);
        GameUIMgr.Inst.UpdateHealthBarWithAnimation(prevHp, mHp, mMaxHp, duration);
    }

    public void Move()
    {
        SetState(_State.Move);
    }

    /// <summary>
    /// Works only from Idle; an attack in progress blocks another until the AttackEnd animation
    /// event returns the hero to Idle.
    /// </summary>
    public bool Attack()
    {
        if (State == _State.Idle)
        {
            mWeapon.Attack();
            SetState(_State.Attack);
            return true;
        }
        return false;
    }

    public bool AbleToPush()
    {
        return State == _State.Idle || State == _State.Attack;
    }

    public bool Push()
    {
        if (AbleToPush())
        {
            _push.DoAttack();
            SoundMng.instance.PlayEfx(SoundType.Efx_PlayerPush);
            return true;
        }

        return false;
    }

    public bool AbleToSkill()
    {
		var lossAmount = CalcHpDecrementForSkill();
		// The skill costs hp, and hp must stay strictly above the cost, so a cast always leaves at
		// least 1 hp.
		return (State == _State.Idle || State == _State.Attack) && mHp > lossAmount;
    }

    public bool DoSkill(out int skillCost)
    {
		var lossAmount = CalcHpDecrementForSkill();
		    // skillCost is set even when the skill does not fire.
		    skillCost = lossAmount;
        if (AbleToSkill())
        {
            SetHp(mHp - lossAmount);
            SetState(_State.Attack);
            _missileLauncher.Launch();
            SoundMng.instance.PlayEfx(SoundType.Efx_PlayerSkill);
            PoolMgr.Get("EF_Skill", transform.position);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The cost is a fixed share of max hp, truncated to an int, so it does not change as current
    /// hp drops.
    /// </summary>
    private int CalcHpDecrementForSkill()
    {
        return (int)(mMaxHp * Const.Attack.HpDecrementRatioForSkill);
    }

	/// <summary>
	/// scrollId is not used; only the Die and Move states block a scroll.
	/// </summary>
	public bool AbleToScroll(ScrollId scrollId)
	{
		return !this.State.Equals(_State.Die) && !this.State.Equals(_State.Move);
	}

    public void DoScrollheal()
    {
        _scrollHealEffect.SetActive(true);
        SetHp(MaxHp);
    }

    /// <summary>
    /// A dodge roll below mDodge shows a miss and skips everything else; with mDodge 0 no hit is
    /// dodged.
    /// </summary>
    public void SufferDamage(int damage, int enemyId = 0)
    {
        if (State == _State.Die)
            return;

        var value = UnityEngine.Random.value;
        if (value < mDodge)
        {
            ShowFloatingText(Lang.Get("game_floating_miss"), FloatingText._Type.HeroMiss);
        }
        else
        {     
            var rest = damage;      

            // 쉴드 처리
            if(_shield.IsAvailable)
            {           			
                // The shield takes the hit first and reports the damage left over in rest; with no
                // shield available, rest stays the full damage.
                var bounds = _damageSensor._collider.bounds;

                //step0. effect                
                var pos = new Vector2(bounds.center.x,  (bounds.center.y + bounds.min.y) * 0.5f);
                Vector2 offset = new Vector2(UnityEngine.Random.Range(0f, -0.8f), UnityEngine.Random.Range(0f, 1.2f));
                PoolMgr.Get("EF_Blocking", pos + offset);

                //step1. Calc remain damage
                _shield.SufferDamage(damage, out rest, GetFloatingTextPosition(true));                
            }

            // Damage fully absorbed by the shield leaves rest at 0, so hp, hit effects and the
            // death check are skipped.
            if (rest > 0)
            {
                int decrement;
                // 스테이지 보스 몬스터의 공격은 히어로의 방어력과 무관
                if (enemyId.Equals((int)EnemyId.SkelBomb))
                {
                    // SkelBomb hits skip defense and are reduced only by the MinSufferDamage
                    // floor.
                    decrement = Mathf.Max(rest, Const.Hero.MinSufferDamage);
                }
                else
                {
                    // Defense is subtracted, then MinSufferDamage sets the floor: rest 30 with
                    // defense 10 gives 20, and rest 5 with defense 10 gives the minimum.
                    decrement = Mathf.Max(rest - mDefense, Const.Hero.MinSufferDamage);
                }
                SetHp(mHp - decrement);
                ShowFloatingText(decrement.ToString(), FloatingText._Type.HeroDamage);
                PoolMgr.Get("EF_Hit", hitEffectPos);
                Util.Blink(_renderer, Const.Animation.BlinkHalfDuration, Const.Animation.BlinkCount);
                SoundMng.instance.PlayEfx(SoundType.Efx_PlayerHit);

                if (mHp <= 0)
                {
                    SetState(_State.Die);
                }
            }

        }
    }

    /// <summary>
    /// Attack updates both the weapon and the missile payload, and Heal animates hp back to max
    /// over 0.5 seconds. Gold changes no stats but still plays the effect and sound, while an
    /// unlisted buff returns without either.
    /// </summary>
    public void OnBuffAdded(BuffType buffType, HeroSpec spec, float buffSum)
    {
        switch (buffType)
        {
            case BuffType.Attack:
                var weapon = new WeaponInfo(spec, buffSum);
                mWeapon.SetInfo(weapon);
                UpdateMissileLauncher(spec, buffSum);
                break;
            case BuffType.Bloodsucking:
                mBloodsucking = spec.CalcBloodsucking(buffSum);
                break;
            case BuffType.Defense:
                mDefense = spec.CalcDefense(buffSum);
                break;
            case BuffType.Push:
                var pushDistance = spec.CalcPushDistance(buffSum);
                _push.SetPushDistance(pushDistance);
                break;
            case BuffType.Heal:
                SetHpWithAnimation(mMaxHp, 0.5f);
                break;
            case BuffType.Gold:
                break;
            default:
                return;
        }
        PoolMgr.Get("EF_Boost", boostEffectPos, tr);
        SoundMng.instance.PlayEfx(SoundType.Efx_CardEffect);
    }

    /// <summary>
    /// With chance mBloodsucking, heals 20% of max hp with a minimum of 1, so max hp 100 heals 20;
    /// SetHp caps the result at max.
    /// </summary>
    public void OnEnemyHurt(Enemy enemy, int damage)
    {
        var value = UnityEngine.Random.value;
        if(value < mBloodsucking)
        {
            var bloodsuckingValue = Util.Float2Int(mMaxHp * 0.2f);
            if (bloodsuckingValue < 1) { bloodsuckingValue = 1; }
            SetHp(mHp + bloodsuckingValue);
            ShowFloatingText(string.Format("+{0}", bloodsuckingValue), FloatingText._Type.HeroBloodSucking);
        }
    }

    /// <summary>
    /// Turns shield recovery and the weapon on or off together and resets the hero to Idle, unless
    /// the hero has already died.
    /// </summary>
    public void OnWaveActivated(bool activated)
    {
        _shield.SetRecoveryEnabled(activated);
        mWeapon.SetAvailable(activated);
        SetState(_State.Idle);
    }

    public void SetAnimatorParameter(string name, bool value)
    {
        mAnimator.SetBool(name, value);
    }

    private void SetAnimatorTrigger(string name)
    {
        mAnimator.SetTrigger(name);
    }

    /// <summary>
    /// Only AttackEnd is handled: it ends the attack state so Attack can be used again.
    /// </summary>
    public void OnAnimationEventReceive(AnimationEventType eventType)
    {
        switch (eventType)
        {
            case AnimationEventType.AttackEnd:
                if (State == _State.Attack)
                    SetState(_State.Idle);
                break;
        }
    }

    /// <summary>
    /// The hero ignores hits while dead or moving.
    /// </summary>
    public void SufferDamage(List<DamageInfo> damageInfos)
    {
        if (State == _State.Die || State == _State.Move)
            return;

        foreach (var item in damageInfos)
        {
            SufferDamage(item);
        }
    }

    private void SufferDamage(DamageInfo damageInfo)
    {
        if (State == _State.Die || State == _State.Move)
            return;

        var type = damageInfo.DamageType;
        // Only DamageType.Once reaches hp; every other damage type, such as push, has no effect on
        // the hero.
        switch (type)
        {
            case DamageType.Once:
                var item = damageInfo as DamageOnce;
                SufferDamage(item.Damage);
                break;
            default:
                break;
        }
    }

    private void ShowFloatingText(string text, FloatingText._Type type)
    {
        var pos = GetFloatingTextPosition();
        FloatingText.ShowDamage(text, pos, type);
    }

    /// <summary>
    /// Adds random horizontal jitter of up to ±0.25; text for the shield is raised 0.3 so it sits
    /// above the hero's own damage text.
    /// </summary>
    private Vector2 GetFloatingTextPosition(bool forShield = false)
    {
        var x = (UnityEngine.Random.value - 0.5f) * 0.5f;
        var yBase = forShield ? 0.3f : 0f;
        return new Vector2(_floatingTextPosition.position.x + x, _floatingTextPosition.position.y + yBase);
    }
}
