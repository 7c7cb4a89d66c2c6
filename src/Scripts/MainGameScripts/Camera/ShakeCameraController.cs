/*
 * Jitters the camera pivot's local x and y each LateUpdate by a random offset up to factor, fading
 * linearly to zero over duration when needAttenuation is set. The saved local position is restored
 * on disable.
 */
using UnityEngine;

public class ShakeCameraController : BaseCameraEffect
{
	public bool needAttenuation = false;
	public float factor;

	private Transform cameraTransform;
	private Vector2 shakeOffset = Vector2.zero;
	private Vector3 originalPosition;

	protected override void EffectOnEnable()
	{
		cameraTransform = cameraPivot.transform;
		originalPosition = cameraTransform.localPosition;
	}

	protected override void EffectOnDisable()
	{
		cameraTransform.localPosition = originalPosition;
	}

	protected override void EffectOnLateUpdate()
	{
		var f = factor;
		if(needAttenuation){
			f = Mathf.Lerp(factor, 0f, timer / duration);
		}

		timer += Time.unscaledDeltaTime;

		// The Vector3 is narrowed to a Vector2, so z never shakes.
		shakeOffset = Random.insideUnitSphere * f;

		cameraTransform.localPosition = new Vector3(originalPosition.x + shakeOffset.x, originalPosition.y + shakeOffset.y, originalPosition.z);
	}
}
