/*
 * Extra effect kinds, with None as the zero value.
 */
using UnityEngine;

public enum AdditionalEffect
{
    None,
    PerfectAttack,
    DropCoinAttack,
    DizzyAttack,
    BackCrash
}
