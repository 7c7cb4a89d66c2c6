/*
 * Moves an object along Curvy splines that act as lanes. It follows spline connections at their
 * ends and blends sideways onto a neighbouring lane spline over a timed switch. The owner calls
 * Init or InitWithoutRotationReset with a start spline and position, then calls UpdateLocomotion
 * once per frame; that call advances the current spline, also advances the target spline during a
 * switch, and publishes the result in WorldPosition. The CurrentSpline and TargetSpline setters
 * move the spline event listeners whenever a spline changes, and each move carries a context
 * object so every handler reacts only to its own moves. Whether a lane switch is allowed comes
 * from triggerOverrideControl, the current LaneSegment and the Lane component.
 */
using UnityEngine;
using System;
using FluffyUnderware.Curvy;

public class LaneLocomotion : MonoBehaviour
{
    public enum SwitchDirection
    {
        None,
        Left,
        Right
    }

    public const bool isLinearMove = true;

    public event Action SwitchEnd;
    public event Action<CurvySplineSegment> OnControlPointReached;

    public float switchDuration = 1.0f;
    public Vector3 rotationSmooth = new Vector3(0f, 0.1f, 0f);
    public bool ignoreDirection;
    public bool enableDebug;

    /// <summary>
    /// OverrideLeft, OverrideRight or OverrideBoth here blocks switching to that side, whatever the
    /// segment or lane allows.
    /// </summary>
    internal LaneSegment.SegmentType triggerOverrideControl;
    /// <summary>
    /// When true, Advance uses deltaTime instead of Time.deltaTime to size the per-frame move.
    /// </summary>
    internal bool overrideDeltaTime;
    internal float deltaTime;

    [SerializeField]
    private float speed;
    
    private CurvySpline currentSpline;
    /// <summary>
    /// Curvy TF position on currentSpline, from 0 at the start to 1 at the end, moved by Advance
    /// each frame.
    /// </summary>
    private float currentTF;
    /// <summary>
    /// Travel direction along the spline, taken from the sign of speed; SearchSpline uses it to
    /// decide which end to look past.
    /// </summary>
    private int currentDirection;

    /// <summary>
    /// The target spline, TF and direction are only advanced while isSwitching is true.
    /// </summary>
    private CurvySpline targetSpline;
    private float targetTF;
    private int targetDirection;

    private SwitchDirection switchDirection;

    private Vector3 worldPosition;
    private Vector3 currentPosition;

    private Vector3 targetPosition;

    private Vector3 orientationVelocity;
    private Quaternion localRotation;

    private Lane currentLane;
    private LaneSegment currentLaneSegment;

    /// <summary>
    /// Identity tokens passed to Advance; the move-event handlers compare e.Data against them and
    /// ignore any event not raised by their own move.
    /// </summary>
    private object currentContext;
    private object targetContext;

    /// <summary>
    /// Stays true until the current spline reports IsInitialized; UpdateLocomotion then applies the
    /// stored start position once.
    /// </summary>
    private bool waitInit;

    private bool isSwitching;
    /// <summary>
    /// Its NormalizedTime is the 0..1 blend factor between the current lane point and the target
    /// lane point.
    /// </summary>
    private Timer switchTimer;

    public bool WaitInit
    {
        get { return waitInit; }
    }

    public bool IsSwitching
    {
        get { return isSwitching; }
    }

    public Lane CurrentLane
    {
        get { return currentLane; }
    }

    public float CurrentTF
    {
        get { return currentTF; }
    }

    public float AbsSpeed
    {
        get { return Mathf.Abs(speed); }
    }

    public float Speed
    {
        get
        {
            return speed;
        }

        set
        {
            // The early return is skipped while currentDirection is 0, so Awake's Speed = speed
            // still derives a direction even though the value is unchanged. Mathf.Sign returns 1
            // for zero, so a speed of 0 gives direction +1.
            if (MathUtility.Approximately(speed, value) && currentDirection != 0)
                return;

            speed = value;
            currentDirection = (int)Mathf.Sign(speed);
            // The target direction tracks the current one, so the target lane moves the same way
            // during a switch.
            targetDirection = currentDirection;
        }
    }

