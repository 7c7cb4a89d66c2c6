/*
 * Suppresses double taps for a set time: DisableDoubleTap starts a countdown that Update, called
 * each frame, runs down until taps are valid again.
 */
using UnityEngine;

public class PlayerInputExtention
{
	bool disableDoubleTap;
	float disableTapDuration;

	public void Update()
	{
		if ( !disableDoubleTap ) return;

		disableTapDuration -= Time.deltaTime;
		if ( disableTapDuration < 0 ) disableDoubleTap = false;
	}

	public void DisableDoubleTap( float duration )
	{
		disableDoubleTap = true;
		disableTapDuration = duration;
	}

	public bool IsDoubleTapValid()
	{
		return !disableDoubleTap;
	}
}
