/*
 * Bridges clipboard and channel queries to a Java helper on Android. The lazily created singleton
 * builds its own persistent GameObject. Awake looks up the Java helper and the current Unity
 * activity, then fills a table that maps message names to C# handlers. Requests go out through
 * SendToJava. Replies arrive as JSON in NotifyCallback, which picks a handler by the message's
 * method name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.Platform.Android
{
    public class AndroidUtility : MonoBehaviour, ISystemUtility
    {

        private const string JavaClassName = "com.welsato.ixvovia.AndroidUtility";

        private AndroidJavaClass javaClass;
        private AndroidJavaObject javaObject;
        private AndroidJavaObject mainActivity;

        private Action<string> getClipboardCallback;

        private Dictionary<string, Action<string>> messageHandlers;

        private bool enableDebug = true;

        private static AndroidUtility instance;

        public static AndroidUtility Instance
        {
            get
            {
                if (!instance)
                {
                    instance = CreateInstance();
                }
                return instance;
            }
        }

        /// <summary>
        /// AddComponent runs Awake immediately, so the Java objects are ready when Instance
        /// returns.
        /// </summary>
        private static AndroidUtility CreateInstance()
        {
            GameObject gameObject = new GameObject("AndroidUtility");
            var instance = gameObject.AddComponent<AndroidUtility>();
            return instance;
        }

        private void Awake()
        {
            if (enableDebug)
            {
                Debug.Log("Created AndroidUtility");
            }

            // Attaches the calling thread to the JVM before any JNI call is made.
            AndroidJNI.AttachCurrentThread();

            javaClass = new AndroidJavaClass(JavaClassName);
            javaObject = javaClass.CallStatic<AndroidJavaObject>("GetInstance");

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                mainActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }

            messageHandlers = new Dictionary<string, Action<string>>();
            BIND(OnGetClipboard);

            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Keys the handler by its C# method name, so incoming messages must carry exactly that
        /// name. Registering the same name twice throws.
        /// </summary>
        private void BIND(Action<string> handler)
        {
            messageHandlers.Add(handler.Method.Name, handler);
        }

        /// <summary>
        /// With runOnUiThread the call is posted to the Android UI thread and runs later. The try
        /// block then only catches failures while posting, not those inside the Java method.
        /// </summary>
        private void SendToJava(string methodName, bool runOnUiThread, params object[] args)
        {
            try
            {
                if (runOnUiThread)
                {
                    mainActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate
                    {
                        javaObject.Call(methodName, args);
                    }));
                }
                else
                {
                    javaObject.Call(methodName, args);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void NotifyCallback(string json)
        {
            var message = Gravity.IxvoVia.JsonExtension.FromJson<JavaMessage>(json);
            Action<string> callback;
            if (messageHandlers.TryGetValue(message.method, out callback))
            {
                callback(message.args);
            }
            else if (enableDebug)
            {
                Debug.LogWarningFormat("Unhandled message, method={0}, args={1}", message.method, message.args);
            }
        }

        private void OnGetClipboard(string text)
        {
            if (getClipboardCallback != null)
            {
                getClipboardCallback(text);
                getClipboardCallback = null;
            }
        }

        public void SetClipboard(string text)
        {
            SendToJava("SetClipboard", true, "IxvoVia", text);
        }

        /// <summary>
        /// Only one request is tracked. A second call before the reply replaces the first callback,
        /// and the reply is delivered once and then cleared.
        /// </summary>
        public void GetClipboard(Action<string> callback)
        {
            getClipboardCallback = callback;
            SendToJava("GetClipboard", true);
        }

        /// <summary>
        /// This is a synchronous JNI call on the caller's thread.
        /// </summary>
        public string GetChannelID()
        {
            var channelID = javaObject.Call<string>("GetChannelID");
            return channelID;
        }

    }
}
