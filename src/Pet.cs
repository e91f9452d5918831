/*
 * Drives a pet's repeating attack loop from animation events. One second after enabling, the
 * attack animation starts. The Attack event then either fires a range attack with a splash effect
 * or hands the prepared damage infos to a callback, and AttackEnd schedules the next cycle.
 * Attacks only land while the pet is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JS;
using DG.Tweening;

public class Pet : MonoBehaviour, IAnimationEventReceivable
{
    [SerializeField] private SpriteRenderer _renderer;
    [SerializeField] private GameObject _SplashEffect;
    [SerializeField] private RangeAttack _rangeAttack;

    private AnimationEventListener mAnimationEventListener;
    private Animator mAnimator;
    private bool mVisible;

    private System.Action<List<DamageInfo>> m_OnTargetAttack;

    private List<DamageInfo> mTargetAttackDamageInfos = new List<DamageInfo>();

    public PetId petId { get; private set; }

    private void Awake()
    {
        mAnimationEventListener = GetComponentInChildren<AnimationEventListener>();
        if (mAnimationEventListener != null)
        {
            mAnimationEventListener.SetReceiver(this);
        }

        mAnimator = GetComponentInChildren<Animator>();
        mVisible = false;
    }

    private void OnEnable()
    {
        StartCoroutine(DelayAttack());
    }

    private IEnumerator DelayAttack()
    {
        yield return YieldInstructionCache.WaitForSeconds(1);
        mAnimator.SetBool("IsAttack", true);
    }

    public void OnAnimationEventReceive(AnimationEventType eventType)
    {
        switch (eventType)
        {
            case AnimationEventType.Attack:
            if (mVisible)
            {
                if (_SplashEffect != null)
                {
                    _SplashEffect.SetActive(true);
                    _rangeAttack.DoAttack();
                }
                else if (m_OnTargetAttack != null) m_OnTargetAttack(mTargetAttackDamageInfos);
            }
            break;

            case AnimationEventType.AttackEnd:
            // Resetting the flag lets the next DelayAttack set it again after one second, which
            // gives one attack per cycle.
            mAnimator.SetBool("IsAttack", false);
            StartCoroutine(DelayAttack());
            break;
        }
    }

    public void Init(PetId petId, System.Action<List<DamageInfo>> onTargetAttack)
    {
        this.petId = petId;
        m_OnTargetAttack = onTargetAttack;
    }

    public void SetDamage(int damage)
    {
        // A pet with a range attack gets a DamageOnce. Only the three target pets build a
        // single-entry damage list with their effect name. Any other pet leaves its previous list
        // unchanged.
        if (_rangeAttack != null)
        {
            var once = new DamageOnce(damage);
            _rangeAttack.SetDamageInfo(once);
        }
        else if (petId.Equals(PetId.Target1) || petId.Equals(PetId.Target2) || petId.Equals(PetId.Target3))
        {
            var effectName = string.Empty;
            if (petId.Equals(PetId.Target1)) effectName = "Pet01Effect";
            else if (petId.Equals(PetId.Target2)) effectName = "Pet02Effect";
            else if (petId.Equals(PetId.Target3)) effectName = "Pet03Effect";

            mTargetAttackDamageInfos.Clear();
            var info = new DamageTargetAttack(damage, effectName);
            mTargetAttackDamageInfos.Add(info);
        }
    }

    public void FadeOut(float duration)
    {
        _renderer.DOFade(0, duration);
        // Visibility drops at once, so attack events stop during the fade. FadeIn waits for its
        // tween to finish before attacks resume.
        mVisible = false;
    }

    public void FadeIn(float duration)
    {
        _renderer.DOFade(1, duration).OnComplete(() =>
        {
            mVisible = true;
        });
    }
}
