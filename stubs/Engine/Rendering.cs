// Stand-in for Unity's rendering, animation and immediate-mode GUI. Nothing is drawn: renderers,
// sprites, materials and the canvas only keep their values; the Animator keeps parameters and the
// state it was told to play (there are no clips, so no animation events); GUI calls draw nothing,
// and a GUILayout button answers pressed only when the host presses it (Host.ClickGUI).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Sprite : Object
    {
        /// <summary>A blank sprite the host makes in place of the missing art.</summary>
        public Sprite(string name = "blank") { this.name = name; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Shader shader) { }
    }

    public class Renderer : Component
    {
        Material materialField;
        public bool enabled = true;
        public int sortingOrder;
        public Material material { get => materialField ??= new Material(null); set => materialField = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipY;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>The state last started by Play, or "" after Rebind.</summary>
        public string CurrentState { get; private set; } = "";
        /// <summary>Every trigger set, in order, for tests.</summary>
        public readonly List<string> Triggers = new List<string>();

        public void SetTrigger(string name) { parameters[name] = true; Triggers.Add(name); }
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void Play(string stateName) => CurrentState = stateName;
        public void Rebind()
        {
            parameters.Clear();
            CurrentState = "";
        }
    }

    public enum EventType { Repaint, Layout }

    public class Event
    {
        public static Event current { get; } = new Event();
        public EventType type => EventType.Layout;
    }

    public class GUIContent
    {
        public GUIContent(Texture image) { }
    }

    public class GUIStyle
    {
        public int fontSize;
        public void Draw(Rect position, GUIContent content, int controlID) { }
    }

    public class GUILayoutOption { }

    public static class GUI
    {
        public static Color contentColor;
        public static Matrix4x4 matrix;
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class GUILayout
    {
        /// <summary>Set by the host for one frame: the next button drawn is pressed.</summary>
        internal static bool press;

        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            bool pressed = press;
            press = false;
            return pressed;
        }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
