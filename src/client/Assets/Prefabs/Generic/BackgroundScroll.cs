/*
 * Moves each configured background layer sideways by its own speed every frame and gives the
 * layers a main-camera frustum test for deciding when a segment has left view.
 */
using UnityEngine;

public class BackgroundScroll : MonoBehaviour {
    [System.Serializable]
    public class LayerItem
    {
        public BackgroundLayer layer;
        public float speed;
    }

    public LayerItem[] layers;

    Plane[] planes;
    Camera mainCamera;
    Vector3 startPosition;

    void Awake ()
    {
        GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
        if (go)
        {
            mainCamera = go.GetComponent<Camera>();
        }

        // The planes are taken once here, so later camera moves or zoom do not reach the
        // visibility tests.
        planes = GeometryUtility.CalculateFrustumPlanes(mainCamera);

        foreach (var v in layers)
        {
            v.layer.IsVisible = IsVisible;
        }
    }
	
	void LateUpdate ()
    {


        foreach (var v in layers)
        {
            float distance = v.speed * Time.deltaTime;
            Vector3 cameraOffset = new Vector3(distance, 0, 0);

            v.layer.Scroll(cameraOffset);
        }
    }

    bool IsVisible(Bounds bounds)
    {
        return GeometryUtility.TestPlanesAABB(planes, bounds);
    }
}
