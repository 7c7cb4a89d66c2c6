/*
 * Static helpers over Curvy splines for a road made of chunks, where each lane owns its own spline
 * plus optional left and right splines, linked end to start through control-point connections.
 * GetNextSpline and GetPreviousSpline do the navigation: they follow the connection at a spline's
 * last or first visible control point. Most distance, search and position methods chain through
 * them with a bounded number of steps. World positions are converted into each spline's local
 * space before nearest-point queries, and interpolated points are transformed back to world space.
 * The connect and disconnect methods at the end create or remove these links, which changes what
 * the navigation methods can reach.
 */
using FluffyUnderware.Curvy;
using System.Collections.Generic;
using UnityEngine;

public static class CurvySplineHelper
{
    /// <summary>
    /// Walks forward (direction 1) or backward (any other value) to find the spline that holds
    /// position. While the nearest TF lies within 0.001 of the exit end (1 forward, 0 backward),
    /// the position is beyond this spline, so the search crosses the end connection. Returns the
    /// first spline where the TF falls short of that end. Returns null with an error if an end has
    /// no connection, or the spline reached after maxLoopCount hops.
    /// </summary>
    public static CurvySpline SearchSplineLoop(CurvySpline startSpline, Vector3 position, int direction, int maxLoopCount = 5)
    {
        var result = 0f;
        var loopCount = maxLoopCount;
        var currentSpline = startSpline;
        var queryValue = direction == 1 ? 1f : 0f;
        while (loopCount > 0)
        {
            loopCount--;
            Vector3 resultPosition;
            // InverseTransformPoint gives local coordinates, which is the space GetNearestPointTF
            // works in, so the value held here is local.
            var worldPosition = currentSpline.transform.InverseTransformPoint(position);
            result = currentSpline.GetNearestPointTF(worldPosition, out resultPosition);
            if (!MathUtility.Approximately(result, queryValue, 0.001f))
            {
                break;
            }

            var tailOrHeadsControlPoint =
                direction == 1 ? currentSpline.LastVisibleControlPoint : currentSpline.FirstVisibleControlPoint;
            var connection = tailOrHeadsControlPoint.Connection;
            if (connection == null)
            {
                Debug.LogError("Search Spline Fail!");
                return null;
            }

            // Only the first other control point of the connection is followed, so with several
            // joined points the result depends on the connection's ordering.
            var nextControlPoint = connection.OtherControlPoints(tailOrHeadsControlPoint)[0];
            currentSpline = nextControlPoint.Spline;
        }

        return currentSpline;
    }

    /// <summary>
    /// Sums path length from startSpline to targetSpline over next-spline links, with at most 50
    /// intermediate splines. The whole of startSpline is counted, and the start position's offset
    /// along it is returned separately through distanceDiff rather than subtracted. Example: start
    /// length 10 with the start position at 4 gives distanceDiff 4 and distance 10. A non-target
    /// next spline of length 20 makes 30, and a target position 5 along the target gives 35. If the
    /// chain ends or the limit runs out first, no target offset is added.
    /// </summary>
    public static float CalculateLevelLength(ref float distanceDiff, CurvySpline startSpline, CurvySpline targetSpline,
        Vector3 startPosition, Vector3 targetPosition)
    {
        if (startSpline == null || targetSpline == null)
        {
            return 0f;
        }

        int maxCheckCount = 50;
        distanceDiff = GetDistanceByPosition(startPosition, startSpline);
        var distance = startSpline.Length;

        var nextSpline = GetNextSpline(startSpline);

        // The bare nextSpline test is Unity's object truth check, so a missing or destroyed spline
        // ends the walk.
        while (nextSpline != targetSpline && maxCheckCount > 0 && nextSpline)
        {
            maxCheckCount--;
            distance += nextSpline.Length;
            nextSpline = GetNextSpline(nextSpline);
        }

        if (nextSpline == targetSpline)
        {
            distance += GetDistanceByPosition(targetPosition, targetSpline);
        }

        return distance;
    }

