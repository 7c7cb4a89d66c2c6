/*
 * JSON message from Java that AndroidUtility.NotifyCallback dispatches by method.
 */
using UnityEngine;

namespace Gravity.Platform
{
    public class JavaMessage
    {
        public string method;
        public string args;
    }

}
