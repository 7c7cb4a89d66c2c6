/*
 * On a trigger entry from a collider whose tag is listed, sends a cloned DamageArgs as a Damage
 * message to the collider's rigidbody, or to the collider itself when it has none, then raises
 * DamageEvent. SetEnable toggles the zone, and gizmos outline its box collider.
 */
using System;
using UnityEngine;

public class DamageZone : MonoBehaviour
{
	[Tag]
	public string[] targetTags;
	public DamageArgs damage;
	public bool showGizmos;
	public bool enableDebug;
	new Rigidbody rigidbody;

	void Awake()
	{
		rigidbody = GetComponent<Rigidbody>();
	}

	void OnTriggerEnter(Collider other)
	{
		if (!Tag.CheckTag(other, targetTags))
		{
			return;
		}

		if (enableDebug)
		{
			Debug.Log("DamageZone OnTriggerEnter " + other.name, other.gameObject);
		}

		// Cloning keeps receivers that change the args from altering this zone's shared template.
		var dg = damage.Clone();
		if (other.attachedRigidbody)
		{
			other.attachedRigidbody.SendMessage("Damage", dg, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			other.SendMessage("Damage", dg, SendMessageOptions.DontRequireReceiver);
		}
		if (DamageEvent != null)
		{
			DamageEvent(other);
		}
	}

	public event Action<Collider> DamageEvent;

	public void SetEnable(bool enable)
	{
		if (enable)
		{
			gameObject.SetActive(true);
			rigidbody.WakeUp();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void OnDrawGizmos()
	{
		if (!showGizmos)
		{
			return;
		}

		var bc = GetComponent<BoxCollider>();
		if(bc != null)
		{
			Gizmos.color = Color.red;
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.DrawWireCube(bc.center, bc.size);
		}
	}
}
