/*
 * Concrete UnityEvent subclass carrying one bool argument; PageNodeInfo uses it for its unlock and
 * reward events.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoolUnityEvent : UnityEvent<bool> {

}