    public Vector3 WorldPosition
    {
        get { return worldPosition; }
        set
        {
            if (currentSpline == null)
            {
                Debug.Log("Current spline is null");
                return;
            }

            // Re-snaps onto the current spline, or onto its connected spline if the position lies
            // at the end in the direction of travel.
            SetPosition(currentSpline, value);
        }
    }

    public Quaternion LocalRotation { get { return localRotation; } }

    public CurvySpline CurrentSpline
    {
        get
        {
            return currentSpline;
        }

        set
        {
            // Listeners move with the spline, so control-point and end events come only from the
            // spline currently assigned.
            if (currentSpline != null)
            {
                currentSpline.OnMoveControlPointReached.RemoveListener(HandleCurrentMoveCPReached);
                currentSpline.OnMoveEndReached.RemoveListener(HandleCurrentMoveEndReached);
            }

            currentSpline = value;

            if (currentSpline != null)
            {
                currentSpline.OnMoveControlPointReached.AddListener(HandleCurrentMoveCPReached);
                currentSpline.OnMoveEndReached.AddListener(HandleCurrentMoveEndReached);
            }

            // currentLane is the Lane component on the spline's GameObject; SwitchLane and the
            // switchable checks read it.
            currentLane = currentSpline.GetComponent<Lane>();
        }
    }

    public CurvySpline TargetSpline
    {
        get
        {
            return targetSpline;
        }

        set
        {
            // Only the end event is watched on the target; its control-point events are not
            // handled.
            if (targetSpline != null)
            {
                targetSpline.OnMoveEndReached.RemoveListener(HandleTargetMoveEndReached);
            }

            targetSpline = value;

            if (targetSpline != null)
            {
                targetSpline.OnMoveEndReached.AddListener(HandleTargetMoveEndReached);
            }
        }
    }

    public bool LeftLaneSwitchable
    {
        get
        {
            // The trigger override wins over everything else. Otherwise the lane segment decides,
            // and with no segment the lane's leftSpline decides; with no lane the answer is false.
            if (triggerOverrideControl == LaneSegment.SegmentType.OverrideBoth ||
                triggerOverrideControl == LaneSegment.SegmentType.OverrideLeft)
            {
                return false;
            }

            if (currentLaneSegment != null)
            {
                return currentLaneSegment.LeftLaneSwitchable;
            }
            else if (currentLane && currentLane.leftSpline != null)
            {
                return true;
            }

            return false;
        }
    }

    public bool RightLaneSwitchable
    {
        get
        {
            // Same rules as LeftLaneSwitchable, for the right side.
            if (triggerOverrideControl == LaneSegment.SegmentType.OverrideBoth ||
                triggerOverrideControl == LaneSegment.SegmentType.OverrideRight)
            {
                return false;
            }

            if (currentLaneSegment != null)
            {
                return currentLaneSegment.RightLaneSwitchable;
            }
            else if (currentLane && currentLane.rightSpline != null)
            {
                return true;
            }

            return false;
        }
    }

    private void Awake()
    {
        // Passing the serialized speed through the setter sets currentDirection and
        // targetDirection from its sign.
        Speed = speed;
        waitInit = true;

        // Two separate objects let the handlers tell current-spline moves from target-spline moves
        // by reference.
        currentContext = new object();
        targetContext = new object();
    }

    public void Init(CurvySpline spline, Vector3 position)
    {
        // The given spline may be swapped for its connected neighbour when the position sits at
        // its travel-direction end; null means neither spline fits.
        spline = SearchSpline(position, spline, currentDirection);

        if (spline == null)
        {
            Debug.LogError("Spline is invalid", gameObject);
            return;
        }

        // The position is only stored here; UpdateLocomotion snaps onto the spline once the spline
        // is initialized.
        waitInit = true;

        currentPosition = position;
        this.CurrentSpline = spline;

        localRotation = Quaternion.identity;
        orientationVelocity = Vector3.zero;

        // Cancels any switch in progress and removes the old target's end listener.
        TargetSpline = null;
        isSwitching = false;
        switchDirection = SwitchDirection.None;
    }

