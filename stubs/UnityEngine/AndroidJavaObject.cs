// Stand-in for the Unity engine's AndroidJavaObject (a Java object on Android). There is no Android here:
// every call does nothing and answers with a default (an object answer is another such blank object).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Blank<T>();
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Blank<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Blank<T>();
        }

        public void Dispose()
        {
        }

        internal static T Blank<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject();
            }
            return default(T);
        }
    }
}
