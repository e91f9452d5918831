/*
 * Front end of the push move: DoAttack sizes the visual effect to the push distance right away,
 * then starts the PushAttack hitbox after Const.Attack.PushDelay, so the hitbox trails the effect
 * by that delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JS;

public class Push : MonoBehaviour
{
    /***********************변수***********************/
    #region variables
    [SerializeField]
    private PushAttack _pushAttack;
    [SerializeField]
    private EffectPush _effect;

    #endregion

    /***********************프로퍼티***********************/
    #region properties

    #endregion

    /***********************메소드***********************/
    #region methods

    public void SetPushDistance(float distance)
    {
        // Must be set before DoAttack, as both the effect range and the push speed read it.
        _pushAttack.SetDistance(distance);
    }

    public void DoAttack()
    {
        _effect.SetRange(_pushAttack.Distance);
        StartCoroutine(ActivatePushAttackAfterDelay(Const.Attack.PushDelay));
    }

    private IEnumerator ActivatePushAttackAfterDelay(float delay)
    {
        yield return YieldInstructionCache.WaitForSeconds(delay);
        _pushAttack.DoAttack();
    }
    #endregion
}
