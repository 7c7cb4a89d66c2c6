/*
 * Serializable record copying a GameElementPoint's placement and spline distances, plus enemy or
 * collectable spawn references and revive settings, so spawns can be created later from stored
 * data.
 */
using FluffyUnderware.Curvy;
using System;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// 这个类用于存储场景中所有与出怪点相关的信
/// 用于在显示游戏界面时再动态生成敌人
/// 避免出现敌人过多时切换场景卡顿的情况
/// </summary>
[Serializable]
public class SpawnPointBakeData
{
    public Vector3 position;
    public Vector3 localScale;
    public Vector3 rotation;
    /// <summary>
    /// Marked NonSerialized, so it is not stored with the baked data and reads false after loading.
    /// </summary>
    [NonSerialized]
    public bool usePhysicsTrigger;
    public GameElementPoint.PointType pointType;
    public CurvySpline spline;
    public GameObject prefab = null;
    public float distance = 0f;
    public int splineIndex = 0;   
    public float totalDistance = 0f;
    public float distanceToStart = 0f;
    public float triggerDistance = 0f;
    public CurvySpline moveItemspline = null;
    public EnemySpawnPoint enemyPointRef;
    public CollectableItemSpwanPoint gpePointRef;
    public CollectableGPEType gpeType;
    public CurvySpline overrideReviveSpline;
    public int reviveDirection = 1;
    public bool reviveWithSafePoint;

    [Header("Effect")]
    public bool overrideEffectDuration;
    public float duration;

    [Header("Override")]
    public bool overrideSpawnDistance;
    public float spawnDistance;
    public GameObject[] effectedGameObject;
    public Chunk owner;
}
