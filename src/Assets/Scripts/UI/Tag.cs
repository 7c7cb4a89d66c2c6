/*
 * Holds the game's tag names as constants, plus a helper that reports whether a collider's object
 * carries any tag from a given set.
 */
using System;
using UnityEngine;

public static class Tag
{
    public const string Player = "Player";
    public const string Enemy = "Enemy";
    public const string FlyingEnemy = "FlyingEnemy";
    public const string CoinSpawnPoint = "CoinSpawnPoint";
    public const string EnemySpawnPoint = "EnemySpawnPoint";
    public const string Collectable = "Collectable";
    public const string CollectableDetect = "CollectableDetect";
    public const string Environment = "Environment";
    public const string Block = "Block";
    public const string Ground = "Ground";

    /// <summary>
    /// Stops at the first matching tag; an empty array returns false.
    /// </summary>
    public static bool CheckTag(Collider other, string[] targetTags)
    {
        foreach(var tag in targetTags)
        {
            if(other.CompareTag(tag))
            {
                return true;
            }
        }

        return false;
    }
}
