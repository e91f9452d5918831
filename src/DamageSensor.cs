/*
 * Collider-side entry point for damage: a trigger contact with an object carrying a
 * DamagingObject, or a direct DeliverDamage call, forwards a DamageInfo list to the receiver this
 * listener holds. Nothing is sent when the list or the receiver is null.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class DamageSensor : BaseListener<IDamageable>
{
    /***********************변수***********************/
    #region variables

    private Collider2D mCollider;

    #endregion

    /***********************프로퍼티***********************/
    #region properties
    public Collider2D _collider {
        // Looked up on first access and cached.
        get {
            if(mCollider == null)
                mCollider = GetComponent<Collider2D>();
            return mCollider;
        } }
    #endregion

    /***********************메소드***********************/
    #region methods


    public void DeliverDamage(List<DamageInfo> damageInfos)
    {
        if (damageInfos != null)
        {
            if (receiver != null)
            {
                receiver.SufferDamage(damageInfos);
            }
        }
    }
    #region 충돌 시 콜백
    private void OnTriggerEnter2D(Collider2D other)
    {
        List<DamageInfo> damageInfos = GetDamageInfosFromCollider(other);
        if (damageInfos != null)
        {
            if (receiver != null)
            {
                receiver.SufferDamage(damageInfos);
            }
        }
    }
    #endregion
    /// <summary>
    /// Returns the other object's own list, not a copy, or null when it has no DamagingObject.
    /// </summary>
    private List<DamageInfo> GetDamageInfosFromCollider(Collider2D coll)
    {
        if (coll != null && coll.gameObject != null)
        {
            DamagingObject damagingObject = coll.gameObject.GetComponent<DamagingObject>();
            return damagingObject != null ? damagingObject.DamageInfos : null;
        }

        return null;
    }
    #endregion
}
