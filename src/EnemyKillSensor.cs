/*
 * Kill zone: each collider entering it that has a DamageSensor gets a fresh list holding one
 * DamageKill, which Boss.SufferDamage passes on even while shielded.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyKillSensor : MonoBehaviour
{
    /***********************변수***********************/


    /***********************프로퍼티***********************/
    #region properties

    #endregion

    /***********************메소드***********************/
    #region methods

    #region 충돌 시 콜백
    void OnTriggerEnter2D(Collider2D other)
    {
        DamageSensor sensor = other.GetComponent<DamageSensor>();
        if (sensor != null)
        {
            List<DamageInfo> damageInfos = new List<DamageInfo>();
            damageInfos.Add(new DamageKill());
            sensor.DeliverDamage(damageInfos);
        }
    }
    #endregion

    #endregion
}