    // Init without rotation reset.
    public void InitWithoutRotationReset(CurvySpline spline, Vector3 position)
    {
        spline = SearchSpline(position, spline, currentDirection);

        if (spline == null)
        {
            Debug.LogError("Spline is invalid");
            return;
        }

        waitInit = true;
        currentPosition = position;
        this.CurrentSpline = spline;

        orientationVelocity = Vector3.zero;

        TargetSpline = null;
        isSwitching = false;
        switchDirection = SwitchDirection.None;
    }

    /// <summary>
    /// The owner must call this once per frame; it does not run from Update.
    /// </summary>
    public void UpdateLocomotion()
    {
        // Deferred start: the snap to currentPosition runs on the first call where the spline is
        // ready, and only once.
        if (waitInit && CurrentSpline.IsInitialized)
        {
            waitInit = false;
            SetPosition(CurrentSpline, currentPosition);
        }

        if (CurrentSpline && CurrentSpline.IsInitialized)
        {
            // Moves currentTF by this frame's distance; end and control-point events fired during
            // the move may replace CurrentSpline through the handlers.
            Advance(CurrentSpline, currentContext, ref currentTF, ref currentDirection);

            Vector3 upFast, tangent, position;
            // Because isLinearMove is passed as true, the tangent is always Vector3.forward and
            // only the position comes from the spline.
            GetInterpolated(true, CurrentSpline, currentTF, out position, out tangent, out upFast);
            ApplyRotation(tangent);

            currentPosition = position;
        }

        if (isSwitching)
        {
            // Both splines advance by the same length each frame, so the two blend endpoints move
            // forward together.
            Advance(TargetSpline, targetContext, ref targetTF, ref targetDirection);

            targetPosition = GetInterpolatedPosition(TargetSpline, targetTF);

            switchTimer.Update();
            // The blend follows the timer: at NormalizedTime 0.25 the object sits a quarter of the
            // way from the current lane point to the target lane point.
            worldPosition = Vector3.Lerp(currentPosition, targetPosition, switchTimer.NormalizedTime);

            if (switchTimer.IsEnd)
            {
                // The control point under the final target TF supplies the LaneSegment that
                // EndSwitch adopts.
                var cp = TargetSpline.TFToSegment(targetTF);
                EndSwitch(cp);
            }
        }
        else
        {
            worldPosition = currentPosition;
        }
    }

    /// <summary>
    /// Resets localRotation to identity whenever the tangent is non-zero; a zero tangent leaves it
    /// unchanged.
    /// </summary>
    private void ApplyRotation(Vector3 tangent)
    {
        if (tangent == Vector3.zero) return;

        localRotation = Quaternion.identity;
    }

    public void SwitchLane(LaneLocomotion.SwitchDirection direction)
    {
        // Requests made while a switch runs are dropped, not queued.
        if (isSwitching)
            return;
        
        // Recorded even when neither branch below starts a switch.
        switchDirection = direction;

        if (direction == SwitchDirection.Left)
        {
            // A segment that allows this side supplies the spline, which is either its own
            // override or the lane's; otherwise the lane's neighbour spline is used directly.
            if (currentLaneSegment != null && currentLaneSegment.LeftLaneSwitchable)
            {
                BeginSwitch(currentLaneSegment.LeftSpline);
            }
            else if (currentLane.leftSpline != null)
            {
                BeginSwitch(currentLane.leftSpline);
            }
        }
        else if (direction == SwitchDirection.Right)
        {
            if (currentLaneSegment != null && currentLaneSegment.RightLaneSwitchable)
            {
                BeginSwitch(currentLaneSegment.RightSpline);
            }
            else if (currentLane.rightSpline != null)
            {
                BeginSwitch(currentLane.rightSpline);
            }
        }
    }

