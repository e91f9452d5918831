/*
 * Passes events from the Animator on this object to the receiver set through SetReceiver, and
 * drops them while none is set.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationEventListener : BaseListener<IAnimationEventReceivable> {

    public Animator animator {
        get { return GetComponent<Animator>(); }
    }

    private void OnAnimationEventReceive(AnimationEventType eventType) {
        if(receiver != null) {
            receiver.OnAnimationEventReceive(eventType);
        }
    }
}
