/*
 * Each time it is enabled, moves this object from a start position to the target's position over
 * duration seconds, then hides it if isDisappear is set.
 */
using UnityEngine;

public class UIMoveToTargetPosition : MonoBehaviour {

    public RectTransform target;

    public float duration;

    public bool isDisappear = true;

    public bool isNeedReset;

    private float timer;

    private bool isCanMove = false;

    private Vector3 origianlPosition;
    private Vector3 endPosition;

    void OnEnable()
    {
        isCanMove = true;
        timer = 0;

        // Without isNeedReset the start is wherever the object is at enable; with it, Start
        // captures the first position once, and the object returns there after each move.
        if (!isNeedReset)
        {
            origianlPosition = transform.position;
        }
        endPosition = target.transform.position;
    }

    void Start()
    {
        if (isNeedReset)
        {
            origianlPosition = transform.position;
        }
    }

    void Update()
    {
        if (!isCanMove)
        {
            return;
        }
        timer += Time.deltaTime;

        transform.position = Vector3.Lerp(origianlPosition, endPosition, timer / duration);

        if (timer > duration)
        {
            if (isNeedReset)
            {
                transform.position = origianlPosition;
            }
            gameObject.SetActive(!isDisappear);
            isCanMove = false;
        }
    }
}
