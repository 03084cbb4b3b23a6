// Stand-in for the engine's script API: cameras, renderers, audio, animation, particles and text meshes (state only, nothing is drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Material() { }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public Material[] materials
        {
            get => mats;
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }
        public Material material
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class Camera : Behaviour
    {
        const float NearClip = 0.3f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                foreach (var g in Engine.objects)
                    if (!g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        var c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        // The ray starts on the near plane, as in the engine.
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The near plane is fixed at 0.3 here; Unity's camera reads it from its changeable
            // nearClipPlane.
            float w = Screen.width, h = Screen.height, aspect = w / h;
            float nx = position.x / w * 2f - 1f, ny = position.y / h * 2f - 1f;
            Quaternion rot = transform.rotation;
            Vector3 pos = transform.position;
            if (orthographic)
                return new Ray(pos + rot * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, NearClip), rot * Vector3.forward);
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            Vector3 local = new Vector3(nx * t * aspect, ny * t, 1f);
            return new Ray(pos + rot * (local * NearClip), rot * local);
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
    }

    [Serializable]
    public class AnimationState
    {
        internal string name;
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        string playing;

        public AnimationState this[string name]
        {
            get
            {
                var s = states.Find(x => x.name == name);
                if (s == null) states.Add(s = new AnimationState { name = name });
                return s;
            }
        }

        /// <summary>
        /// Play always returns true here, even with no such clip; Unity's returns false when the
        /// animation cannot be played.
        /// </summary>
        public bool Play(string animation) { playing = animation; return true; }
        public bool IsPlaying(string name) => playing == name;
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int hash) { nameHash = hash; }
        public int nameHash { get; }
    }

    public class Animator : Behaviour
    {
        public string stateName = "Base Layer.idle";
        List<int> triggers = new List<int>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        public void SetTrigger(int id) { if (!triggers.Contains(id)) triggers.Add(id); }
        /// <summary>
        /// A trigger id, once set, is reported by GetBool forever here, since nothing removes it;
        /// in Unity a trigger resets when a transition uses it.
        /// </summary>
        public bool GetBool(int id) => triggers.Contains(id);
        /// <summary>
        /// layerIndex is ignored here.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(StringToHash(stateName));
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public Color startColor = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; }
        public static Color ambientLight { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }

        internal static void Reset() { fogColor = ambientLight = default; fogStartDistance = fogEndDistance = 0f; }
    }
}
