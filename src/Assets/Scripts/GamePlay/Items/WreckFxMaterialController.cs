/*
 * Replaces the material of one assigned particle system renderer.
 */
using UnityEngine;

public class WreckFxMaterialController : MonoBehaviour {

	public ParticleSystemRenderer materialOwner;

	public void SetMaterial (Material material) {
		materialOwner.material = material;
	}

}
