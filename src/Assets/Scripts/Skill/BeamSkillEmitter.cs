/*
 * Holds, for one pet model, the point its beam root attaches to, whether it drifts left on escape,
 * and its trail object.
 */
using UnityEngine;

public class BeamSkillEmitter : MonoBehaviour
{
    public Transform emitterPoint;

    public bool isLeft = false;

    public GameObject trailRender;
}
