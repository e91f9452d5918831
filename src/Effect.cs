/*
 * Plays an effect each time its object is enabled and switches the object off when the effect is
 * done. Without a child Animator, it starts every child particle system and schedules Deactivate
 * after the longest non-looping run. With an Animator, it waits for an EffectEnd event relayed by
 * a child listener.
 */
using UnityEngine;

public class Effect : MonoBehaviour, IAnimationEventReceivable
{
    AnimationEventListener mAnimationEventListener;
    ParticleSystem[] mParticleSystems;
    float mMaxDuration   = 0f;
    Animator mAnimator;

    void Awake()
    {
        mAnimationEventListener = GetComponentInChildren<AnimationEventListener>();
        if( mAnimationEventListener != null )
        {
            mAnimationEventListener.SetReceiver( this );
        }

        mAnimator   = GetComponentInChildren<Animator>();

        mParticleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    void OnEnable()
    {
        Activate();
    }

    void Activate()
    {
        if( mAnimator != null )
        {
            return;
        }

        // Reset on every enable so a previous run's value does not linger. For example, systems
        // lasting 1.0 s with a 0.5 s delay and 2.0 s with no delay give 2.0 s.
        mMaxDuration  = 0f;
        foreach( var ps in mParticleSystems )
        {
            if( ps.main.loop == false )
            {
                float duration = ps.main.duration + ps.main.startDelay.constant;
                if( duration > mMaxDuration )
                {
                    mMaxDuration = duration;
                }
            }

            ps.Play();
        }

        if( mMaxDuration > 0f )
        {
            Invoke( "Deactivate", mMaxDuration );
        }
    }

    public void Deactivate()
    {
        // With an Animator, or with only looping systems, mMaxDuration is 0, so particles are not
        // stopped here and the object is just switched off.
        if( mMaxDuration > 0f )
        {
            foreach( var ps in mParticleSystems )
            {
                ps.Stop();
            }
        }

        gameObject.SetActive( false );
    }

    public void OnAnimationEventReceive( AnimationEventType eventType )
    {
        switch( eventType )
        {
            case AnimationEventType.EffectEnd:
                Deactivate();
                break;
        }
    }
}
