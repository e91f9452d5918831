using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class MapPoint : MonoBehaviour
{
    // map point type
    [SerializeField]
    MapPointType _mapPointType;

    // Enemy Ids to be created on this map point
    [SerializeField]
    int[] _enemyIds;

    // the return value of _mapPointType
    public MapPointType mapPointType
    {
        get { return _mapPointType; }
    }

    // the return value of _enemyIds
    public int[] enemyIds
    {
        get { return _enemyIds; }
    }

    void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("MapPoint");
        var collider = GetComponent<Collider2D>();
        collider.isTrigger = true;
    }
}
