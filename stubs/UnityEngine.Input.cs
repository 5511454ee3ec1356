// Stand-in for the Unity engine: Input (touches, the mouse the first touch drives, keys), fed by the host's hooks. Renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        sealed class Finger { public Touch touch; public TouchPhase? pending; public Vector2 pendingPosition; }

        static readonly SortedDictionary<int, Finger> s_Fingers = new SortedDictionary<int, Finger>();
        static readonly List<Touch> s_Touches = new List<Touch>();
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();

        #region Host hooks
        // The operating system's part: a finger goes down (Began), moves (Moved) or lifts (Ended/Canceled) before the next frame.
        public static void SetTouch(int fingerId, TouchPhase phase, Vector2 position)
        {
            bool known = s_Fingers.TryGetValue(fingerId, out Finger f);
            if (!known || (phase == TouchPhase.Began && (f.touch.phase == TouchPhase.Ended || f.touch.phase == TouchPhase.Canceled)))
            {
                if (phase != TouchPhase.Began) return;
                // Each new touch starts with tapCount 1 and nothing here raises it, unlike Unity,
                // where quick repeated taps on the same spot raise the count.
                s_Fingers[fingerId] = f = new Finger { touch = new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Stationary, tapCount = 1 } };
                f.pending = TouchPhase.Began;
            }
            else if (f.pending != TouchPhase.Began || phase == TouchPhase.Ended || phase == TouchPhase.Canceled) f.pending = phase;
            f.pendingPosition = position;
        }
        public static void ClearTouches() { s_Fingers.Clear(); s_Touches.Clear(); s_Pending.Clear(); s_Down.Clear(); s_Up.Clear(); }
        // A key is down for one frame and up the next.
        public static void PressKey(KeyCode key) => s_Pending.Add(key);
        #endregion

        // Called at the start of each frame: each touch reports its phase for this frame, as Unity does.
        internal static void NewFrame()
        {
            s_Touches.Clear();
            foreach (var pair in new List<KeyValuePair<int, Finger>>(s_Fingers))
            {
                Finger f = pair.Value;
                Touch t = f.touch;
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { s_Fingers.Remove(pair.Key); continue; }
                if (f.pending.HasValue)
                {
                    TouchPhase p = f.pending.Value;
                    t.deltaPosition = p == TouchPhase.Began ? Vector2.zero : f.pendingPosition - t.position;
                    t.phase = p == TouchPhase.Moved && t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : p == TouchPhase.Stationary && t.deltaPosition != Vector2.zero ? TouchPhase.Moved : p;
                    t.position = f.pendingPosition;
                    f.pending = null;
                }
                else { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; }
                f.touch = t;
                s_Touches.Add(t);
            }
            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Down.Clear();
            s_Down.UnionWith(s_Pending);
            s_Pending.Clear();
        }

        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index) => s_Touches[index];

        /// <summary>
        /// Only button 0 can be reported, and only when the first touch of this frame has just
        /// begun; other buttons always give false, unlike Unity, which reads the real mouse
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Touches.Count > 0 && s_Touches[0].phase == TouchPhase.Began;

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
    }
}