    /// <summary>
    /// Backward counterpart that includes the start offset directly: the distance from
    /// startSpline's start to the start position, plus whole predecessor lengths (up to 50), plus
    /// the part of targetSpline after the target position. Example: start position 3, a non-target
    /// predecessor of length 8 gives 11. A target of length 12 with the target position at 5 then
    /// adds 7, for 18.
    /// </summary>
    public static float CalculateLengthPrevious(CurvySpline startSpline, CurvySpline targetSpline, Vector3 startPosition,
        Vector3 targetPosition)
    {
        if (startSpline == null || targetSpline == null)
        {
            return 0f;
        }

        int maxCheckCount = 50;

        var startDistance = GetDistanceByPosition(startPosition, startSpline);
        var distance = startDistance;

        var previousSpline = GetPreviousSpline(startSpline);

        while (previousSpline != targetSpline && maxCheckCount > 0 && previousSpline)
        {
            maxCheckCount--;
            distance += previousSpline.Length;
            previousSpline = GetPreviousSpline(previousSpline);
        }

        if (previousSpline == targetSpline)
        {
            distance += targetSpline.Length - GetDistanceByPosition(targetPosition, targetSpline);
        }

        return distance;
    }

    /// <summary>
    /// Compares squared distances measured in each spline's own local space. The strict comparison
    /// lets the first spline win ties, and an empty sequence returns null.
    /// </summary>
    public static CurvySpline FindClosestSpline(Vector3 position, IEnumerable<CurvySpline> splines)
    {
        var sqrMinDistance = double.MaxValue;
        CurvySpline targetSpline = null;
        Vector3 resultPosition;
        foreach (var spline in splines)
        {
            var worldPosition = spline.transform.InverseTransformPoint(position);
            spline.GetNearestPointTF(worldPosition, out resultPosition);
            var sqrMag = (resultPosition - worldPosition).sqrMagnitude;
            if (sqrMag < sqrMinDistance)
            {
                sqrMinDistance = sqrMag;
                targetSpline = spline;
            }
        }

        return targetSpline;
    }

    /// <summary>
    /// Appends to splineList without clearing it, taking the left, right and own CurvySpline of
    /// each Lane under chunk; GetComponentsInChildren also searches the chunk object itself.
    /// Missing splines are skipped, and the Contains checks keep each spline only once.
    /// </summary>
    public static void GetAllLaneSplineInChunk(Chunk chunk, List<CurvySpline> splineList)
    {
        Lane[] allLane = chunk.GetComponentsInChildren<Lane>();
        foreach (var lane in allLane)
        {
            if (lane.leftSpline && !splineList.Contains(lane.leftSpline))
            {
                splineList.Add(lane.leftSpline);
            }

            if (lane.rightSpline && !splineList.Contains(lane.rightSpline))
            {
                splineList.Add(lane.rightSpline);
            }

            var spline = lane.GetComponent<CurvySpline>();
            if (spline && !splineList.Contains(spline))
            {
                splineList.Add(spline);
            }
        }
    }


