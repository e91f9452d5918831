/*
 * Fires pooled missiles from its own position. Init must run first to fix the layer, direction and
 * type and to take the prefab name used as the pool key; SetMissileInfo must run before Launch,
 * since every missile is set up with that one shared MissileInfo. Boss sets both up in InitBoss
 * and calls Launch from SkillShoot.
 */
using UnityEngine;

public class MissileLauncher : MonoBehaviour
{
    /***********************변수***********************/
    #region variables
    private Transform tr;
    private MissileType mMissileType;
    private MissileInfo mMissileInfo;
    private string mPrefabName;
    private int mMissileLayer;
    private Vector2 mMissileDirection;
    #endregion

    /***********************프로퍼티***********************/
    #region properties
    private Vector2 SpawnPosition { get { return tr.position; } }
    #endregion

    /***********************메소드***********************/
    #region methods

    #region MonoBehaviour
    void Awake()
    {
        tr = GetComponent<Transform>();
    }
    #endregion
    public void Init(int missileLayer, Vector2 missileDirection, MissileType missileType)
    {
        mMissileType = missileType;
        mMissileLayer = missileLayer;
        mMissileDirection = missileDirection;

        GameObject missilePrefab = MissileFactory.CreateMissilePrefab(missileType);
        // The type must be one MissileFactory maps, since a null prefab would throw here.
        mPrefabName = missilePrefab.name;
    }

    public void SetMissileInfo(MissileInfo info)
    {
        mMissileInfo = info;
    }

    // Bullet을 생성하고 발사
    public void Launch()
    {
        Missile missile = CreateMissile();
        if (missile != null)
        {
            missile.transform.position = SpawnPosition;
            // The layer decides what the missile collides with; Boss uses DamagingToHero.
            missile.gameObject.layer = mMissileLayer;
            missile.Init(mMissileType, mMissileInfo, mMissileDirection);
        }
    }

    // Bullet을 생성
    private Missile CreateMissile()
    {
        Missile missile = null;

        // Yields null when the pool returns nothing, and Launch then does nothing.
        GameObject missileGo = PoolMgr.Get(mPrefabName);
        if (missileGo != null)
        {
            missile = missileGo.GetComponent<Missile>();
        }

        return missile;
    }

    #endregion
}
