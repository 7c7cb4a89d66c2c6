/*
 * Main-code entry point for clipboard and channel queries. It delegates each query to the Android
 * bridge and also derives a numeric version code from the application version.
 */
using System;
using Gravity.Platform.Android;
using UnityEngine;

namespace Gravity.Platform
{

    public class SystemUtility
    {

        /// <summary>
        /// Never set here, so logging stays off.
        /// </summary>
        private bool enableDebug;

        private ISystemUtility systemUtility;

        private SystemUtility()
        {
            systemUtility = AndroidUtility.Instance;
        }

        /// <summary>
        /// Static initialization of the nested class defers building the instance, and with it the
        /// Android bridge GameObject, until Instance is first read.
        /// </summary>
        private class Nested
        {
            internal static readonly SystemUtility instance = new SystemUtility();
        }

        public static SystemUtility Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        public void SetClipboard(string text)
        {
            if (enableDebug)
            {
                Debug.LogFormat("SetClipboard, text={0}", text);
            }
            systemUtility.SetClipboard(text);
        }

        public void GetClipboard(Action<string> callback)
        {
            if (enableDebug)
            {
                Debug.LogFormat("GetClipboard, callback={0}", callback);
            }
            systemUtility.GetClipboard(callback);
        }
        
        public string GetChannelID()
        {
            var result = systemUtility.GetChannelID();
            if (enableDebug)
            {
                Debug.LogFormat("GetChannelID: {0}", result);
            }
            return result;
        }

        /// <summary>
        /// Expects exactly three dot-separated integers: "1.2.3" gives 10203 and "2.10.0" gives
        /// 21000. An empty version or a different part count gives 0, and a non-numeric part makes
        /// int.Parse throw. Second or third parts above 99 spill into the next digit group.
        /// </summary>
        public int GetVersionCode()
        {
            var versionName = Application.version;

            if(string.IsNullOrEmpty(versionName))
            {
                return 0;
            }

            var array = versionName.Split('.');
            if(array.Length != 3)
            {
                return 0;
            }

            var a = int.Parse(array[0]);
            var b = int.Parse(array[1]);
            var c = int.Parse(array[2]);

            var result = a * 10000 + b * 100 + c;
            return result;
        }
    }
}
