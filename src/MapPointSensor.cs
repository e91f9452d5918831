/*
 * Moves a kinematic trigger body rightward at a set speed and reports each map point it passes
 * through, with that point's type and enemy ids, to the one callback given to Init.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
public class MapPointSensor : MonoBehaviour
{
    private Rigidbody2D mBody;
    private Collider2D mCollider;

    private System.Action<MapPointType, int[]> m_OnEnterMapPoint;

    private void Awake()
    {
        mBody = GetComponent<Rigidbody2D>();
        mCollider = GetComponent<Collider2D>();

        gameObject.layer = LayerMask.NameToLayer("MapPointSensor");
        // Kinematic plus trigger means the body moves only by the velocity that Run sets, and it
        // fires trigger events without physical collisions.
        mBody.isKinematic = true;
        mCollider.isTrigger = true;
    }

    public void Init(System.Action<MapPointType, int[]> onEnterMapPoint)
    {
        m_OnEnterMapPoint = onEnterMapPoint;
    }

    public void Run(float speed)
    {
        mBody.velocity = Vector2.right * speed;
    }

    public void Stop()
    {
        mBody.velocity = Vector2.zero;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var mapPoint = other.GetComponent<MapPoint>();
        if (mapPoint != null && m_OnEnterMapPoint != null)
        {
            m_OnEnterMapPoint(mapPoint.mapPointType, mapPoint.enemyIds);
        }
    }
}
