// Stand-in for the Unity engine (UnityEngine): the Android Java bridge, answering as the app's Android side
// (com.unity3d.player.UnityPlayer.currentActivity) does: reward videos, analytics events and their maps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        readonly List<KeyValuePair<object, object>> entries = new List<KeyValuePair<object, object>>(); // a java.util.HashMap's pairs
        bool disposed;

        /// <summary>
        /// The arguments are ignored and no Java object is created, unlike Unity, where this
        /// constructor builds a new instance of the named Java class with them.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Dispose() => disposed = true;

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        object Invoke(string method, object[] args)
        {
            if (disposed) throw new ObjectDisposedException(className);
            switch (className + "." + method)
            {
                case "com.unity3d.player.UnityPlayerActivity.unityShowAd":
                    // The video answers on the next frame: "placement|0" when watched, "placement|1" when skipped.
                    string placement = (string)args[0], receiver = (string)args[1], callback = (string)args[2];
                    // Whether a video counts as watched or skipped comes only from
                    // Host.SkipVideos, so no video is ever shown.
                    string result = Host.SkipVideos ? "1" : "0";
                    Host.NextFrame(() => GameObject.Find(receiver)?.SendMessage(callback, placement + "|" + result));
                    return null;
                case "com.unity3d.player.UnityPlayerActivity.unityLogEvent":
                    string value = args.Length > 1 ? args[1] is AndroidJavaObject map ? map.MapText() : args[1] as string : "";
                    Console.WriteLine("[Analytics] " + args[0] + (string.IsNullOrEmpty(value) ? "" : " " + value));
                    return null;
                case "com.unity3d.player.UnityPlayerActivity.unityLogEventMap":
                    return new AndroidJavaObject("java.util.HashMap");
                case "java.util.HashMap.put":
                    int at = entries.FindIndex(e => Equals(e.Key, args[0]));
                    object old = at < 0 ? null : entries[at].Value;
                    if (at < 0) entries.Add(new KeyValuePair<object, object>(args[0], args[1]));
                    else entries[at] = new KeyValuePair<object, object>(args[0], args[1]);
                    return old;
            }
            // Unity throws AndroidJavaException when a method is missing; this stub throws a plain
            // Exception carrying a similar message.
            throw new Exception("java.lang.NoSuchMethodError: no method with name='" + method + "' in class " + className);
        }

        string MapText() => "{" + string.Join(", ", entries.Select(e => e.Key + "=" + e.Value)) + "}";
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            throw new Exception("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + className);
        }
    }
}
