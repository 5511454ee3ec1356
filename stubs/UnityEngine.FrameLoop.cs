// Stand-in for the Unity engine: the frame loop (Start, Update, LateUpdate, Invoke, coroutines, destroys), Time and yield instructions. Renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // The host's (and tests') entry: runs one frame of dt seconds; resets the world between tests.
    public static partial class FrameLoop
    {
        public static IEnumerable<GameObject> AllRoots
        {
            get
            {
                foreach (GameObject go in Engine.Objects.ToArray())
                    if (go.m_Transform.m_Parent == null && !go.m_Destroyed) yield return go;
            }
        }

        static bool started;

        public static void RunFrame(float dt)
        {
            Input.NewFrame();
            Time.Advance(dt);
            // As the game starts, Unity calls OnApplicationPause(false) on each behaviour after its Awake.
            if (!started) { started = true; Broadcast("OnApplicationPause", false); }
            RunStarts();
            // FixedUpdate runs exactly once a frame here, with that frame's dt; Unity runs it on a
            // fixed timestep, zero or more times a frame.
            RunPhase("FixedUpdate");
            RunPhase("Update");
            RunPhase("LateUpdate");
            Engine.RunInvokes();
            // Coroutines resume only after LateUpdate here; in Unity, those waiting on null or
            // WaitForSeconds resume after Update and before LateUpdate.
            foreach (Coroutine co in Engine.Coroutines.ToArray())
                if (co.Ready(false)) co.Step();
            foreach (Coroutine co in Engine.Coroutines.ToArray())
                if (co.Ready(true)) co.Step();
            Engine.RunPendingDestroys();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                var pending = Engine.Behaviours.FindAll(mb => !mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled);
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    Engine.Call(mb, "Start");
                }
            }
        }

        static void RunPhase(string method)
        {
            foreach (MonoBehaviour mb in Engine.Behaviours.ToArray())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled && Engine.FindMethod(mb.GetType(), method, 0) != null)
                    Engine.Call(mb, method);
        }

        // Sends an operating-system message (OnApplicationPause(true), OnApplicationFocus, OnApplicationQuit) to every active behaviour.
        public static void Broadcast(string methodName, object arg = null)
        {
            foreach (MonoBehaviour mb in Engine.Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.isActiveAndEnabled) Engine.CallMethod(mb, methodName, arg);
        }

        // Destroys every object and clears timers, coroutines, time, input and loaded resources.
        public static void ResetWorld()
        {
            foreach (GameObject root in new List<GameObject>(AllRoots)) Engine.DestroyNow(root);
            Engine.Objects.Clear();
            Engine.Behaviours.Clear();
            Engine.Coroutines.Clear();
            Engine.Invokes.Clear();
            Engine.PendingDestroys.Clear();
            Time.Reset();
            Input.ClearTouches();
            Resources.ClearCache();
            Application.QuitRequested = false;
            Errors.Clear();
            started = false;
        }

        // Exceptions thrown by game callbacks: Unity logs them and goes on; tests can read them here.
        public static readonly List<Exception> Errors = new List<Exception>();
    }

    public static partial class Time
    {
        static float s_TimeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0, value); }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; s_TimeScale = 1; }
    }

    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }
    public abstract partial class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        object m_Wait;
        int m_WaitFrame;
        float m_ResumeAt;

        internal void Finish() { m_Done = true; Engine.Coroutines.Remove(this); }

        // Whether what the routine last yielded lets it go on now (endOfFrame: the pass after rendering).
        internal bool Ready(bool endOfFrame)
        {
            if (m_Done) return false;
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || m_WaitFrame >= Time.frameCount) return false;
            switch (m_Wait)
            {
                case WaitForSeconds _: return Time.time >= m_ResumeAt;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = y;
                m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) m_ResumeAt = Time.time + w.m_Seconds;
                return;
            }
        }
    }
}
