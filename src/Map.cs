using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    // map length
    public float MapLength { get; private set; }

    // the position of the first map point
    public float BeginPointX
    {
        get { return mBeginPoint.transform.position.x; }
    }

    // a list of map point
    List<MapPoint> mPoints = new List<MapPoint>();

    // the first map point of the map
    MapPoint mBeginPoint;

    void Awake()
    {
        var points = GetComponentsInChildren<MapPoint>();

        mPoints.Clear();
        mPoints.AddRange(points);

        // the first map point of the map
        var beginPoint = mPoints.Find(p => p.mapPointType == MapPointType.BeginOfMap);

        // the last map point of the map
        var endPoint = mPoints.Find(p => p.mapPointType == MapPointType.EndOfMap);

        if (beginPoint != null && endPoint != null)
        {
            // set the map's length by comparing the positions of the
            // first and last map points
            MapLength = endPoint.transform.position.x - beginPoint.transform.position.x;

            // set the first map point to mBeginPoint
            mBeginPoint = beginPoint;
        }
    }
}
