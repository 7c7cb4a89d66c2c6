/*
 * Internal generic clone contract returning T, distinct from System.ICloneable.
 */
using UnityEngine;

interface ICloneable<T>
{
    T Clone();
}
