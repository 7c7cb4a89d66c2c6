/*
 * Works like a kill zone, but when the player enters, it first picks a safe spline segment for the
 * player. ConfigSegments, run from the context menu, measures each segment along referrenceSpline
 * and sorts them. On contact, FindSafePoint compares the player's distance along that spline with
 * the segments' distances and stores the nearest one in the chosen direction on
 * player.safeSegment, before Kill is sent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FluffyUnderware.Curvy;

/// <summary>
/// 碰撞杀死，如果是与玩家碰撞 则计算最匹配的安全点
/// </summary>
public class KillZoneWithSafePoints : MonoBehaviour
{
    public bool enableDebug = false;

    [Tag]
    public string[] targetTag;

    [Tag]
    public string[] ignoreTag = { "Respawn" };

    public CurvySpline referrenceSpline;

    /// <summary>
    /// A positive value picks the first segment at or ahead of the player; zero or a negative value
    /// picks the last one at or behind.
    /// </summary>
    public int direction = 1;

    [Serializable]
    public class SafeSementItem
    {
        public CurvySplineSegment segment;

        /// <summary>
        /// Hidden but still serialized, so values from ConfigSegments persist and need recomputing
        /// when the segments or the spline move.
        /// </summary>
        [HideInInspector]
        public float distanceToRefSpline;

    }
    public List<SafeSementItem> segments;

    [ContextMenu("ConfigSegments")]
    void ConfigSegments()
    {
        foreach (var item in segments)
        {
            item.distanceToRefSpline = CurvySplineHelper.GetDistanceByPosition(item.segment.transform.position, referrenceSpline);
        }
        SortSegments();
    }
    void SortSegments()
    {
        if (segments.Count > 0)
        {
            // Sorts ascending by distance; FindSafePoint relies on this order to take the nearest
            // match.
            segments.Sort(delegate (SafeSementItem left, SafeSementItem right)
            {
                if (left.distanceToRefSpline > right.distanceToRefSpline)
                    return 1;
                if (left.distanceToRefSpline < right.distanceToRefSpline)
                    return -1;
                return 0;
            });
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (targetTag.Length > 0 && !Tag.CheckTag(other, targetTag))
        {
            return;
        }

        if (ignoreTag.Length > 0 && Tag.CheckTag(other, ignoreTag))
        {
            return;
        }
        if (enableDebug)
            Debug.Log("KillZone collide with " + other.name, other.gameObject);

        // Runs first, so safeSegment is already set when the Kill message is delivered.
        FindSafePoint(other);

        if (other.attachedRigidbody != null)
        {
            other.attachedRigidbody.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);//使用刚体脚本路径所在
        }
        else
        {
            other.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// 碰撞为player时 将当前信息反馈给player
    /// </summary>
    /// <param name="other"></param>
    void FindSafePoint(Collider other)
    {
        if(other.CompareTag("Player"))
        {
            PlayerController player = PlayerController.Instance;
            float curDis = CurvySplineHelper.GetDistanceByPosition(player.transform.position, referrenceSpline);
            // Example: segments at 10, 30 and 50 with the player at 35 give 50 going forward and
            // 30 going backward; if none qualifies, safeSegment is left unchanged.
            if(direction > 0)
            {
                foreach (var item in segments)
                {
                    if (item.distanceToRefSpline < curDis)
                        continue;
                    //insert point
                    player.safeSegment = item.segment;
                    if(enableDebug)
                        Debug.Log("Find Safe Point " + item.segment.name);
                    break;
                }
            }else
            {
                for (int i = segments.Count - 1; i >= 0; i--)
                {
                    SafeSementItem item = segments[i];
                    if (item.distanceToRefSpline > curDis)
                        continue;
                    //insert point
                    player.safeSegment = item.segment;
                    if (enableDebug)
                        Debug.Log("Find Safe Point " + item.segment.name);
                    break;
                }
            }
        }
    }

}
