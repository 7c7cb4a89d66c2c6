/*
 * Each time this is enabled, it moves resetObj back to resetPosition's world position at unit
 * scale, activates it, and reactivates needResetHiddenObj.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISpringMoveResetTargetPosition : MonoBehaviour
{
    public RectTransform resetPosition;
    public RectTransform resetObj;
    public GameObject needResetHiddenObj;

    void OnEnable()
    {
        if (resetObj != null)
        {
            resetObj.position = resetPosition.position;
            resetObj.localScale = Vector3.one;
            resetObj.gameObject.SetActive(true);
        }
        if(needResetHiddenObj != null)
        {
            needResetHiddenObj.SetActive(true);
        }
    }
}
