// Stand-in for the Unity engine's camera, renderers, assets, particles, audio and immediate-mode GUI. Nothing
// is drawn: renderers, materials, particles and audio sources keep their values, and GUI.Label and GUI.Box
// record what the frame drew. The camera is a perspective one looking along +z.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        static Camera current;

        public static Camera main
        {
            get
            {
                if (current == null || !current.gameObject.activeInHierarchy)
                {
                    current = Engine.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy);
                }
                return current;
            }
        }

        float tanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float aspect { get { return Screen.width / (float)Screen.height; } }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Only the camera's position is subtracted, so this stub, like ScreenToWorldPoint and
            // ScreenPointToRay below, ignores the camera's rotation, while Unity projects through
            // the camera's full transform.
            Vector3 d = position - transform.position;
            return new Vector3((d.x / (d.z * tanHalf * aspect) + 1) / 2 * Screen.width, (d.y / (d.z * tanHalf) + 1) / 2 * Screen.height, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float z = position.z;
            return transform.position + new Vector3((position.x / Screen.width * 2 - 1) * z * tanHalf * aspect, (position.y / Screen.height * 2 - 1) * z * tanHalf, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, new Vector3((position.x / Screen.width * 2 - 1) * tanHalf * aspect, (position.y / Screen.height * 2 - 1) * tanHalf, 1));
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer { }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Sprite : Object { }

    public class Texture2D : Object
    {
        Color[] pixels;
        readonly int width;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        /// <summary>
        /// Does nothing here; in Unity, Apply uploads the pixels set so far to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class ParticleSystem : Component
    {
        internal bool emitting = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    /// <summary>Plays a one-second silent clip.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] float playedAt = float.NegativeInfinity;

        public void Play() { playedAt = Time.time; }

        public bool isPlaying { get { return Time.time - playedAt < 1; } }
    }

    public enum TextAnchor { UpperLeft, UpperCenter }

    public enum FontStyle { Normal, Bold }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();
        public static GUISkin skin = new GUISkin();

        public static void Label(Rect position, string text) { if (!string.IsNullOrEmpty(text)) drawn.Add(text); }

        public static void Box(Rect position, GUIContent content) { drawn.Add(string.Format("[box {0:F0}x{1:F0}]", position.width, position.height)); }

        /// <summary>
        /// Empty here, so controls inside a group keep their own coordinates, while in Unity a
        /// group shifts and clips the controls drawn inside it.
        /// </summary>
        public static void BeginGroup(Rect position) { }

        public static void EndGroup() { }
    }
}
