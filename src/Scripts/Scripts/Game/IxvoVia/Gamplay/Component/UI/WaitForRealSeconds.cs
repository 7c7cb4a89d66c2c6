/*
 * A coroutine wait that yields until the given number of real seconds have passed. It uses
 * realtimeSinceStartup, so Time.timeScale, including 0, does not stretch the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.IxvoVia
{
    public class WaitForRealSeconds : IEnumerator
    {
        private float end;

        public object Current{ get {return null;}}

        public WaitForRealSeconds( float seconds )
        {
            end = Time.realtimeSinceStartup + seconds;
        }

        public bool MoveNext()
        {
			// A zero or negative duration makes this false on the first check, so the wait ends
			// immediately.
			return ( Time.realtimeSinceStartup < end );
        }

        public void Reset()
        {
        }
    }
}
