/*
 * Effect display states: None as zero, then Collected and Bought.
 */
using UnityEngine;
using gamedef;

public enum EffectDisplayType
{
    None,
    Collected,
    Bought
}
