/*
 * Holds counter tuning for an enemy: the maximum counter count and a counter time span.
 */
using UnityEngine;

public class CounterEnemyConfig : MonoBehaviour
{
    public int counterMaxCount;
    public float counterTimeSpan;
}