    /// <summary>
    /// Finds the spline a world position belongs to, starting at from. If the nearest TF on from is
    /// not the end faced in travel (1 for direction 1, 0 otherwise), from is kept; otherwise the
    /// spline connected at that end's visible control point is tried the same way. Example: moving
    /// forward, a point past from's last control point projects to TF 1, so the connected spline is
    /// checked; if that also projects to TF 1, the result is null.
    /// </summary>
    private static CurvySpline SearchSpline(Vector3 position, CurvySpline from, int direction)
    {
        float comparisonFactor = direction == 1 ? 1.0f : 0.0f;

        // 현재 위치부터 탐색
        Vector3 localPoint = from.transform.InverseTransformPoint(position);

        Vector3 nearestLocalPos;
        float tf = from.GetNearestPointTF(localPoint, out nearestLocalPos);

        if (!Mathf.Approximately(tf, comparisonFactor))
        {
            return from;
        }

        // 연결된 스플라인 탐색
        CurvySplineSegment cp = (direction == 1 ? from.LastVisibleControlPoint : from.FirstVisibleControlPoint);
        CurvyConnection cs = cp.Connection;

        if (cs == null)
        {
            return null;
        }

        // Only the first other control point in the connection is considered.
        CurvySplineSegment otherCP = cs.OtherControlPoints(cp)[0];
        CurvySpline to = otherCP.Spline;

        localPoint = to.transform.InverseTransformPoint(position);
        tf = to.GetNearestPointTF(localPoint, out nearestLocalPos);
        
        if (!Mathf.Approximately(tf, comparisonFactor))
        {
            return to;
        }

        return null;
    }

    /// <summary>
    /// Same search as SearchSpline, but a missing connection returns from, and a connected spline
    /// that also projects onto its end is still returned, instead of null.
    /// </summary>
    private static CurvySpline SearchSplineEx(Vector3 position, CurvySpline from, int direction)
    {
        float comparisonFactor = direction == 1 ? 1.0f : 0.0f;

        // 현재 위치부터 탐색
        Vector3 localPoint = from.transform.InverseTransformPoint(position);

        Vector3 nearestLocalPos;
        float tf = from.GetNearestPointTF(localPoint, out nearestLocalPos);

        if (!Mathf.Approximately(tf, comparisonFactor))
        {
            return from;
        }

        // 연결된 스플라인 탐색
        CurvySplineSegment cp = (direction == 1 ? from.LastVisibleControlPoint : from.FirstVisibleControlPoint);
        CurvyConnection cs = cp.Connection;

        if (cs == null)
        {
            return from;
        }

        CurvySplineSegment otherCP = cs.OtherControlPoints(cp)[0];
        CurvySpline to = otherCP.Spline;

        localPoint = to.transform.InverseTransformPoint(position);
        tf = to.GetNearestPointTF(localPoint, out nearestLocalPos);

        if (!Mathf.Approximately(tf, comparisonFactor))
        {
            return to;
        }

        return to;
    }

    private void BeginSwitch(CurvySpline spline)
    {
        // Switching onto the spline already being followed is refused.
        if (spline == currentSpline)
        {
            Debug.LogError("Invalid target spline");
            return;
        }

        if (enableDebug)
            Debug.LogFormat("Begin Switch from {0} to {1}", CurrentSpline.name, spline.name);

        // The neighbour is resolved from the current blended worldPosition, so a neighbour that
        // ends here hands over to its connected spline.
        spline = SearchSpline(worldPosition, spline, currentDirection);

        if (spline == null)
        {
            Debug.LogError("BeginSwitch failed");
            return;
        }

        Vector3 localPoint = spline.transform.InverseTransformPoint(worldPosition);
        Vector3 localPosition;

        // The target starts at the TF on its spline nearest the current world position.
        float tf = spline.GetNearestPointTF(localPoint, out localPosition);

        TargetSpline = spline;
        targetTF = tf;
        isSwitching = true;
        // The duration is read again for each switch, so a change to switchDuration applies from
        // the next switch.
        switchTimer.Duration = switchDuration;
        switchTimer.Reset();
    }

