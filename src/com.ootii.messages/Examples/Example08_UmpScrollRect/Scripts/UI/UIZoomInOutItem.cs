/*
 * Plays a one-shot scale pulse each time the object is enabled. localScale is pulled toward
 * maxScale for zoomInTime seconds, eased because each step starts from the current scale. It is
 * then interpolated linearly from maxScale back to one over zoomOutTime.
 */
using UnityEngine;

public class UIZoomInOutItem : MonoBehaviour
{
    public float zoomInTime = 0.5f;

    public float zoomOutTime = 0.5f;

    public Vector3 maxScale;

    private bool canStart;

    private float zoomIntimer;

    private float zoomOutTimer;

    void OnEnable()
    {
        canStart = true;
        zoomIntimer = 0.0f;
        zoomOutTimer = 0.0f;
    }

    void Update()
    {
        if (!canStart)
        {
            return;
        }

        if (zoomIntimer < zoomInTime)
        {
            zoomIntimer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(transform.localScale, maxScale, zoomIntimer / zoomInTime);
        }
        else if (zoomOutTimer < zoomOutTime)
        {
            zoomOutTimer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(maxScale, Vector3.one, zoomOutTimer / zoomOutTime);
        }
        else
        {
            // Stops after both phases and stays idle until the next enable.
            canStart = false;
        }
    }

}
