/*
 * Moves a breakable obstacle along lanes and makes it hop into the next lane when the switch
 * sensor fires. LaneLocomotion supplies the lane position. While a switch is under way, Update
 * adds a jump height from jumpCurve over the switch duration. The Spline setter starts the
 * locomotion at the current position, and ActiveInstance turns the sensor back on for pooled
 * reuse.
 */
using FluffyUnderware.Curvy;
using Gravity.IxvoVia;
using UnityEngine;

public class MoveObstacle : BreakableEnement, ISplineMoveItem
{
    public EenemySwitchDirection switchLane;
    public SensorController switchLaneSensor;
    public LaneLocomotion laneLocomotion;
    public AnimationCurve jumpCurve;
    public float heightScale;
    private Timer timer;
    private float previousHeight;
    private Animator animator;
    private CurvySpline spline;

    public CurvySpline Spline
    {
        get
        {
            return this.spline;
        }
        set
        {
            this.spline = value;
            if (this.laneLocomotion && this.spline)
            {
                this.laneLocomotion.Init(this.spline, base.transform.position);
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        switchLaneSensor.TriggerEnter += DoChangeLane;
        timer = new Timer(laneLocomotion.switchDuration);
        animator = GetComponentInChildren<Animator>();
    }

    private void Update()
    {
        // The locomotion is advanced while WaitInit is true. The transform itself moves only while
        // a lane switch is in progress.
        if (laneLocomotion.WaitInit)
        {
            laneLocomotion.UpdateLocomotion();
        }
       
        if (!laneLocomotion.IsSwitching)
        {
            return;
        }
        timer.Update();
        UpdateTransform();
    }

    private void UpdateTransform()
    {

        Vector3 moveOffset=Vector3.zero;
        Vector3 previousPosition = transform.position;
        laneLocomotion.UpdateLocomotion();
        moveOffset = laneLocomotion.WorldPosition - previousPosition;
       
        float height = jumpCurve.Evaluate(timer.NormalizedTime)*heightScale;
        // Height is applied as the change in the curve value from one frame to the next, so the
        // hop adds to the lane movement. For example, curve values 0.2 then 0.5 with heightScale 2
        // move the object up 0.6.
        moveOffset.y = height - previousHeight;
        previousHeight = height;
        transform.position += moveOffset;
    }

    private void DoChangeLane(Collider other)
    {
        if (laneLocomotion.IsSwitching)
        {
            return;
        }
        if(switchLane == EenemySwitchDirection.None) return;
        // The sensor is turned off, and the timer and previousHeight are reset, even when no lane
        // exists on the requested side.
        switchLaneSensor.SetEnable(false);
        if (laneLocomotion.CurrentLane.leftSpline && switchLane == EenemySwitchDirection.Left)
        {
            laneLocomotion.SwitchLane(LaneLocomotion.SwitchDirection.Left);
            animator.Play("Move_L", 0);
        }
        else if (laneLocomotion.CurrentLane.rightSpline && switchLane == EenemySwitchDirection.Right)
        {
            laneLocomotion.SwitchLane(LaneLocomotion.SwitchDirection.Right);
            animator.Play("Move_R", 0);
        }
        timer.Reset();
        // Starting previousHeight at the curve's first value stops the first frame from jumping by
        // that value.
        previousHeight = jumpCurve.Evaluate(0f) * heightScale;
    }

    public override void ActiveInstance()
    {
        base.ActiveInstance();
        switchLaneSensor.SetEnable(true);
    }
}