    private void EndSwitch(CurvySplineSegment cp)
    {
        if (enableDebug)
            Debug.LogFormat("End Switch current spline {0}, new spline {1}", CurrentSpline.name, TargetSpline.name);

        // currentTF becomes targetTF, so movement continues from the target lane's progress;
        // currentDirection is kept.
        SetSpline(TargetSpline, targetTF);
        // The segment under the landing point sets the next switch options; it is null if that
        // control point has no LaneSegment.
        currentLaneSegment = cp.GetComponent<LaneSegment>();
        // Clearing TargetSpline removes its end listener before SwitchEnd is raised.
        TargetSpline = null;
        isSwitching = false;
        switchDirection = SwitchDirection.None;

        if (SwitchEnd != null)
        {
            SwitchEnd();
        }
    }

    /// <summary>
    /// Snaps onto the spline (or its connected neighbour, as SearchSpline decides) at the nearest
    /// TF. worldPosition holds the raw input, not the snapped point, until the next
    /// UpdateLocomotion.
    /// </summary>
    public void SetPosition(CurvySpline spline, Vector3 position)
    {
        spline = SearchSpline(position, spline, currentDirection);

        if (spline == null)
        {
            Debug.LogError("Spline is invalid");
            return;
        }

        Vector3 localPoint = spline.transform.InverseTransformPoint(position);

        Vector3 localPosition;
        float tf = spline.GetNearestPointTF(localPoint, out localPosition);

        worldPosition = position;
        SetSpline(spline, tf);
    }

    public void UpdateCurrentLaneSegment(LaneSegment seg)
    {
        this.currentLaneSegment = seg;
    }

    /// <summary>
    /// Gives a yaw-only facing at currentTF, and as side effects overwrites currentPosition and
    /// localRotation.
    /// </summary>
    public Quaternion GetCurrentRotationWithoutSmooth()
    {
        Vector3 up, tangent;
        GetInterpolated(true, CurrentSpline, currentTF, out currentPosition, out tangent, out up);

        // Moving backwards flips the forward tangent, giving yaw 180 instead of 0, unless
        // ignoreDirection is set.
        if (!ignoreDirection && currentDirection < 0)
        {
            tangent *= -1.0f;
        }

        // World up together with zeroed pitch and roll leaves only a rotation about Y.
        up = Vector3.up;
        tangent.Normalize();

        Quaternion targetOrientation = Quaternion.LookRotation(tangent, up);

        var euler = targetOrientation.eulerAngles;
        euler.x = euler.z = 0;

        targetOrientation = Quaternion.Euler(euler);
        localRotation = targetOrientation;

        return targetOrientation;
    }

    /// <summary>
    /// Same yaw-only result for any TF on any spline, without the direction flip and without
    /// touching currentPosition; localRotation is still overwritten.
    /// </summary>
    public Quaternion GetCurrentRotationByTF(float tf, CurvySpline spline)
    {
        Vector3 up, tangent, position;
        GetInterpolated(true, spline, tf, out position, out tangent, out up);

        up = Vector3.up;
        tangent.Normalize();

        Quaternion targetOrientation = Quaternion.LookRotation(tangent, up);

        var euler = targetOrientation.eulerAngles;
        euler.x = euler.z = 0;

        targetOrientation = Quaternion.Euler(euler);
        localRotation = targetOrientation;

        return targetOrientation;
    }

