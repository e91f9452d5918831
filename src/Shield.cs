/*
 * Manages a shield's hit points. Init creates the effect object and starts a coroutine that
 * regenerates a fixed fraction of max hp each period. SufferDamage absorbs damage and reports what
 * passed through. A shield broken to zero waits through a restore period before regeneration
 * restarts. Each hp change refreshes the shield health bar and toggles the effect, and
 * SetRecoveryEnabled pauses both regeneration and the restore timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JS;

public class Shield : MonoBehaviour
{
    [SerializeField] private GameObject _effectPrefab;

    private GameObject mEffectObj;
    private int mHp;
    private int mMaxHp;
    private float mRecoveryPeriod;
    private float mRecoveryRatio;
    private bool mRecoveryEnabled;

    private Coroutine mRecoveryCoroutine;

    public bool IsAvailable { get { return gameObject.activeSelf && mHp > 0; } }

    public void Init(int hp, float recoveryPerSec)
    {
        // With no hp, the shield bar is hidden and no effect or coroutine is created, so
        // IsAvailable stays false.
        if (hp <= 0)
        {
            GameUIMgr.Inst.SetShieldHealthBarActivated(false);
            return;
        }

        mEffectObj = Object.Instantiate(_effectPrefab);
        mEffectObj.transform.SetParent(transform, false);
        mEffectObj.transform.localPosition = Vector2.zero;
        SetEffectActivated(true);

        mMaxHp = hp;
        SetHp(hp);

        mRecoveryPeriod = Const.ShieldRecoveryPeriod;
        // The ratio is the fraction of max hp restored per tick. For example, 0.02 per second with
        // a 0.5 second period restores 1% of max hp each tick.
        mRecoveryRatio = recoveryPerSec * mRecoveryPeriod;

        mRecoveryCoroutine = StartCoroutine(RecoverHpPeriodically());

        SetRecoveryEnabled(true);
    }

    public void SufferDamage(int damage, out int remainDamage, Vector2 floatingTextPosition)
    {
        var prevHp = mHp;
        SetHp(mHp - damage);

        if (mHp <= 0)
        {
            StopCoroutine(mRecoveryCoroutine);
            StartCoroutine(RestoreShield(Const.ShieldRestoreDuration));
        }

        var delta = prevHp - mHp;
        if (delta > 0)
        {
            FloatingText.ShowDamage(delta.ToString(), floatingTextPosition, FloatingText._Type.HeroShieldDamage);
        }

        // Damage beyond the hp the shield had passes through. For example, 30 hp and 50 damage
        // gives delta 30 and remainDamage 20.
        remainDamage = damage - delta;
    }

    public void SetRecoveryEnabled(bool enabled)
    {
        mRecoveryEnabled = enabled;
    }

    private IEnumerator RecoverHpPeriodically()
    {
        while (true)
        {
            if (mRecoveryEnabled)
            {
                var recoveryAmount = Util.Float2Int(mMaxHp * mRecoveryRatio);
                // At least 1 hp is restored per tick, so small shields still regenerate.
                recoveryAmount = Mathf.Max(recoveryAmount, 1);

                SetHp(mHp + recoveryAmount);
            }

            yield return YieldInstructionCache.WaitForSeconds(mRecoveryPeriod);
        }
    }

    private IEnumerator RestoreShield(float duration)
    {
        GameUIMgr.Inst.SetShieldHpBarGaugeColor(Const.shieldRestoreGaugeColor);

        var elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            yield return null;
            if (mRecoveryEnabled)
            {
                elapsedTime += Time.deltaTime;
                GameUIMgr.Inst.UpdateShieldHealthBarForRestore(elapsedTime, duration);
            }
        }
        GameUIMgr.Inst.SetShieldHpBarGaugeColor(Color.white);

        mRecoveryCoroutine = StartCoroutine(RecoverHpPeriodically());
    }

    private void SetHp(int hp)
    {
        mHp = Mathf.Clamp(hp, 0, mMaxHp);
        GameUIMgr.Inst.UpdateShieldHealthBar(mHp, mMaxHp);
        SetEffectActivated(hp > 0);
    }

    private void SetEffectActivated(bool active)
    {
        mEffectObj.SetActive(active);
    }
}
