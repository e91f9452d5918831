/*
 * Projectile that carries a DamageInfo list and moves at a velocity set once in Init. It reacts to
 * trigger contacts by tag: on Enemy or Hero it spends one pass and removes itself at zero, but a
 * shielded Boss removes it at once; MissileRemover, PushAttack and other missiles remove it too.
 * Removal may spawn a per-type vanish effect before handing the object to
 * Util.DestroyPooledObject. Damage is dealt by the DamageSensor on the struck object, which reads
 * this missile's list.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Missile : DamagingObject
{
    /***********************변수***********************/
    #region variables
    private Rigidbody2D mBody;
    /// <summary>
    /// Targets it may still pass through; starts at MissileInfo.PassCount.
    /// </summary>
    private int mRemainingPassCount;

    private MissileType mType;
    #endregion

    /***********************프로퍼티***********************/
    #region properties

    #endregion

    /***********************메소드***********************/
    #region methods

    private void Awake()
    {
        mBody = GetComponent<Rigidbody2D>();
        // The Missile tag lets two missiles that meet remove each other.
        this.tag = "Missile";
    }

    public void Init(MissileType missileType, MissileInfo info, Vector2 moveDirection)
    {
        mType = missileType;
        SetDamageInfos(info.DamagesInfos);
        mRemainingPassCount = info.PassCount;
        // Velocity is set once, so direction and speed stay fixed; Vector2.left at speed 10 gives
        // (-10, 0).
        mBody.velocity = moveDirection * info.Speed;
    }

    #region 충돌 시 콜백
    void OnTriggerEnter2D(Collider2D other)
    {
        switch (other.tag)
        {
            case "Enemy":
            case "Hero":

                // A hit on a shielded boss ends the missile with the vanish effect and spends no
                // pass.
                if (CollidedWithShieldOfBoss(other))
                {
                    DestroySelf(true);
                }
                else
                {
                    // With PassCount 1 the first contact removes it; with the default int.MaxValue
                    // it practically never runs out.
                    mRemainingPassCount--;
                    if (mRemainingPassCount <= 0)
                    {
                        DestroySelf();
                    }
                }

                break;

            case "MissileRemover":

                DestroySelf();
                break;

            case "PushAttack":
                DestroySelf(true);
                break;

            case "Missile":
                DestroySelf(true);
                break;
        }
    }

    private bool CollidedWithShieldOfBoss(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            Boss enemy = other.GetComponentInParent<Boss>();
            if (enemy != null && enemy.IsShield)
            {
                return true;
            }
        }
        return false;
    }

    private void DestroySelf(bool showEffect = false)
    {   
        // The effect spawns only while the object is still active, and types with no mapped name
        // show nothing.
        if (showEffect && gameObject.activeSelf)
        {
            string effectName = string.Empty;
            if (mType == MissileType.BossMissile)
            {
                effectName = "EF_MissileDis";
            }
            else if (mType.Equals(MissileType.HeroMissile_Common))
            {
                effectName = "EF_MissileDisPlayer01";
            }
            else if (mType.Equals(MissileType.HeroMissile_Rare))
            {
                effectName = "EF_MissileDisPlayer02";
            }
            else if (mType.Equals(MissileType.HeroMissile_Epic))
            {
                effectName = "EF_MissileDisPlayer03";
            }

            if (!string.IsNullOrEmpty(effectName))
            {
                PoolMgr.Get(effectName, transform.position);
            }
        }

        // Every removal path ends here.
        Util.DestroyPooledObject(gameObject);
    }

    #endregion

    #endregion
}