    /// <summary>
    /// Snaps a world position onto the current lane. During a switch it also snaps onto the target
    /// lane and blends by switch progress, the same way UpdateLocomotion blends worldPosition.
    /// SearchSplineEx keeps a spline even at an unconnected end.
    /// </summary>
    public Vector3 GetNearestPointEx(Vector3 position)
    {
        CurvySpline current = SearchSplineEx(position, currentSpline, currentDirection);

        if (current == null)
        {
            return position;
        }

        // 현재 스플라인
        Vector3 localPoint = current.transform.InverseTransformPoint(position);

        Vector3 nearestLocalPos;
        float tf = current.GetNearestPointTF(localPoint, out nearestLocalPos);

        nearestLocalPos = current.transform.TransformPoint(nearestLocalPos);

        if (!IsSwitching)
        {
            return nearestLocalPos;
        }

        CurvySpline target = SearchSplineEx(position, targetSpline, currentDirection);

        if (target == null)
        {
            return nearestLocalPos;
        }

        localPoint = target.transform.InverseTransformPoint(position);

        Vector3 nearestLocalPos2;
        tf = target.GetNearestPointTF(localPoint, out nearestLocalPos2);

        nearestLocalPos2 = target.transform.TransformPoint(nearestLocalPos2);

        // Example: NormalizedTime 0.5 gives the midpoint between the two snapped points.
        Vector3 lerped = Vector3.Lerp(nearestLocalPos, nearestLocalPos2, switchTimer.NormalizedTime);
        return lerped;
    }

    /// <summary>
    /// Variant using SearchSpline: when no spline fits, an error is logged and the input position,
    /// or the current-lane point, is returned.
    /// </summary>
    public Vector3 GetNearestPoint(Vector3 position)
    {
        CurvySpline current = SearchSpline(position, currentSpline, currentDirection);

        if (current == null)
        {
            Debug.LogError("Spline is invalid");
            return position;
        }

        Vector3 localPoint = current.transform.InverseTransformPoint(position);

        Vector3 nearestLocalPos;
        float tf = current.GetNearestPointTF(localPoint, out nearestLocalPos);

        nearestLocalPos = current.transform.TransformPoint(nearestLocalPos);

        if (!IsSwitching)
        {
            return nearestLocalPos;
        }

        CurvySpline target = SearchSpline(position, targetSpline, currentDirection);

        if (target == null)
        {
            Debug.LogError("Spline is invalid");
            return nearestLocalPos;
        }

        localPoint = target.transform.InverseTransformPoint(position);

        Vector3 nearestLocalPos2;
        tf = target.GetNearestPointTF(localPoint, out nearestLocalPos2);

        nearestLocalPos2 = target.transform.TransformPoint(nearestLocalPos2);

        Vector3 lerped = Vector3.Lerp(nearestLocalPos, nearestLocalPos2, switchTimer.NormalizedTime);
        return lerped;
    }

    /// <summary>
    /// Goes through the CurrentSpline setter so the event listeners follow the new spline.
    /// </summary>
    private void SetSpline(CurvySpline spline, float tf)
    {
        this.CurrentSpline = spline;
        this.currentTF = tf;
    }
    

    // Event Handler

    private void HandleCurrentMoveCPReached(CurvySplineMoveEventArgs e)
    {
        // Events whose Data is not currentContext, including events from other movers on this
        // spline, are ignored.
        if (e.Data != currentContext)
            return;

        // Each control point passed on the current spline refreshes the segment that governs lane
        // switching.
        currentLaneSegment = e.ControlPoint.GetComponent<LaneSegment>();

        if (OnControlPointReached != null)
        {
            OnControlPointReached(e.ControlPoint);
        }
    }