    /// <summary>
    /// Returns the first spline, trying from and then splines in order, onto which position
    /// projects short of its end (TF not about 1) and within a squared distance of 40000 (200
    /// units). totalDistance is the full lengths of the rejected splines plus the distance along
    /// the accepted one. splineIndex is 0 when from is accepted, otherwise the 1-based position in
    /// splines. If none qualifies, it logs an error and returns the last spline tried (null for an
    /// empty sequence).
    /// </summary>
    public static CurvySpline GetNeanestSpline(Vector3 position, CurvySpline from, IEnumerable<CurvySpline> splines,
        out int splineIndex, out float totalDistance)
    {
        float sqrMinDistance = 40000;
        var queryValue = 1f;
        totalDistance = 0f;
        splineIndex = 0;
        Vector3 resultPosition;
        var worldPosition = from.transform.InverseTransformPoint(position);
        var result = from.GetNearestPointTF(worldPosition, out resultPosition);
        var position1 = from.Interpolate(result);
        float sqrMag;
        // A TF near 1 means the position projects onto or past this spline's end, so it is treated
        // as lying further along the chain even when it is close.
        if (!Mathf.Approximately(result, queryValue) && (sqrMag = (position1 - worldPosition).sqrMagnitude) < sqrMinDistance)
        {
            totalDistance += from.TFToDistance(result);

            return from;
        }

        totalDistance += from.Length;

        CurvySpline targetSpline = null;
        foreach (var spline in splines)
        {
            targetSpline = spline;
            worldPosition = spline.transform.InverseTransformPoint(position);
            result = spline.GetNearestPointTF(worldPosition, out resultPosition);
            splineIndex++;
            var position2 = spline.Interpolate(result);
            if (!Mathf.Approximately(result, queryValue) && (sqrMag = (position2 - worldPosition).sqrMagnitude) < sqrMinDistance)
            {
                totalDistance += spline.TFToDistance(result);
                return spline;
            }

            totalDistance += spline.Length;
        }

        Debug.LogError("Can't find valid spline");
        return targetSpline;
    }

    /// <summary>
    /// TF is Curvy's normalized 0 to 1 parameter along the whole spline, found for the position
    /// after converting it to local space.
    /// </summary>
    public static float GetTFByPosition(Vector3 position, CurvySpline spline)
    {
        Vector3 worldPosition = spline.transform.InverseTransformPoint(position);
        var tf = spline.GetNearestPointTF(worldPosition);
        return tf;
    }

    /// <summary>
    /// Measures along the path between control point seg and position. Inside seg's spline it
    /// returns seg.Distance minus the position's distance, which is positive when the position lies
    /// before seg: seg at 30 and position at 25 give 5. A TF near 1 or 0 means the position lies
    /// past an end, so the measure continues onto the neighbouring spline. These end cases never
    /// return a negative value.
    /// </summary>
    public static float GetDistanceByPositionOnSafePoint(Vector3 position, CurvySplineSegment seg)
    {
        var tf = GetTFByPosition(position, seg.Spline);
        if (MathUtility.Approximately(tf, 1, 0.001f))
        {
            //This distance means the cross spline distance
            var spline = GetNextSpline(seg.Spline);
            // Example: spline length 100, seg at 70 and position 12 along the next spline give 30
            // + 12 = 42.
            var currentDistance = seg.Spline.Length - seg.Distance;
            if (spline == null)
            {
                return currentDistance;
            }
            //calculate spline current length

            tf = GetTFByPosition(position, spline);

            var currentDistance2 = spline.TFToDistance(tf);

            // A TF still at 1 means the position lies past the next spline too; the error is
            // logged but the partial sum is still returned.
            if (MathUtility.Approximately(tf, 1, 0.001f))
            {
                Debug.LogError("Can't find correct spline , the distance calculated error");
            }

            return currentDistance + currentDistance2;
        }
        else if (MathUtility.Approximately(tf, 0, 0.001f))
        {
            var spline = GetPreviousSpline(seg.Spline);
            var currentDistance = seg.Distance;
            if (spline == null)
            {
                return currentDistance;
            }
            //calculate spline current length
            tf = GetTFByPosition(position, spline);

            var currentDistance2 = spline.TFToDistance(tf);

            if (MathUtility.Approximately(tf, 0, 0.001f))
            {
                Debug.LogError("Can't find correct spline , the distance calculated error");
            }

            // Example: seg at 15, previous spline length 40, position projecting 32 along it gives
            // 15 + 8 = 23.
            return currentDistance + (spline.Length - currentDistance2);
        }

        return seg.Distance - seg.Spline.TFToDistance(tf);
    }

    public static float GetDistanceByPosition(Vector3 position, CurvySpline spline)
    {
        var tf = GetTFByPosition(position, spline);
        return spline.TFToDistance(tf);
    }

