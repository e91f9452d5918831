/*
 * Tracks whether anything is inside this object's trigger collider by counting enters and exits,
 * and notifies the receiver, passing its own tag, on the first enter and when the count falls back
 * to zero.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class TargetSensor : BaseListener<ITargetRecognizable>
{
    public bool IsTargetInArea { get; private set; }

    private int mTargetCount;

    void Awake()
    {
        IsTargetInArea = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The count lets overlapping targets share the area: a second enter sends nothing, and
        // only the last exit sends the exit event.
        mTargetCount++;
        if (!IsTargetInArea)
        {
            IsTargetInArea = true;
            if (receiver != null)
            {
                receiver.OnTargetEnterRecognitionArea(this.tag);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        mTargetCount--;
        if (IsTargetInArea && mTargetCount == 0)
        {
            IsTargetInArea = false;
            if (receiver != null)
            {
                receiver.OnTargetExitRecognitionArea(this.tag);
            }
        }
    }
}
