/*
 * Picks an animation trigger at random by weight: SetupRandomConfig must first turn the weights
 * into cumulative thresholds, which GetRandomAnimationConfig then searches.
 */
using System.CodeDom;
using System;
using UnityEngine;
using Gravity.IxvoVia;

[System.Serializable]
public class RandomAnimationConfig
{
    public string animationTriggerName;
    public float probabilityWeight = 1.0f;

    internal float normalizedProbability;

    public static RandomAnimationConfig GetRandomAnimationConfig(RandomAnimationConfig[] data)
    {
        var prob = UnityEngine.Random.Range(0.0f, 1.0f);
        // Returns null when nothing matches, for example on an empty array or thresholds never set
        // up.
        var ret = Array.Find(data, x => prob < x.normalizedProbability);

        return ret;
    }

    public static void SetupRandomConfig(RandomAnimationConfig[] data)
    {
        if (data.Length == 0)
            return;

        var total = 0.0f;

        foreach (var v in data)
        {
            total += v.probabilityWeight;
        }

        if (total == 0.0f)
        {
            Debug.LogError("Invalid weight");
            return;
        }

        var subtotal = 0.0f;

        foreach (var v in data)
        {
            // Weights 1 and 3 give thresholds 0.25 and 1.0; a roll of 0.6 fails the first and
            // selects the second.
            v.normalizedProbability = v.probabilityWeight / total + subtotal;
            subtotal += v.probabilityWeight / total;
        }
    }
}
