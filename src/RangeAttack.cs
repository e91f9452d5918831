/*
 * Instant area hit: DoAttack briefly activates the object, finds up to 20 colliders on the
 * EnemyDamaged layer, triggers included, that overlap its collider, and hands its DamageInfo list
 * to each one's DamageSensor before deactivating again.
 */
using UnityEngine;

[RequireComponent(typeof(Effect))]
public class RangeAttack : DamagingObject
{
    /***********************변수***********************/
    #region variables
    [SerializeField]
    private Collider2D _collider;



    // 범위 공격 
    protected Collider2D[] mColliders = new Collider2D[20];

    #endregion

    /***********************프로퍼티***********************/
    #region properties

    #endregion

    /***********************메소드***********************/
    #region methods

    public void DoAttack()
    {
        gameObject.SetActive(true);
        ContactFilter2D filter = new ContactFilter2D();
        int layerMask = LayerMask.GetMask("EnemyDamaged");
        filter.SetLayerMask(layerMask);
        filter.useTriggers = true;
        // The count is limited to the 20-slot buffer; further overlaps are ignored.
        var count = _collider.OverlapCollider(filter, mColliders);
        for (int i = 0; i < count; ++i)
        {
            // 타겟 데미지 전달
            Collider2D col = mColliders[i];
            DamageSensor sensor = col.GetComponent<DamageSensor>();
            if (sensor != null)
            {
                sensor.DeliverDamage(DamageInfos);
            }
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Both getters need _collider to be a BoxCollider2D; any other collider type throws on the
    /// cast.
    /// </summary>
    public float GetSizeX()
    {
        return ((BoxCollider2D)_collider).size.x;
    }

    public float GetOffsetX()
    {
        return ((BoxCollider2D)_collider).offset.x;
    }
    #endregion
}
