/*
 * Raycasts straight down to place a shadow object on the ground. It shrinks the shadow toward
 * minScale as height grows and hides it when nothing is hit; staticShadow limits these updates to
 * Start and OnEnable.
 */
using UnityEngine;

public class OpaqueShadow : MonoBehaviour {
	public Transform shadow;
	public Vector3 offset;

	public bool staticShadow;
	public Vector3 minScale = Vector3.zero;
	public Vector3 maxScale = Vector3.one;
	public float maxDistance = 10;

	public LayerMask layerMask = -1;

	private RaycastHit hitInfo = new RaycastHit();

	void Start(){
		// maxScale is replaced by the shadow's authored scale. OnEnable runs before Start, so a
		// static shadow's first placement still uses the serialized value.
		maxScale = this.shadow.transform.localScale;

		if(!staticShadow) return;
		UpdateShadow();
	}

	void OnEnable(){
		if(!staticShadow) return;
		UpdateShadow();
	}

	void LateUpdate(){
		if(staticShadow) return;

		UpdateShadow();
	}

	void UpdateShadow(){
		bool success = Physics.Raycast (this.transform.position, Vector3.down, out hitInfo, maxDistance, layerMask);
		if(success){
			Vector3 position = transform.position + Vector3.down * hitInfo.distance;
			position += offset;
			shadow.transform.position = position;
			// Example: a maxDistance of 10 and a hit at 5 give 0.5, halfway between maxScale and
			// minScale.
			float maxDistanceFactor = Mathf.Clamp01(hitInfo.distance / maxDistance);
			shadow.transform.localScale = Vector3.Lerp(maxScale, minScale, maxDistanceFactor);
			if(!shadow.gameObject.activeSelf){
				shadow.gameObject.SetActive(true);
			}

		}else{
			if(shadow.gameObject.activeSelf){
				shadow.gameObject.SetActive(false);
			}
		}
	}
}
