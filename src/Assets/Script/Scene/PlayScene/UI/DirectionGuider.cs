/*
 * Shows an on-screen arrow toward a target that is off screen. StartSearch sets a delay of
 * delayTime seconds. After it, Update takes targets one at a time from the queue that
 * SetDirectionTarget fills. While the current target's renderer bounds are inside the camera
 * frustum, the arrow is hidden and that target is dropped. Otherwise the arrow is placed where the
 * line from target to source crosses a plane just in front of the camera. EndSearch stops the
 * search and hides the arrow.
 */
using System.Collections.Generic;
using UnityEngine;

public class DirectionGuider : MonoBehaviour
{
    public RectTransform rectTransform;
    public Camera cameraInstance;
    public Transform mTarget;
    public Transform source;
    public float height = 10f;
    public float distanceOffset = 1f;
    public float delayTime = 2f;

    private bool enableTargetSearch;
    private bool prepare;
    private float timer;

    private Queue<Transform> targetQueue;
    private static DirectionGuider instance;

    public static DirectionGuider Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<DirectionGuider>();
            }
            return instance;
        }
    }

    private void OnDisable()
    {
        instance = null;
    }

    public void StartSearch()
    {
        prepare = true;
        timer = delayTime;
    }

    public void EndSearch()
    {
        enableTargetSearch = false;

        if (rectTransform)
        {
            rectTransform.gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        // Needs an object tagged MainCamera with a Camera, and replaces any camera set in the
        // inspector.
        var taggedObject = GameObject.FindGameObjectWithTag("MainCamera");
        cameraInstance = taggedObject.GetComponent<Camera>();
        // Uses the player's transform when a player exists, and otherwise keeps the source set in
        // the inspector.
        source = PlayerController.Instance ? PlayerController.Instance.transform : source;

        if (rectTransform)
        {
            rectTransform.gameObject.SetActive(false);
        }

        targetQueue = new Queue<Transform>();
    }

    public void SetDirectionTarget(Transform target)
    {
        targetQueue.Enqueue(target);
    }

    private void Update()
    {
        // Counts down only while not yet searching; with delayTime 2, the arrow can appear about
        // two seconds after StartSearch.
        if (prepare && !enableTargetSearch)
        {
            timer -= Time.deltaTime;

            if (timer < 0f)
            {
                prepare = false;
                enableTargetSearch = true;
            }
        }

        if (!enableTargetSearch)
            return;

        if (cameraInstance == null || rectTransform == null)
            return;

        // The current target is kept until it becomes visible, and queued targets wait behind it.
        if (mTarget == null && targetQueue.Count > 0)
        {
            mTarget = targetQueue.Dequeue();
        }
        else if (mTarget == null)
            return;

        // check target in camera frustum
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cameraInstance);
        // Uses the first Renderer under the target, inactive ones included, so the target must
        // have one.
        Bounds bounds = mTarget.GetComponentInChildren<Renderer>(true).bounds;

        // target visible: hide guider
        if (GeometryUtility.TestPlanesAABB(planes, bounds))
        {
            mTarget = null;
            rectTransform.gameObject.SetActive(false);
            return;
        }

        if (!rectTransform.gameObject.activeInHierarchy)
        {
            rectTransform.gameObject.SetActive(true);
        }

        // calculate position
        Ray ray_to_target = new Ray(mTarget.transform.position, source.position - mTarget.transform.position);
        float distance;
        Vector3 targetPoint = Vector3.zero;
        // The plane faces the camera's forward direction through a point distanceOffset units
        // ahead of the camera; the ray runs from the target toward the source.
        Plane plane = new Plane(cameraInstance.transform.forward, (cameraInstance.transform.TransformPoint(new Vector3(0, 0, distanceOffset))));

        // Raycast fails when the ray points away from the plane or runs parallel to it, and the
        // arrow then keeps its last position.
        if (plane.Raycast(ray_to_target, out distance))
        {
            targetPoint = ray_to_target.GetPoint(distance);
            Vector3 screen_point = cameraInstance.WorldToScreenPoint(targetPoint);
            // Only the horizontal screen position follows the target; the arrow is fixed at a
            // screen y of height pixels, and z is set to zero.
            screen_point.y = height;
            screen_point.z = 0;
            rectTransform.position = screen_point;
        }
    }
}