    /// <summary>
    /// Searches from position in direction for the nearest control point that has a SafeSegment
    /// component, crossing spline connections and checking at most maxSearchCount + 1 points inside
    /// the loop. distance receives the path length to it, signed by the formulas below. It returns
    /// null with distance 0 when an end has no connection or the count runs out.
    /// </summary>
    public static SafeSegment GetSafeSegment(CurvySpline currentSpline, Vector3 position, out float distance,
        int direction, int maxSearchCount = 10)
    {
        if (direction == 0)
        {
            Debug.LogWarning(" Direction equals zero! Will auto change to 1");
            direction = 1;
        }

        CurvySpline spline = currentSpline;
        int checkCount = 0;
        var worldPosition = currentSpline.transform.InverseTransformPoint(position);
        var tf = currentSpline.GetNearestPointTF(worldPosition);
        // This index is the control point that starts the segment containing the nearest point.
        var index = currentSpline.TFToSegment(tf).ControlPointIndex;

        distance = currentSpline.TFToDistance(tf);
        var segment = currentSpline.ControlPoints[index];
        var safeSegment = segment.GetComponent<SafeSegment>();
        // The starting control point is accepted only if its Distance puts it on the side of
        // travel; otherwise the loop moves on by direction.
        if (safeSegment != null)
        {
            if (segment.Distance > distance && direction > 0)
            {
                distance = segment.Distance - distance;
                return safeSegment;
            }
            if (segment.Distance <= distance && direction < 0)
            {
                distance = segment.Distance - distance;
                return safeSegment;
            }
        }

        while (true)
        {
            checkCount++;
            // Stepping past either end of ControlPoints means the search continues through the
            // connection at the visible end control point.
            index += direction;
            if (index >= currentSpline.ControlPointCount || index < 0)
            {
                var connection = (direction > 0
                    ? currentSpline.LastVisibleControlPoint
                    : currentSpline.FirstVisibleControlPoint).Connection;
                if (connection == null)
                {
                    break;
                }

                var tailOrHeadsControlPoint = direction > 0
                    ? currentSpline.LastVisibleControlPoint
                    : currentSpline.FirstVisibleControlPoint;
                var nextControlPoint = connection.OtherControlPoints(tailOrHeadsControlPoint)[0];
                var nextSpline = nextControlPoint.Spline;
                if (nextSpline == null)
                {
                    break;
                }

                // Distance Loop calculate
                if (currentSpline == spline)
                {
                    distance = direction < 0 ? -distance : spline.Length - distance;
                }
                else
                {
                    distance += direction < 0 ? -currentSpline.Length : currentSpline.Length;
                }

                currentSpline = nextSpline;
                index = direction > 0 ? 0 : currentSpline.ControlPointCount - 1;
            }

            segment = currentSpline.ControlPoints[index];
            safeSegment = segment.GetComponent<SafeSegment>();
            // A hit on the starting spline uses the plain difference. On a later spline, going
            // forward adds the point's offset; going backward subtracts its distance back from the
            // spline end. Example: 28 plus a hit 5 along the next spline gives 33. Going backward
            // from position 12 (distance -12) to a point at 20 on a previous spline of length 30
            // gives -12 + (20 - 30) = -22.
            if (safeSegment != null)
            {
                if (currentSpline == spline)
                {
                    distance = segment.Distance - distance;
                }
                else
                {
                    distance += direction < 0 ? segment.Distance - currentSpline.Length : segment.Distance;
                }

                return safeSegment;
            }

            if (checkCount > maxSearchCount)
            {
                break;
            }
        }

        safeSegment = null;
        distance = 0;
        return null;
    }

    /// <summary>
    /// The sign of distance picks the direction. Zero returns currentPosition and currentSpline
    /// unchanged.
    /// </summary>
    public static Vector3 GetTargetPositionByDistance(CurvySpline currentSpline, Vector3 currentPosition,
        float distance, out CurvySpline targetSpline)
    {
        if (distance == 0)
        {
            targetSpline = currentSpline;
            return currentPosition;
        }

        if (distance > 0)
        {
            return GetNextTargetPositionByDistance(currentSpline, currentPosition, distance, out targetSpline);
        }

        return GetPreviousTargetPositionByDistance(currentSpline, currentPosition, distance, out targetSpline);
    }

