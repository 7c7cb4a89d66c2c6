/*
 * Drives a minimap progress view bound under BindName. It tracks the player's remaining z distance
 * to the nearest queued HintPoint and exposes it as DistanceRemain and as a 0..1 Ratio. It raises
 * NearGoalZone for hintDuration when the distance first drops below hintPoint. Points are added
 * with AddHintPoint, ordered by InitHintPointsDistance, then used front to back by Update through
 * TryGetPoint. After each point is reached, Ratio animates from 1 to 0 before the next point is
 * tracked.
 */
using System.Collections.Generic;
using UnityEngine;
using Gravity.DataBinding;

public class MiniMapController : BindableMonoBehaviour
{
    private static MiniMapController instance = null;
    /// <summary>
    /// Stops Instance from searching again after a failed lookup; OnDisable clears it.
    /// </summary>
    private static bool executeOnce;
    public bool isEndlessLevel;
    public readonly string BindName = "MiniMapViewModel";
    public float slerpTime;
    public float moveToStartDuration = 1.0f;
    public float hintDuration;
    /// <summary>
    /// NearGoalZone is raised when the remaining distance falls below this value.
    /// </summary>
    public float hintPoint;

    List<HintPoint> hintPoints;

    float ratio;
    string currentIcon;
    string nextIcon;
    int distanceRemain;
    Timer tickTimer;
    HintPoint currentHintPoint;
    HintPoint nextHintPoint;    
    /// <summary>
    /// The current point's Distance, captured when the point is taken; it is the denominator for
    /// Ratio.
    /// </summary>
    float totalDistance;
    bool moveToStart;
    Timer moveToStartTimer;
    Timer slerpTimer;
    /// <summary>
    /// Set when a larger distance is refused; UpdateLerpDistance then counts distanceRemain down by
    /// one per slerpTime.
    /// </summary>
    bool enableSlerp;
    /// <summary>
    /// Nothing in this class clears it, so NearGoalZone is raised at most once per component.
    /// </summary>
    bool nearGoalZoneLocked;

    public bool EnableHintView
    {
        get { return enableHintView; }
        set { SetProperty(ref enableHintView, value); }
    }
    bool enableHintView;

    public bool NearGoalZone
    {
        get { return nearGoalZone; }
        set { SetProperty(ref nearGoalZone, value); }
    }
    bool nearGoalZone;

    public string CurrentIcon
    {
        get { return currentIcon; }
        set { SetProperty(ref currentIcon, value); }
    }

    public string NextIcon
    {
        get { return nextIcon; }
        set { SetProperty(ref nextIcon, value); }
    }

    public int DistanceRemain
    {
        get { return distanceRemain; }
        set
        {
            // The remaining distance may only fall: an increase is refused while the stored value
            // is non-zero, and the shown value counts down instead. At zero any value is accepted,
            // which is how a new point's first distance gets in.
            if ((distanceRemain < value) &&
                !MathUtility.Approximately(distanceRemain, 0))
            {
                enableSlerp = true;
                return;
            }

            // When SetProperty reports no change, Ratio is not recomputed.
            if (!SetProperty(ref distanceRemain, value))
                return;

            enableSlerp = false;

            // Example: totalDistance 200 with 50 remaining gives 1 - 0.25 = 0.75; a total of zero
            // reads as full.
            Ratio = (totalDistance == 0.0f) ? 
                    1.0f : 
                    Mathf.Clamp01(1f - distanceRemain / totalDistance);

            // check player reached end hint point
            if (distanceRemain < hintPoint && !nearGoalZoneLocked)
            {
                NearGoalZone = true;
                nearGoalZoneLocked = true;
            }
        }
    }

    public float Ratio
    {
        get { return ratio; }
        set { SetProperty(ref ratio, value); }
    }

    public static MiniMapController Instance
    {
        get
        {
            if (!instance && !executeOnce)
            {
                instance = FindObjectOfType<MiniMapController>();
                executeOnce = true; //not call findobject every frame when not found instance
            }

            return instance;
        }
    }

    void Awake()
    {
        BindingManager.Instance.AddSource(this, BindName);

        // The timers are built here from the serialized durations, so later edits to those fields
        // do not reach them.
        moveToStartTimer = new Timer(moveToStartDuration);

        if (isEndlessLevel)
        {
            EnableHintView = false; //when endlss mode not show minimap
        }
        else
        {
            EnableHintView = true;
        }

        slerpTimer = new Timer(slerpTime);
        tickTimer = new Timer(hintDuration);

        // Replaces any earlier lookup result with this component.
        instance = this;
    }

