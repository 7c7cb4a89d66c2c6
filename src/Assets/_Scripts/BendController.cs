using UnityEngine;

/// <summary>
/// Feeds the bend parameters to global shader variables and repeats the same bend on the CPU for
/// points.
/// </summary>
public class BendController : MonoBehaviour {
    /// Scale factor applied to shader bend size
    private const float BendSizeScale = 0.001f;

    /// Expanded size of each bend direction
    ///
    /// The element of vector means the maximum distance of bend in each direction (forward, up, left, etc).
    public Vector2 bendSize;

    /// The start distance to bend in each direction
    public Vector2 bendBias;

    /// Center of bending
    public Transform pivotPoint;

    /// Cache shader uniform ids
    private int bendSizeID;
    private int bendBiasID;
    private int pivotPositionID;

    /// Cache last state for optimization
    private Vector2 lastBendSize;
    private Vector2 lastBendBias;
    private Vector3 lastPivotPosition;

    /// The position of bend center
    public Vector3 PivotPosition {
        get {
            if (pivotPoint != null) {
                return pivotPoint.position;
            } else {
                return Vector3.zero;
            }
        }
    }

    /// Update shader uniform variables in current frame
    public void UpdateShader() {
        Vector3 pivotPosition = PivotPosition;
        // Only values that changed since the last call are uploaded. This relies on the ids loaded
        // by EnableBend or DisableBend.
        if (pivotPosition != lastPivotPosition) {
            Shader.SetGlobalVector(pivotPositionID, pivotPosition);
        }

        if (bendSize != lastBendSize) {
            Shader.SetGlobalVector(bendSizeID, bendSize * BendSizeScale);
        }

        // Negative bias is clamped to zero and written back to the field before it is compared and
        // uploaded.
        bendBias = Vector3.Max(Vector3.zero, bendBias);
        if (bendBias != lastBendBias) {
            Shader.SetGlobalVector(bendBiasID, bendBias);
        }

        // The cache is updated only after all comparisons.
        lastBendBias = bendBias;
        lastBendSize = bendSize;
        lastPivotPosition = pivotPosition;
    }

    /// Reload all shader uniform ids
    private void LoadID() {
        bendSizeID = Shader.PropertyToID("_G_BendSize");
        bendBiasID = Shader.PropertyToID("_G_BendBias");
        pivotPositionID = Shader.PropertyToID("_G_PivotPosition");
    }

    /// Enable bend in scene
    public void EnableBend() {
        // The ids are loaded first because every upload below needs them. All values are sent
        // unconditionally.
        LoadID();
        Shader.SetGlobalVector(pivotPositionID, PivotPosition);
        Shader.SetGlobalVector(bendSizeID, bendSize * BendSizeScale);
        Shader.SetGlobalVector(bendBiasID, bendBias);
    }

    /// Disable bend and reset all shader uniform variables
    public void DisableBend() {
        LoadID();
        Shader.SetGlobalVector(pivotPositionID, Vector3.zero);
        Shader.SetGlobalVector(bendSizeID, Vector3.zero);
        Shader.SetGlobalVector(bendBiasID, Vector3.zero);
    }

    /// Transform point by bending
    public Vector3 TransformPoint(Vector3 point) {
        Vector3 offset = point - PivotPosition;
        // Bending starts only past the bias distance along z and grows quadratically. For example,
        // bendSize.x 2, offset.z 30 and bias.x 10 give 20², so x shifts by 2·0.001·400 = 0.8.
        var ahead = Mathf.Max(0f, offset.z - bendBias.x);
        // The vertical bend is also driven by z, using its own bias.
        var up = Mathf.Max(0f, offset.z - bendBias.y);

        float aheadSquare = ahead * ahead;
        float upSquare = up * up;

        // The two-argument Vector3 leaves z at zero, so depth is never shifted.
        Vector3 newPoint = point + new Vector3(bendSize.x * BendSizeScale * aheadSquare, bendSize.y * BendSizeScale * upSquare);
        return newPoint;
    }
}
