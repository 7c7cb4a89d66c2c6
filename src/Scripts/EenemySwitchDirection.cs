/*
 * Switch direction: None as zero, then Left and Right.
 */
using UnityEngine;

public enum EenemySwitchDirection
{
    None,
    Left,
    Right,
}
