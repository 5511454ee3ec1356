// Stand-in for the Unity engine: rendering, animation, particle, physics and camera components and assets; they keep what is set on them and render nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    #region Assets
    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        internal byte[] m_Data = Array.Empty<byte>();
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        // Keeps the encoded bytes; a PNG's header gives the size.
        public bool LoadImage(byte[] data)
        {
            m_Data = data ?? Array.Empty<byte>();
            if (m_Data.Length >= 24 && m_Data[0] == 0x89 && m_Data[1] == 'P' && m_Data[2] == 'N' && m_Data[3] == 'G')
            {
                width = (m_Data[16] << 24) | (m_Data[17] << 16) | (m_Data[18] << 8) | m_Data[19];
                height = (m_Data[20] << 24) | (m_Data[21] << 16) | (m_Data[22] << 8) | m_Data[23];
            }
            // Any non-empty array gives true here, even one that holds no image, and only a PNG
            // header changes the size; Unity decodes the data, sets the size from it and returns
            // false when it cannot.
            return m_Data.Length > 0;
        }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Vector2 pivot { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();
        public Color color { get => m_Properties.TryGetValue("_Color", out object c) ? (Color)c : Color.white; set => m_Properties["_Color"] = value; }
        public Texture mainTexture { get => m_Properties.TryGetValue("_MainTex", out object t) ? (Texture)t : null; set => m_Properties["_MainTex"] = value; }
    }

    public partial class Mesh : Object { }
    #endregion

    #region Renderers
    public partial class Renderer : Component
    {
        Material m_Material;
        // As in Unity, reading material gives this renderer its own one.
        public Material material { get => m_Material ??= new Material(); set => m_Material = value; }
    }
    public partial class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
    #endregion

    #region Camera, light, settings
    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        // A plain perspective (or orthographic) projection onto the screen; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
            if (halfH == 0) halfH = 1e-6f;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((v.x / (halfH * aspect) + 1) * 0.5f * Screen.width, (v.y / halfH + 1) * 0.5f * Screen.height, v.z);
        }
    }

    public static partial class RenderSettings
    {
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f);
    }
    #endregion

    #region Animation
    public partial class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        readonly HashSet<int> m_Triggers = new HashSet<int>();
        // What the game last asked for, for a reader of the stand-in's state.
        public string CurrentStateName { get; private set; } = "";
        public string LastTrigger { get; private set; } = "";

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return unchecked((int)h);
        }

        public void SetTrigger(string name) { LastTrigger = name; m_Triggers.Add(StringToHash(name)); }
        public void SetBool(string name, bool value) => m_Parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => m_Parameters[id] = value;
        public bool GetBool(string name) => m_Parameters.TryGetValue(StringToHash(name), out object v) && v is bool b && b;
        /// <summary>
        /// Only the name is kept: layer and normalizedTime are ignored and no state changes,
        /// whereas Unity switches the Animator to that state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => CurrentStateName = stateName;
    }

    [Serializable]
    public partial struct Keyframe
    {
        public float time, value, inTangent, outTangent;
    }

    // A curve through its keys (cubic Hermite, as Unity evaluates), clamped at the ends.
    [Serializable]
    public partial class AnimationCurve
    {
        public Keyframe[] m_Keys = Array.Empty<Keyframe>();
        public AnimationCurve() { }
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
    #endregion

    #region Particles
    public partial class ParticleSystem : Component
    {
        bool m_Playing, m_Paused;
        float m_StartTime;
        /// <summary>
        /// Fixed at 5 seconds and looping here; Unity reads both from the system's main module.
        /// </summary>
        float m_Duration = 5f;
        bool m_Loop = true;
        public bool isPlaying => m_Playing && !m_Paused && (m_Loop || Time.time - m_StartTime < m_Duration);
        public bool isStopped => !m_Playing || (!m_Loop && Time.time - m_StartTime >= m_Duration);

        public void Play() => Play(true);
        public void Play(bool withChildren) { m_Playing = true; m_Paused = false; m_StartTime = Time.time; ForChildren(withChildren, p => p.Play(false)); }
        public void Stop() => Stop(true);
        /// <summary>
        /// isStopped turns true at once here; with Unity's default stop behaviour, emission ends
        /// and the system counts as stopped only after its live particles have died.
        /// </summary>
        public void Stop(bool withChildren) { m_Playing = m_Paused = false; ForChildren(withChildren, p => p.Stop(false)); }

        void ForChildren(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren) return;
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                if (p != this) action(p);
        }
    }
    #endregion

    #region Physics
    public partial class Collider : Component
    {
        public bool isTrigger { get; set; }
    }
    public partial class BoxCollider : Collider { }
    #endregion

    #region Editor-only drawing
    public static partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing; Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
    public static partial class GUILayout
    {
        public static void Label(string text, params object[] options) { }
    }
    #endregion
}
