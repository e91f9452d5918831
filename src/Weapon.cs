using UnityEngine;

/// <summary>
/// The hero's weapon (prefabs "weapon01" .. "weapon21"). Its hit area is a child RangeAttack with a
/// BoxCollider2D; Init stretches that box from the charging position (in front of the hero) to the
/// range position (the end of the weapon's reach). Each Attack hits every enemy inside the box
/// once, as a pure hero attack, so gold goblins drop gold and lifesteal can trigger.
/// </summary>
public class Weapon : MonoBehaviour
{
    [SerializeField]
    private RangeAttack _rangeAttack;

    private WeaponInfo mInfo;
    private bool mAvailable;

    public void Init(Vector3 chargingPosition, Vector3 rangePosition, WeaponInfo info, GradeType grade)
    {
        // The grade only changes the weapon's look, which its prefab carries.
        var area = _rangeAttack.GetComponent<BoxCollider2D>();
        _rangeAttack.transform.position = (chargingPosition + rangePosition) * 0.5f;
        area.offset = Vector2.zero;
        area.size = new Vector2(Mathf.Abs(rangePosition.x - chargingPosition.x), area.size.y);

        SetInfo(info);
        SetAvailable(false);
    }

    public void SetInfo(WeaponInfo info)
    {
        mInfo = info;
    }

    /// <summary>
    /// The weapon hits only while a wave is on and the hero lives.
    /// </summary>
    public void SetAvailable(bool available)
    {
        mAvailable = available;
    }

    public void Attack()
    {
        if (!mAvailable)
        {
            return;
        }

        int damage = mInfo.damage;
        if (Random.value < mInfo.criticalProbability)
        {
            damage = Util.Float2Int(damage * (1f + mInfo.criticalDamage));
        }

        var damageOnce = new DamageOnce(damage);
        damageOnce.SetIsHeroPureAttack(true);
        _rangeAttack.SetDamageInfo(damageOnce);
        _rangeAttack.DoAttack();
    }
}
