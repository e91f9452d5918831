/*
 * Maps each MissileType to its prefab loaded by name through Rsc; MissileLauncher uses the
 * prefab's name as its pool key.
 */
using UnityEngine;

public class MissileFactory
{
    /***********************변수***********************/


    /***********************프로퍼티***********************/
    #region properties
    #endregion

    /***********************메소드***********************/
    #region methods

    public static GameObject CreateMissilePrefab(MissileType missileType)
    {
        switch (missileType)
        {
            case MissileType.HeroMissile_Common:
                return Rsc.GetPrefab("BaseMissile01");

            case MissileType.HeroMissile_Rare:
                return Rsc.GetPrefab("BaseMissile02");

            case MissileType.HeroMissile_Epic:
                return Rsc.GetPrefab("BaseMissile03");

            case MissileType.BossMissile:
                return Rsc.GetPrefab("BossMissile");

            // Any other type yields null.
            default:
                return null;
        }
    }
    #endregion
}
