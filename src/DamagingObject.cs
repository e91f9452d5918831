/*
 * Base for anything that carries damage: holds the DamageInfo list that DamageSensor reads on
 * contact.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DamagingObject : MonoBehaviour
{
    /***********************프로퍼티***********************/
    #region properties

    public List<DamageInfo> DamageInfos { get; private set; }

    #endregion

    /***********************메소드***********************/
    #region methods

    public void SetDamageInfos(List<DamageInfo> damageInfos)
    {
        // Stores the given list by reference.
        this.DamageInfos = damageInfos;
    }

    /// <summary>
    /// Leaves exactly one entry; an existing list is cleared in place, so a list handed in earlier
    /// through SetDamageInfos is emptied as well.
    /// </summary>
    public void SetDamageInfo(DamageInfo damageInfo)
    {
        InitDamageInfos();

        DamageInfos.Add(damageInfo);
    }

    private void InitDamageInfos()
    {
        if (DamageInfos == null)
        {
            DamageInfos = new List<DamageInfo>();
        }
        else
        {
            DamageInfos.Clear();
        }
    }
    #endregion
}