    /// <summary>
    /// Interpolates on currentSpline if the target stays on it. Otherwise lengthCount starts with
    /// the rest of currentSpline and adds up to 5 next splines until it passes distance. Example:
    /// position 40 on a spline of length 50 with distance 25 leaves 10. A next spline of length 30
    /// makes 40, so the point is 30 - (40 - 25) = 15 along it. Running out gives Vector3.zero and a
    /// null targetSpline.
    /// </summary>
    static Vector3 GetNextTargetPositionByDistance(CurvySpline currentSpline, Vector3 currentPosition, float distance,
        out CurvySpline targetSpline)
    {
        int checkCount = 5;
        var worldPosition = currentSpline.transform.InverseTransformPoint(currentPosition);
        var tf = currentSpline.GetNearestPointTF(worldPosition);
        var distanceOnSpline = currentSpline.TFToDistance(tf);
        var distanceToFind = distanceOnSpline + distance;
        // The comparison is strict, so a target exactly at the end takes the crossing path.
        if (distanceToFind < currentSpline.Length)
        {
            targetSpline = currentSpline;
            var position = currentSpline.InterpolateByDistance(distanceToFind);
            return currentSpline.transform.TransformPoint(position);
        }

        var spline = currentSpline;

        var lengthCount = currentSpline.Length - distanceOnSpline;
        distanceToFind = distance;
        while (checkCount > 0)
        {
            checkCount--;
            targetSpline = GetNextSpline(spline);
            if (targetSpline == null)
            {
                break;
            }
            lengthCount += targetSpline.Length;
            if (lengthCount > distanceToFind)
            {
                var distanceOnTargetSpline = targetSpline.Length - (lengthCount - distanceToFind);
                var position = targetSpline.InterpolateByDistance(distanceOnTargetSpline);
                return targetSpline.transform.TransformPoint(position);
            }

            spline = targetSpline;
        }

        targetSpline = null;
        return Vector3.zero;
    }

    /// <summary>
    /// With distance negative, the point stays on currentSpline while the offset is above 0;
    /// otherwise only one spline back is used, measured from its end. Example: position 5 with
    /// distance -8 gives -3, so on a previous spline of length 20 the point is 17 along it. With no
    /// previous spline the result is Vector3.zero and a null targetSpline.
    /// </summary>
    static Vector3 GetPreviousTargetPositionByDistance(CurvySpline currentSpline, Vector3 currentPosition,
        float distance, out CurvySpline targetSpline)
    {
        var worldPosition = currentSpline.transform.InverseTransformPoint(currentPosition);
        var tf = currentSpline.GetNearestPointTF(worldPosition);
        var distanceOnSpline = currentSpline.TFToDistance(tf);
        var distanceToFind = distanceOnSpline + distance;

        if (distanceToFind > 0)
        {
            targetSpline = currentSpline;
            var position = currentSpline.InterpolateByDistance(distanceToFind);
            return currentSpline.transform.TransformPoint(position);
        }

        targetSpline = GetPreviousSpline(currentSpline);
        if (targetSpline == null)
        {
            return Vector3.zero;
        }
        distanceToFind = targetSpline.Length + distanceToFind;
        var position2 = targetSpline.InterpolateByDistance(distanceToFind);
        return targetSpline.transform.TransformPoint(position2);
    }

    /// <summary>
    /// Returns the spline of the first other control point at the first visible point's connection.
    /// Returns null when there is no connection or it holds no other point.
    /// </summary>
    public static CurvySpline GetPreviousSpline(CurvySpline currentSpline)
    {
        var headControlPoint = currentSpline.FirstVisibleControlPoint;
        var connection = headControlPoint.Connection;
        if (connection == null)
        {
            return null;
        }

        var previousControlPoints = connection.OtherControlPoints(headControlPoint);

        if (previousControlPoints.Count == 0)
        {
            // End
            return null;
        }

        var previousControlPoint = previousControlPoints[0];
        return previousControlPoint.Spline;
    }

