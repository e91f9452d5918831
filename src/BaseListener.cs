/*
 * Stores one receiver that subclass listeners pass their callbacks on to.
 */
using UnityEngine;

public abstract class BaseListener<T> : MonoBehaviour {
    protected T receiver;

    public void SetReceiver(T receiver) {
        this.receiver = receiver;
    }
}
