/*
 * Drives a four-meteor effect. Enabling the object resets each meteor to its main object, and each
 * ActivateMeteorSubNN call swaps one meteor for its sub object. The fourth swap also schedules
 * Deactivate half a second later.
 */
using UnityEngine;

public class EffectScroll : MonoBehaviour
{
    public GameObject meteor01;
    public GameObject meteor02;
    public GameObject meteor03;
    public GameObject meteor04;

    public GameObject meteor01Sub;
    public GameObject meteor02Sub;
    public GameObject meteor03Sub;
    public GameObject meteor04Sub;

    void OnEnable()
    {
        if( meteor01 != null )
        {
            // Everything is switched off first so the main meteors get a fresh enable on each run.
            meteor01.SetActive( false );
            meteor02.SetActive( false );
            meteor03.SetActive( false );
            meteor04.SetActive( false );

            meteor01Sub.SetActive( false );
            meteor02Sub.SetActive( false );
            meteor03Sub.SetActive( false );
            meteor04Sub.SetActive( false );

            meteor01.SetActive( true );
            meteor02.SetActive( true );
            meteor03.SetActive( true );
            meteor04.SetActive( true );
        }
    }

    public void ActivateMeteorSub01()
    {
        meteor01.SetActive( false );
        meteor01Sub.SetActive( true );
    }

    public void ActivateMeteorSub02()
    {
        meteor02.SetActive( false );
        meteor02Sub.SetActive( true );
    }

    public void ActivateMeteorSub03()
    {
        meteor03.SetActive( false );
        meteor03Sub.SetActive( true );
    }

    public void ActivateMeteorSub04()
    {
        meteor04.SetActive( false );
        meteor04Sub.SetActive( true );

        // Only the fourth swap schedules the shutdown of the whole object.
        Invoke( "Deactivate", 0.5f );
    }

    public void Deactivate()
    {
        gameObject.SetActive( false );
    }
}
