/*
 * Draws a skydome mesh for this camera only, just before it culls. The mesh is placed at an offset
 * in the camera's local space, with a fixed world rotation and uniform scale. The component
 * disables itself if the mesh or material is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class SkydomeRenderer : MonoBehaviour {
    public float scale = 1f;
    public Mesh skydomeMesh;
    public Material skydomeMaterial;
    public Vector3 offset;
    [Rotation]
    public Quaternion rotation;
    public LayerMask layer;

    private Camera camera;

    void OnEnable() {
        camera = GetComponent<Camera>();

        bool bad = false;
        if(skydomeMesh == null) {
            Debug.LogWarning("No mesh", this);
            bad = true;
        }
        if (skydomeMaterial == null) {
            Debug.LogWarning("No material", this);
            bad = true;
        }

        if(bad) {
            enabled = false;
        }
    }

    void OnPreCull() {
        Vector3 position = transform.TransformPoint(offset);
        Matrix4x4 trs = Matrix4x4.TRS(position, rotation, Vector3.one * scale);
        // Draws sub-mesh 0 with no property block; the mesh neither casts nor receives shadows.
        Graphics.DrawMesh(skydomeMesh, trs, skydomeMaterial, LayerIndex(layer), camera, 0, null, false, false);
    }

    /// <summary>
    /// Returns the lowest set bit of the mask, or 0 if the mask is empty. Example: the value 20
    /// (bits 2 and 4) gives 2.
    /// </summary>
    private static int LayerIndex(LayerMask mask) {
        int v = mask.value;
        for (int i = 0; i < 32; i++) {
            if ((v & (1 << i)) != 0) return i;
        }
        return 0;
    }
}
