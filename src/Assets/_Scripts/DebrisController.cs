using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each direct child with a renderer becomes a fragment. It flies for duration seconds, then the
/// whole object is destroyed.
/// </summary>
public class DebrisController : MonoBehaviour {
    /// Base angle of all fragments spreading
    public float angle;
    /// Angle type of random
    public float angleRandom = 20;
    /// Base linear speed of all fragments spreading
    public float linearSpeed = 2;
    /// Linear speed type of random
    public float linearSpeedRandom = 0.5f;
    /// Base rotation speed of all fragments spreading
    public float rotationSpeed = 90;
    /// Rotation speed type of random
    public float rotationSpeedRandom = 25;
    /// Color of fragments at first
    public Color startColor = Color.white;
    /// Color of fragments at last
    public Color endColor = Color.white;
    /// The duration of spreading animation
    public float duration = 2f;
    /// Keeping all fragments faced to billboard
    public bool useBillboardRotation;
    /// Change scale of all fragments
    public bool enableScale;
    /// The changing pattern of scale
    public AnimationCurve scaleCurve;
    public float scaleFactor;
    public float scaleOffset;
    /// The aacceleration velocity of spreading
    public Vector3 acceleration;

    /// Cache info of fragments
    private List<Fragment> fragmentList;

    private float timer;

    /// The simulating information of each fragment
    private class Fragment {
        public Vector3 velocity;
        public Vector3 rotationAxis;
        public float rotationSpeed;
        public Transform node;
        public Vector3 srcPosition;
        public Vector3 srcScale;
        public Quaternion srcRotation;
        public Material material;
    }

    void Awake() {
        fragmentList = new List<Fragment>();
        // Only direct children are iterated. The renderer is searched in each child's subtree, and
        // children without one are skipped.
        foreach (Transform childNode in transform) {
            Renderer renderer = childNode.GetComponentInChildren<Renderer>();
            if (renderer == null) {
                Debug.LogWarning("No renderer");
                continue;
            }

            Fragment fragment = new Fragment();
            fragment.node = childNode;
            // Renderer.material gives a per-renderer copy, so colour changes affect only this
            // fragment.
            fragment.material = renderer.material;
            // The starting pose is kept so Explode can reset the fragment before launching it
            // again.
            fragment.srcPosition = childNode.transform.localPosition;
            fragment.srcRotation = childNode.transform.localRotation;
            fragment.srcScale = childNode.transform.localScale;

            fragmentList.Add(fragment);
        }

        Init();
    }

    private void Init() {
        timer = 0f;
        Explode();
    }

    void Update() {
        // Runs from 0 toward 1. Color.Lerp clamps past the end. For example, timer 1 with duration
        // 2 gives 0.5.
        float lerp = timer / duration;

        foreach (var fragment in fragmentList) {
            // Velocity is updated before position, so acceleration affects the same frame's move.
            fragment.velocity += acceleration * Time.deltaTime;
            Vector3 delta = fragment.velocity * Time.deltaTime;
            // The move is applied in world space, while the reset in Explode uses local space.
            fragment.node.transform.position += delta;

            fragment.node.transform.Rotate(fragment.rotationAxis, fragment.rotationSpeed * Time.deltaTime);

            fragment.material.color = Color.Lerp(startColor, endColor, lerp);

            if (enableScale) {
                // The curve scales the source scale, and the offset adds uniformly. For example,
                // curve 0.5, factor 2, source 1 and offset 0.1 give 1.1.
                Vector3 scale = scaleCurve.Evaluate(lerp) * scaleFactor * fragment.srcScale + Vector3.one * scaleOffset;
                fragment.node.transform.localScale = scale;
            }
        }

        // The timer advances after applying, so the first frame uses lerp 0.
        timer += Time.deltaTime;
        if (timer > duration) {
            Destroy(gameObject);
        }
    }

    public void Explode() {
        foreach (var fragment in fragmentList) {
            float linearSpeedFactor = linearSpeed + Random.Range(-linearSpeedRandom, linearSpeedRandom);
            float angleFactor = angle + Random.Range(-angleRandom, angleRandom);
            // Rotating about z keeps the launch direction in the XY plane, measured from +x. An
            // angle of 90 points up.
            Quaternion angleQuaternion = Quaternion.Euler(0, 0, angleFactor);

            Vector3 velocityDir = angleQuaternion * Vector3.right;
            fragment.velocity = velocityDir * linearSpeedFactor;

            if (useBillboardRotation) {
                // Billboard fragments spin only about z, so they stay facing the same plane.
                fragment.rotationAxis = Vector3.forward;
            } else {
                fragment.rotationAxis = Random.onUnitSphere;
            }

            fragment.rotationSpeed = rotationSpeed + Random.Range(-rotationSpeedRandom, rotationSpeedRandom);

            // Resets the pose so Explode can be replayed on the same fragments.
            fragment.node.localPosition = fragment.srcPosition;
            fragment.node.localRotation = fragment.srcRotation;
            fragment.node.localScale = fragment.srcScale;
        }
    }
}