    private void HandleCurrentMoveEndReached(CurvySplineMoveEventArgs e)
    {
        if (e.Data != currentContext)
            return;

        // At a connected end the move carries on onto the next spline instead of stopping at the
        // clamp.
        if (e.ControlPoint.Connection)
        {
            CurvySplineSegment otherCP = CurvySplineHelper.GetConnectedCP(e.ControlPoint.Connection, e.ControlPoint, 1);
            CurvySpline otherSpline = otherCP.Spline;

            // The leftover Delta is converted to a distance on the old spline and back to TF on
            // the followed one, so the remaining length stays roughly the same: 0.05 TF of a
            // 100-unit spline is 5 units, or 0.1 TF of a 50-unit spline.
            float distance = e.Spline.TFToDistance(e.Delta);
            e.Follow(otherCP, ConnectionHeadingEnum.Auto);
            e.Delta = e.Spline.DistanceToTF(distance);
            

            // Also moves the event listeners to the new spline.
            CurrentSpline = otherSpline;

            // Takes the LaneSegment at the position reached on the new spline.
            var otherCp2 = currentSpline.TFToSegment(e.TF);
            currentLaneSegment = otherCp2.GetComponent<LaneSegment>();
        }
        else
        {
            Debug.LogError("Current spline is ended");
        }
    }

    private void HandleTargetMoveEndReached(CurvySplineMoveEventArgs e)
    {
        if (e.Data != targetContext)
            return;

        // Same hand-over as for the current spline, applied to the target during a switch; it
        // updates TargetSpline and the shared currentLaneSegment.
        if (e.ControlPoint.Connection)
        {
            CurvySplineSegment otherCP = e.ControlPoint.Connection.OtherControlPoints(e.ControlPoint)[0];
            CurvySpline otherSpline = otherCP.Spline;

            float distance = e.Spline.TFToDistance(e.Delta);
            e.Follow(otherCP, ConnectionHeadingEnum.Auto);
            e.Delta = e.Spline.DistanceToTF(distance);

            TargetSpline = otherSpline;

            var otherCp2 = TargetSpline.TFToSegment(e.TF);
            currentLaneSegment = otherCp2.GetComponent<LaneSegment>();
        }
        else
        {
            Debug.LogError("Target spline is ended");
        }
    }

    /// <summary>
    /// Interpolate works in the spline's local space; TransformPoint converts the point to world
    /// space.
    /// </summary>
    private static Vector3 GetInterpolatedPosition(CurvySpline spline, float tf)
    {
        Vector3 position = spline.Interpolate(tf);
        position = spline.transform.TransformPoint(position);

        return position;
    }

    /// <summary>
    /// All callers pass true, so the tangent stays Vector3.forward and is never read from the
    /// spline; position and up are returned in world space.
    /// </summary>
    private static void GetInterpolated(bool isLinearMove, CurvySpline spline, float tf,
                                        out Vector3 position, out Vector3 tangent, out Vector3 up)
    {
        position = spline.Interpolate(tf);
        tangent = isLinearMove ? Vector3.forward : spline.GetTangent(tf, position);
        up = spline.GetOrientationUpFast(tf);

        position = spline.transform.TransformPoint(position);
        tangent = isLinearMove ? Vector3.forward : spline.transform.TransformDirection(tangent);
        up = spline.transform.TransformDirection(up);
    }

    /// <summary>
    /// Moves tf by AbsSpeed times the frame time, with direction carrying the sign: speed -5 at
    /// 0.02 s moves 0.1 units backwards. Clamp stops the move at spline ends, where the end
    /// handlers take over if a connection exists. The context is set only for this call so the
    /// handlers can tell which move raised an event.
    /// </summary>
    private void Advance(CurvySpline spline, object context, ref float tf, ref int direction)
    {
        spline.context = context;

        float deltaTime2 = overrideDeltaTime ? deltaTime : Time.deltaTime;

        spline.MoveByLengthFast(ref tf, ref direction, AbsSpeed * deltaTime2, CurvyClamping.Clamp);

        spline.context = null;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(worldPosition, 0.1f);

        if (isSwitching)
        {
            Gizmos.DrawLine(currentPosition, targetPosition);

            // These debug lines last 100 seconds, so a switch leaves a visible trail in the Scene
            // view.
            Debug.DrawLine(currentPosition, targetPosition, Color.green, 100.0f);
        }
    }
}
