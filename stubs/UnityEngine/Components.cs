// Stand-in for the Unity engine's built-in components and assets: Camera (orthographic screen/world
// conversions), SpriteRenderer, Sprite and AudioClip (blank named placeholders), Texture2D,
// TextAsset, AudioSource (a played clip is printed), BoxCollider2D with Physics2D point tests,
// LayerMask, and Animator (host-given state lengths and animation events, advanced every frame).
// Rendering is not rebuilt: renderers keep their values for the host to print.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// The first active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.Components<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        float viewWidth { get { return orthographicSize * 2f * aspect; } }
        float viewHeight { get { return orthographicSize * 2f; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3(
                origin.x + (position.x / Screen.width - 0.5f) * viewWidth,
                origin.y + (position.y / Screen.height - 0.5f) * viewHeight,
                origin.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3(
                ((position.x - origin.x) / viewWidth + 0.5f) * Screen.width,
                ((position.y - origin.y) / viewHeight + 0.5f) * Screen.height,
                position.z - origin.z);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam.WorldToScreenPoint(worldPoint);
        }
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// Blank placeholder art with a name.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
        }

        /// Coordinates outside the texture clamp to its edge, as the engine does by default.
        public void SetPixel(int x, int y, Color color)
        {
            m_pixels[Index(x, y)] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return m_pixels[Index(x, y)];
        }

        int Index(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return y * width + x;
        }

        public void Apply()
        {
        }
    }

    public class TextAsset : Object
    {
        string m_text;

        public TextAsset(string text)
        {
            m_text = text;
        }

        public string text { get { return m_text; } }
    }

    /// Blank placeholder sound with a name.
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// Prints every clip it plays audibly: name and volume.
    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            float level = volume * volumeScale;
            if (clip != null && level > 0f)
                Engine.Write(string.Format("[sound] {0} volume {1:0.00}", clip.name, level));
        }
    }

    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int mask)
        {
            LayerMask result = new LayerMask();
            result.m_Mask = mask;
            return result;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// The box is the position plus offset, size times scale.
        internal override bool OverlapPoint(Vector2 point)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 center = transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y);
            float halfWidth = Math.Abs(size.x * scale.x) * 0.5f;
            float halfHeight = Math.Abs(size.y * scale.y) * 0.5f;
            return Math.Abs(point.x - center.x) <= halfWidth && Math.Abs(point.y - center.y) <= halfHeight;
        }
    }

    public static class Physics2D
    {
        /// Fills results with the colliders of active objects in the layer mask under the point.
        public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask = -1)
        {
            int count = 0;
            foreach (Collider2D collider in Engine.Components<Collider2D>())
            {
                if (count >= results.Length)
                    break;
                if (!collider.isActiveAndEnabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                if (collider.OverlapPoint(point))
                    results[count++] = collider;
            }
            return count;
        }
    }

    /// An animation event: the method called on the animator's object at a time of its state.
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class Animator : Behaviour
    {
        class State
        {
            public string name;
            public float length;
            public AnimationEvent[] events;
        }

        Dictionary<int, State> m_states = new Dictionary<int, State>();

        [NonSerialized] State m_current;
        [NonSerialized] float m_time;
        [NonSerialized] float m_firedUpTo;
        [NonSerialized] int m_plays;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        /// Host side: a state of this animator, its length in seconds and its events.
        public void SetState(string name, float length, params AnimationEvent[] events)
        {
            State state = new State();
            state.name = name;
            state.length = length;
            state.events = events;
            // States are shared with clones; a new dictionary keeps this animator's own.
            Dictionary<int, State> states = new Dictionary<int, State>(m_states);
            states[StringToHash(name)] = state;
            m_states = states;
        }

        /// The state playing or last played, null before any.
        public string currentStateName
        {
            get { return m_current == null ? null : m_current.name; }
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            State state;
            if (!m_states.TryGetValue(stateNameHash, out state))
            {
                state = new State();
                state.name = "#" + stateNameHash;
                state.events = new AnimationEvent[0];
            }
            m_current = state;
            m_time = Math.Max(0f, normalizedTime) * state.length;
            m_firedUpTo = m_time - 1e-6f;
            m_plays++;
        }

        internal void Advance(float deltaTime)
        {
            State state = m_current;
            if (state == null || m_firedUpTo >= state.length)
                return;
            m_time = Math.Min(state.length, m_time + deltaTime);
            float from = m_firedUpTo;
            m_firedUpTo = m_time;
            int plays = m_plays;
            foreach (AnimationEvent e in state.events)
            {
                if (e.time > from && e.time <= m_time)
                {
                    gameObject.SendMessage(e.functionName);
                    // An event that started another state ends this pass.
                    if (plays != m_plays || m_destroyed)
                        return;
                }
            }
        }
    }
}
