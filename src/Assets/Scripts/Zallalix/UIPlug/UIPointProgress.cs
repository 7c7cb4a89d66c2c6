/*
 * Draws a row of progress points: maxValue gray slots are shown, the first currentValue lit points
 * are shown, and a tip marker blinks at slot nextValue while it differs from currentValue. Each
 * property setter ignores unchanged values and refreshes only its own part. Update toggles the
 * marker every time the timer built from twinkleDuration ends, and hides the marker once next and
 * current agree.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPointProgress : MonoBehaviour {

    public List<RectTransform> grayBgPoints;
    public List<RectTransform> lighPoints;

    public RectTransform nextTipPoint;

    public float twinkleDuration = 0.2f;

    private int maxValue;
    public int MaxValue
    {
        get { return maxValue; }
        set 
        {
            if (maxValue == value)
            {
                return;
            }
            maxValue = value;
            SetMaxValuePoint();
        }
    }

    private int currentValue;
    public int CurrentValue
    {
        get { return currentValue; }
        set 
        {
            if (currentValue == value)
            {
                return;
            }

            currentValue = value;
            SetLighPoints();
        }
    }

    private int nextValue;
    public int NextValue
    {
        get { return nextValue; }
        set 
        {
            if (value == nextValue)
            {
                return;
            }

            nextValue = value;
            SetNextTipPointPosition();
        }
    }

    private Timer timer;

    private bool isHidden = true;

    private GameObject nextTipPointObj;
    private List<GameObject> lighPointObjs;
    private List<GameObject> grayBgPointObjs;

    /// <summary>
    /// Every point starts hidden, matching the default of zero for all three values.
    /// </summary>
    void Awake()
    {
        timer = new Timer(twinkleDuration, false);

        nextTipPointObj = nextTipPoint.gameObject;

        lighPointObjs = new List<GameObject>();
        foreach (RectTransform rect in lighPoints)
        {
            lighPointObjs.Add(rect.gameObject);
            rect.gameObject.SetActive(false);
        }

        grayBgPointObjs = new List<GameObject>();
        foreach (RectTransform rect in grayBgPoints)
        {
            grayBgPointObjs.Add(rect.gameObject);
            rect.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (nextValue == currentValue)
        {
            if (nextTipPointObj.activeInHierarchy)
            {
                nextTipPointObj.SetActive(false);
            }
            return;
        }
        // Each end of the timer flips the marker, so one on-off cycle takes two timer runs.
        timer.Update();
        if (timer.IsEnd)
        {
            timer.Reset();

            if (isHidden)
            {
                nextTipPointObj.SetActive(true);
                isHidden = false;
            }
            else
            {
                nextTipPointObj.SetActive(false);
                isHidden = true;
            }
        }
    }

    void SetNextTipPointPosition()
    {
        // nextValue is 1-based: 3 places the marker inside grayBgPoints[2] as its first child,
        // behind that slot's contents, with offsets copied from lighPoints[2] so it covers the lit
        // point's area.
        if(nextValue > grayBgPoints.Count)
        {
            return;
        }

        if(nextValue == currentValue)
        {
            nextTipPointObj.SetActive(false);
            return;
        }

        nextTipPointObj.SetActive(true);

        RectTransform grayBgRect = grayBgPoints[nextValue-1];

        nextTipPoint.SetParent(grayBgRect, false);
        nextTipPoint.SetAsFirstSibling();

        RectTransform lighRect = lighPoints[nextValue - 1];

        nextTipPoint.offsetMax = lighRect.offsetMax;
        nextTipPoint.offsetMin = lighRect.offsetMin;
    }

    void SetLighPoints()
    {
        // An out-of-range value, negative or above the number of lit points, leaves the points
        // unchanged.
        if(currentValue > lighPointObjs.Count || currentValue < 0)
        {
            return;
        }
        if(nextValue == currentValue)
        {
            nextTipPointObj.SetActive(false);
        }
        // E.g. currentValue 2 with five points lights indices 0 and 1 and hides 2 to 4.
        for (int i = 0; i < lighPointObjs.Count; i++)
        {
            if(i< currentValue && lighPointObjs[i] != null)
            {
                lighPointObjs[i].SetActive(true);
            }
            else
            {
                lighPointObjs[i].SetActive(false);
            }
        }
    }

    void SetMaxValuePoint()
    {
        // A max above the number of gray slots is ignored; otherwise the first maxValue slots
        // show.
        if (maxValue > grayBgPointObjs.Count)
        {
            return;
        }

        for (int i = 0; i < grayBgPointObjs.Count; i++)
        {
            if (i < maxValue)
            {
                grayBgPointObjs[i].SetActive(true);
            }
            else
            {
                grayBgPointObjs[i].SetActive(false);
            }
        }
    }
}
