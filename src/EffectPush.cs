/*
 * Enables a push effect and scales its X and Z to a push range, from 0.7 up to 1.68.
 */
using UnityEngine;

public class EffectPush : Effect
{
    const float BaseRange = 2.5f;
    float mMinScale  = 0.7f;
    float mMaxScale  = 1.68f;

    public void SetRange( float range )
    {
        gameObject.SetActive( true );

        float scale  = mMinScale;
        if( range > BaseRange )
        {
            // For example, range 5 gives (5 / 2.5) * 0.7 = 1.4, while range 7 gives 1.96, which is
            // clamped to 1.68.
            scale = (range / BaseRange) * 0.7f;
            if( scale > mMaxScale )
            {
                scale = mMaxScale;
            }
        }
        gameObject.transform.localScale =  new Vector3( scale, 1, scale );
    }
}
