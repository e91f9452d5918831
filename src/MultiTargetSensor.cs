/*
 * Counts colliders inside a trigger area and tells the receiver only when the count goes from zero
 * to one and from one back to zero.
 */
using UnityEngine;

public class MultiTargetSensor : BaseListener<IMultiTargetRecognizable>
{
    private int mTargetCountInArea;

    public bool ExistTargetsInArea { get { return mTargetCountInArea > 0; } }

    private void Awake()
    {
        mTargetCountInArea = 0;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        ++mTargetCountInArea;
        if (mTargetCountInArea == 1 && receiver != null)
        {
            receiver.OnFirstTargetEnterRecognitionArea();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // This guard keeps the count from going negative when an exit arrives without a matching
        // counted enter.
        if (mTargetCountInArea > 0)
        {
            --mTargetCountInArea;
            if (mTargetCountInArea == 0 && receiver != null)
            {
                receiver.OnLastTargetExitRecognitionArea();
            }
        }
    }
}
