/*
 * Steers this object toward target along a curve, one step per frame, until it comes within 0.5
 * units. The pitch is eased from 42 degrees toward zero as the remaining distance shrinks.
 */
using UnityEngine;
using System.Collections;

public class MoveCurve : MonoBehaviour
{
	public GameObject target;
	public float speed = 10;
	private float distanceToTarget = 0;
	bool move = true;

	public void Move()
	{
		// The distance at launch is the reference for easing the curve, so Move must be called
		// after placing the object.
		distanceToTarget = Vector3.Distance(transform.position, target.transform.position);
		StartCoroutine(StartShoot());
	}

	IEnumerator StartShoot()
	{
		while (move)
		{
			// The aim point sits 0.5 below the target, but the stop check below uses the target's
			// own position.
			Vector3 targetPos = target.transform.position - new Vector3(0,0.5f,0);
		
			transform.LookAt(targetPos);
			// At launch the ratio is 1, giving 45 degrees, which is clamped to -42 pitch. Halfway
			// there, it is 0.5 and gives 22.5. Farther than the starting distance, it stays at 45.
			float angle = Mathf.Min(1, Vector3.Distance(transform.position, targetPos) / distanceToTarget) * 45;
			transform.rotation *= Quaternion.Euler(Mathf.Clamp(-angle, -42, 42), 0, 0);
		
			float currentDist = Vector3.Distance(transform.position, target.transform.position);
			if (currentDist < 0.5f)
			{
				move = false;
		
			}
			// The step never exceeds the remaining distance, so the object does not overshoot; it
			// still moves on the frame it stops.
			transform.Translate(Vector3.forward * Mathf.Min(speed * Time.deltaTime, currentDist));
			yield return null;
		}
	}
}
