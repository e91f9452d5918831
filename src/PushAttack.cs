/*
 * Moving hitbox for the push: each DoAttack resets it to its parent's origin, gives it a
 * DamagePush, activates it and slides it right so it covers Distance in Const.Attack.PushDuration,
 * then deactivates it after that time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JS;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Collider2D))]
public class PushAttack : DamagingObject
{
    /***********************변수***********************/
    #region variables

    [SerializeField]
    private Rigidbody2D _body;
    [SerializeField]
    private Collider2D _collider;
    [SerializeField]
    private SpriteRenderer _renderer;



    #endregion

    /***********************프로퍼티***********************/
    #region properties
    public float Distance { get; private set; }
    #endregion

    /***********************메소드***********************/
    #region methods

    public void SetDistance(float distance)
    {
        Distance = distance;
    }

    public void DoAttack()
    {
        transform.localPosition = Vector2.zero;

        // Speed that covers Distance in exactly PushDuration; distance 6 over 0.5 s gives 12 units
        // per second.
        float pushVelocity = Distance / Const.Attack.PushDuration;

        // Replaces any earlier push entry; the finish time is absolute game time.
        SetDamageInfo(new DamagePush(pushVelocity, Time.time + Const.Attack.PushDuration));

        // Activated before the coroutine starts, since Unity cannot start a coroutine on an
        // inactive object.
        gameObject.SetActive(true);
        _body.velocity = Vector2.right * pushVelocity;

        StartCoroutine(DeactivateAfterDelay(Const.Attack.PushDuration));
    }

    private IEnumerator DeactivateAfterDelay(float delay)
    {
        yield return YieldInstructionCache.WaitForSeconds(delay);
        gameObject.SetActive(false);
    }
    #endregion
}
