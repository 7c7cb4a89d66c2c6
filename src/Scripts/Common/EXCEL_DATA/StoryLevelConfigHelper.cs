/*
 * Condition kinds: Always is 0 and ConditionSatisfied follows as 1.
 */
using UnityEngine;
public enum ConditionType
{
    Always = 0,
    ConditionSatisfied,
}