    /// <summary>
    /// Mirror of GetPreviousSpline through the last visible control point; it is the forward step
    /// used by the distance and search methods.
    /// </summary>
    public static CurvySpline GetNextSpline(CurvySpline currentSpline)
    {
        var tailControlPoint = currentSpline.LastVisibleControlPoint;
        var connection = tailControlPoint.Connection;

        if (connection == null)
        {
            return null;
        }

        var followingControlPoints = connection.OtherControlPoints(tailControlPoint);

        if (followingControlPoints.Count == 0)
        {
            // End
            return null;
        }

        var targetControlPoint = followingControlPoints[0];
        return targetControlPoint.Spline;
    }

    public static Lane SearchLastLane(Chunk chunk)
    {
        Lane lastLane = chunk.centerLane;
        if (chunk.extraLanes.Length > 0)
        {
            lastLane = chunk.extraLanes[chunk.extraLanes.Length - 1];
        }

        return lastLane;
    }

    /// <summary>
    /// When one side is missing the other side is returned, which may be null. The lane's own
    /// CurvySpline is used only when both sides are present.
    /// </summary>
    public static CurvySpline GetCenterSpline(Lane lane)
    {
        if (lane.leftSpline == null)
        {
            return lane.rightSpline;
        }

        if (lane.rightSpline == null)
        {
            return lane.leftSpline;
        }

        return lane.GetComponent<CurvySpline>();
    }

    /// <summary>
    /// Gives the along-path distance from player to enemy, positive when the enemy is ahead, if the
    /// enemy is on the player's spline or on its next one. Otherwise it falls back to a
    /// straight-line distance on the horizontal plane, which is never negative. Example: player at
    /// 50 on a spline of length 60 and enemy 8 along the next spline gives 10 + 8 = 18.
    /// </summary>
    public static float DistanceBetweenTarget(LaneLocomotion enemy, LaneLocomotion player)
    {
        float distance = 0f;

        float playerLength = player.CurrentSpline.TFToDistance(player.CurrentTF);
        float enemyLength = enemy.CurrentSpline.TFToDistance(enemy.CurrentTF);

        // Player is head spline, next spline is spanwer spline

        if (enemy.CurrentSpline == CurvySplineHelper.GetNextSpline(player.CurrentSpline))
        {
            distance = player.CurrentSpline.Length - playerLength;
            distance += enemyLength;
        }
        // Localized with in spline
        else if (enemy.CurrentSpline == player.CurrentSpline)
        {
            distance = enemyLength - playerLength;
        }
        else
        {
            Vector3 enemPos = enemy.WorldPosition;
            Vector3 playerPos = player.WorldPosition;

            enemPos.y = 0f;
            playerPos.y = 0f;

            distance = (enemPos - playerPos).magnitude;
        }

        return distance;
    }

    //chunk connection
    public enum ConnectChunkIndex
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Links first's boundary lane, chosen by the same rule as SearchLastLane, to next's center
    /// lane on the spline picked by index.
    /// </summary>
    public static void ConnectChunk(Chunk first, Chunk next, ConnectChunkIndex index)
    {
        Lane lastLane = first.centerLane;
        if (first.extraLanes.Length > 0)
        {
            lastLane = first.extraLanes[first.extraLanes.Length - 1];
        }

        ConnectLane(lastLane, next.centerLane, index);
    }

    /// <summary>
    /// Detaches the chunk at both boundaries: the end of the last lane's splines and the start of
    /// the center lane's splines, for the own, left and right splines.
    /// </summary>
    public static void DisconnectChunk(Chunk current)
    {
        Lane lastLane = current.centerLane;
        if (current.extraLanes.Length > 0)
        {
            lastLane = current.extraLanes[current.extraLanes.Length - 1];
        }

        DisconnectLane(current.centerLane, lastLane);
    }