    void OnDestroy()
    {
        if (BindingManager.Instance != null)
        {
            BindingManager.Instance.RemoveSource(this);
        }
    }

    void Update()
    {
        // These run before the hint-view check, so the tick and the count-down continue even when
        // the view is off.
        UpdateTickTimer();
        UpdateLerpDistance();

        if (!EnableHintView)
            return;

        //when player arrived new hint point just move slider to 0
        if (moveToStart)
        {
            moveToStartTimer.Update();

            // Cubic ease: t of 0.5 gives Ratio 1 - 0.125 = 0.875; the value drops slowly at first,
            // then fast, and reaches 0 at t of 1.
            float delta = moveToStartTimer.NormalizedTime;
            Ratio = (1.0f - delta * delta * delta);

            if (moveToStartTimer.IsEnd)
            {
                moveToStart = false;
                moveToStartTimer.Reset();
            }
            // No distance is tracked while the reset animation plays.
            return;
        }

        // Takes the front point lazily; returns early while the list is empty or the front point
        // is not initialised.
        if (currentHintPoint == null && (currentHintPoint = TryGetPoint()) == null)
            return;

        var player = PlayerController.Instance;
        // Distance is measured on world z only and rounded to whole units.
        DistanceRemain = Mathf.RoundToInt(currentHintPoint.Position.z - PlayerController.Instance.transform.position.z);

        // Passing the point removes it and moves on; moveToStart plays the reset only when another
        // point follows.
        if (DistanceRemain <= 0)
        {
            DistanceRemain = 0;
            hintPoints.Remove(currentHintPoint);
            currentHintPoint = TryGetPoint();            

            if (currentHintPoint != null)
                moveToStart = true;
            else
                moveToStart = false;
        }
    }

    /// <summary>
    /// Clears NearGoalZone once hintDuration has passed since it was raised.
    /// </summary>
    void UpdateTickTimer()
    {
        if (!NearGoalZone)
            return;

        tickTimer.Update();

        if (tickTimer.IsEnd)
        {
            tickTimer.Reset();

            NearGoalZone = false;
        }
    }

    void UpdateLerpDistance()
    {
        if (!enableSlerp || isEndlessLevel)
            return;

        //little smoothing distance value when update 
        slerpTimer.Update();

        if (slerpTimer.IsEnd)
        {
            // Changes the field directly and sends the notification, bypassing the setter, so
            // Ratio and the near-goal check are not recomputed on these steps.
            distanceRemain--;
            NotifyPropertyChanged("DistanceRemain");

            slerpTimer.Reset();
        }
    }

    void OnDisable()
    {
        // Clearing both fields lets Instance search again for a replacement after this one is
        // disabled.
        instance = null;
        executeOnce = false;
    }

    public void AddHintPoint(HintPoint point)
    {
        // Null points are ignored; the list is created on the first add.
        if (point == null)
            return;

        if (hintPoints == null)
            hintPoints = new List<HintPoint>();

        hintPoints.Add(point);
    }

    //just call it once after game ready, it should not be called twice in a game.
    public void InitHintPointsDistance()
    {
        if (isEndlessLevel || hintPoints == null)
            return;
        
        //initialize point position
        foreach (var point in hintPoints)
        {
            // Each point computes its Distance before the sort reads it.
            point.InitDistance();
        }

        // Ascending by Distance, so index 0 is the nearest point and TryGetPoint takes points in
        // that order.
        hintPoints.Sort((left, right) => {
            
            if (left.Distance > right.Distance)
                return 1;
            else if (left.Distance == right.Distance)
                return 0;
            else
                return -1;
        });
    }

    /// <summary>
    /// Returns the front point and refreshes the total and the icons for it, or returns null when
    /// the list is empty or the front point is not yet initialised.
    /// </summary>
    public HintPoint TryGetPoint()
    {
        if (hintPoints == null || hintPoints.Count < 1)
            return null;
        
        var point = hintPoints[0];
        if (!point.init)
            return null;

        var player = PlayerController.Instance;
        
        //MUST save current distance cause point is very close to changed it will update wrong value
        //otherwise use this distance to calculate ratio of slider
        totalDistance = point.Distance;
        // Zeroing lets the setter accept the new point's larger distance on the next Update.
        DistanceRemain = 0;
       
        CurrentIcon = point.Icon;

        // With fewer than two points, NextIcon keeps its previous value.
        if (hintPoints.Count >= 2)
        {
            nextHintPoint = hintPoints[1];
            NextIcon = nextHintPoint.Icon;
        }

        return point;
    }
}
