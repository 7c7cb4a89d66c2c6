/*
 * Describes an element placed along a Curvy spline track and offers helpers around it.
 * FindNearnestSpline asks CurvySplineHelper for the closest spline and keeps the distance it
 * reports in totalDistance, which Compare uses to order points along the track. Distance2Player
 * measures the gap between distanceToStart and the player's progress. effectedGameObject links the
 * point to other points and recyclable instances it affects.
 */
using FluffyUnderware.Curvy;
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class GameElementPoint : MonoBehaviour, IComparer<GameElementPoint>
{
    [NonSerialized]
    public bool usePhysicsTrigger;
    public PointType pointType = PointType.NormalElement;
    public GameObject prefab;
    public float totalDistance = 0f;
    public float distanceToStart = 0f;
    public float triggerDistance;
    public CurvySpline moveItemspline;
    [Header("Effect")]
    public float duration;
    [Header("Override")]
    public bool overrideSpawnDistance;
    public float spawnDistance;
    public GameObject[] effectedGameObject;
    public Chunk owner;
    internal IDynamicGroupElement elementInstance;
    GameElementExtension extensionComponent;
    bool setupOnce;

    /// <summary>
    /// totalDistance is an out argument, so it is overwritten before the null check, even when no
    /// spline is found and only an error is logged.
    /// </summary>
    public void FindNearnestSpline(CurvySpline startSpline, IEnumerable<CurvySpline> nextSplines)
    {
        int splineIndex;
        var spline = CurvySplineHelper.GetNeanestSpline(transform.position, startSpline, nextSplines, out splineIndex, out totalDistance);

        if (spline == null)
        {
            Debug.LogError("Point out of range", gameObject);
            return;
        }
        var point = spline.transform.InverseTransformPoint(transform.position);
        var tf = spline.GetNearestPointTF(point);
        var distance = spline.TFToDistance(tf);
    }

    /// <summary>
    /// Positive while the point lies ahead of the player, negative once passed: distanceToStart 120
    /// with player distance 100 gives 20.
    /// </summary>
    public float Distance2Player()
    {
        var player = PlayerController.Instance;
        return distanceToStart - player.calculatedDistance;
    }

    /// <summary>
    /// setupOnce limits the GetComponent lookup to one try; when no extension exists, null is
    /// assigned to the controller on every call.
    /// </summary>
    public void SetupOverrideLaneSwitch(BreakableEnement controller)
    {
        if (extensionComponent == null && setupOnce == false)
        {
            extensionComponent = GetComponent<GameElementExtension>();
            setupOnce = true;
        }

        controller.laneSwitchComponent = extensionComponent;
    }

    public void SetupOverrideLaneSwitch(KnockOutController controller)
    {
        if (extensionComponent == null && setupOnce == false)
        {
            extensionComponent = GetComponent<GameElementExtension>();
            setupOnce = true;
        }

        controller.laneSwitchComponent = extensionComponent;
    }

    /// <summary>
    /// Returns a new list holding only the affected objects that carry their own GameElementPoint.
    /// </summary>
    public IEnumerable<GameElementPoint> GetDynamicInstances()
    {
        var instances = new List<GameElementPoint>();

        foreach(var obj in effectedGameObject)
        {
            var point = obj.GetComponent<GameElementPoint>();

            if(point == null)
            {
                continue;
            }            
            instances.Add(point);            
        }

        return instances;
    }

    /// <summary>
    /// Searches each affected object and its children, keeping the first IRecyclableInstance found
    /// per object and skipping objects with none.
    /// </summary>
    public IEnumerable<IRecyclableInstance> GetEffectedInstances()
    {
        var effectItems = new List<IRecyclableInstance>();

        foreach(var obj in effectedGameObject)
        {
            var item = obj.GetComponentInChildren<IRecyclableInstance>();

            if(item == null)
            {
                continue;
            }

            effectItems.Add(item);
        }

        return effectItems;
    }

    /// <summary>
    /// Orders by totalDistance, ascending; any instance can compare two others, so one point can
    /// serve as the comparer for a sort.
    /// </summary>
    public int Compare(GameElementPoint x, GameElementPoint y)
    {
        if(x.totalDistance < y.totalDistance)
        {
            return -1;
        }
        else if(x.totalDistance > y.totalDistance)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    public enum PointType 
    {
        NormalElement = 0,   //不对任何元素生效
        TriggeredElement = 1, //对triggeredelment生
        EnemyElement = 2,    //对Enemy element生效
        CollectElement = 3    //对collect element生效
    }
}