    public static void ConnectLane(Lane first, Lane next, ConnectChunkIndex index)
    {
        switch (index)
        {
            case ConnectChunkIndex.Left:
                ConnectSpline(first.leftSpline, next.leftSpline);
                break;
            case ConnectChunkIndex.Center:
                ConnectSpline(first.GetComponent<CurvySpline>(), next.GetComponent<CurvySpline>());
                break;
            case ConnectChunkIndex.Right:
                ConnectSpline(first.rightSpline, next.rightSpline);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds firstNode to the connection nextNode already belongs to and clears firstNode's
    /// follow-up. If nextNode has no connection yet, it logs an error and changes nothing.
    /// </summary>
    public static void ConnectControlPointsPeer(CurvySplineSegment firstNode, CurvySplineSegment nextNode)
    {
        if (!nextNode.Connection)
        {
            Debug.LogError("The CP after bumper not connect yet");
            return;
        }

        nextNode.Connection.AddControlPoints(firstNode);
        firstNode.SetFollowUp(null);
    }

    /// <summary>
    /// Picks the control point across connection. If there is one, it is returned. Otherwise
    /// direction 1 takes the first that starts its spline and -1 the first that ends its spline.
    /// Other direction values or no match log an error and return null.
    /// </summary>
    public static CurvySplineSegment GetConnectedCP(CurvyConnection connection, CurvySplineSegment source, int direction)
    {
        if (connection == null || source == null)
        {
            Debug.LogError("Invalid Arguments GetConnectedCP()");
            return null;
        }

        var otherControlPoints = connection.OtherControlPoints(source);
        if (otherControlPoints.Count == 0)
        {
            Debug.LogError("Connection Error");
            return null;
        }

        if (otherControlPoints.Count == 1)
        {
            return otherControlPoints[0];
        }

        foreach (var csp in otherControlPoints)
        {
            if (direction == 1 && csp == csp.Spline.FirstVisibleControlPoint)
            {
                return csp;
            }

            if (direction == -1 && csp == csp.Spline.LastVisibleControlPoint)
            {
                return csp;
            }
        }


        Debug.LogError("Get Next Spline by connection failed");
        return null;
    }

    /// <summary>
    /// Joins first's last visible control point to next's first one and clears the follow-up of
    /// each point whose spline is not Bezier. A null spline makes this a no-op.
    /// </summary>
    static void ConnectSpline(CurvySpline first, CurvySpline next)
    {
        if (first == null || next == null)
        {
            return;
        }

        var lastSplineCP = first.LastVisibleControlPoint;
        var firstSplineCP = next.FirstVisibleControlPoint;
        lastSplineCP.ConnectTo(firstSplineCP, true);

        if (lastSplineCP.Spline.Interpolation != CurvyInterpolation.Bezier)
        {
            lastSplineCP.SetFollowUp(null);
        }

        if (firstSplineCP.Spline.Interpolation != CurvyInterpolation.Bezier)
        {
            firstSplineCP.SetFollowUp(null);
        }
    }

    static void DisconnectLane(Lane first, Lane last)
    {
        DisconnectSpline(first.GetComponent<CurvySpline>(), last.GetComponent<CurvySpline>());
        DisconnectSpline(first.leftSpline, last.leftSpline);
        DisconnectSpline(first.rightSpline, last.rightSpline);
    }

    /// <summary>
    /// Removes lastSpline's end point and firstSpline's start point from their connections, or does
    /// nothing if either spline is null.
    /// </summary>
    static void DisconnectSpline(CurvySpline firstSpline, CurvySpline lastSpline)
    {
        if (firstSpline == null || lastSpline == null)
        {
            return;
        }

        lastSpline.LastVisibleControlPoint.Disconnect();
        firstSpline.FirstVisibleControlPoint.Disconnect();
    }
}
