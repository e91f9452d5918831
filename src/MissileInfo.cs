/*
 * Launch settings that a launcher shares with every missile it fires: the damage list, how many
 * targets it may pass, its speed and a distance.
 */
using System.Collections.Generic;
using UnityEngine;

// DamagingMissiles에서 사용하는 Missile Info 클래스
public class MissileInfo
{
    /***********************생성자***********************/
    #region constructor
    public MissileInfo(List<DamageInfo> damageInfos, int passCount = int.MaxValue, float speed = 10.0f, float distance = float.MaxValue)
    {
        // Defaults are unlimited passes (int.MaxValue), speed 10 and distance float.MaxValue; Boss
        // passes a count of 1 and its own speed.
        DamagesInfos = damageInfos;
        PassCount = passCount;
        Speed = speed;
        Distance = distance;
    }
    #endregion

    /***********************프로퍼티***********************/
    #region properties
    public List<DamageInfo> DamagesInfos { get; private set; }
    public int PassCount { get; private set; }
    public float Speed { get; private set; }
    public float Distance { get; private set; }
    #endregion
}
