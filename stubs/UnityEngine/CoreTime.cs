// Stand-in for the Unity engine (UnityEngine): Time, Debug, coroutine handles and yield instructions.
using System;
using System.Collections;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Host.FrameTime * timeScale;
        public static float unscaledDeltaTime => Host.FrameTime;
        /// <summary>
        /// This is the same as deltaTime here, while Unity smooths it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = Host.FrameTime;
        public static float time { get; internal set; }
        /// <summary>
        /// This multiplies simulated frames by frame length instead of reading a real clock as
        /// Unity does.
        /// </summary>
        public static float realtimeSinceStartup => Host.FrameCount * Host.FrameTime;
        public static float timeSinceLevelLoad => time;
    }

    public static class Debug
    {
        public static void Log(object message) => Print("Log", message);
        public static void LogWarning(object message) => Print("Warning", message);
        public static void LogError(object message) => Print("Error", message);
        public static void LogException(Exception e) =>
            Print("Exception", string.Join("\n", e.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains("InvokeStub_"))));
        static void Print(string level, object message) => Console.WriteLine("[" + level + "] " + message);
    }

    public class YieldInstruction { }

    // A running coroutine: a stack of enumerators (nested IEnumerators run inside their caller).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal readonly System.Collections.Generic.Stack<IEnumerator> Stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal int ResumeFrame;
        internal bool Done;
        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            Owner = owner; Root = root; MethodName = methodName;
            Stack.Push(root);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A yield whose coroutine waits while keepWaiting is true.
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
