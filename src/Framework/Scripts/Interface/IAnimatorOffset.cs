/*
 * Contract for objects that take a float animation offset.
 */
using UnityEngine;

public interface IAnimationOffset
{
    void SetAnimationOffset(float offset);
}
