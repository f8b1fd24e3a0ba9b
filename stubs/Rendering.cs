// Stand-in for Unity's rendering, animation and audio components, as state only: renderers,
// sprites (blank named placeholders), materials and shaders, cameras, particle systems, text meshes,
// the Animator (parameters, played states with host-given lengths, state machine behaviours) and
// AudioSource (playing until its clip's length has passed). Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object { }

    /// <summary>A blank placeholder image with a name.</summary>
    public class Sprite : Object
    {
        /// <summary>
        /// This public constructor makes a named blank sprite. Unity's Sprite has no public
        /// constructor and is made with Sprite.Create from a texture.
        /// </summary>
        public Sprite(string name) { this.name = name; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        Shader() { }
        /// <summary>Host side: the shaders this project holds; Find only finds those.</summary>
        public static Shader Create(string name) => shaders[name] = new Shader { name = name };
        public static Shader Find(string name) => shaders.TryGetValue(name, out var s) && Alive(s) ? s : null;
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> values = new Dictionary<int, float>();
        public Shader shader { get; private set; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Default"; }
        public Material(Material source) : this(source.shader) { foreach (var kv in source.values) values[kv.Key] = kv.Value; name = source.name; }
        public void SetInt(string name, int value) => values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => values[id] = value;
        public int GetInt(string name) => (int)GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int id) => values.TryGetValue(id, out var v) ? v : 0f;
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material shared, own;
        public Material sharedMaterial { get => shared; set { shared = value; own = null; } }
        /// <summary>Like Unity, the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get => own ??= shared != null ? new Material(shared) : new Material((Shader)null);
            set { own = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX;
    }

    public class MeshRenderer : Renderer { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5f;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public TextureSheetAnimationModule textureSheetAnimation { get; } = new TextureSheetAnimationModule();

        public class TextureSheetAnimationModule
        {
            readonly List<Sprite> sprites = new List<Sprite>();
            public void SetSprite(int index, Sprite sprite)
            {
                while (sprites.Count <= index) sprites.Add(null);
                sprites[index] = sprite;
            }
            public Sprite GetSprite(int index) => index < sprites.Count ? sprites[index] : null;
        }
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }

    public class Canvas : Behaviour { }

    // ---------------- animation ----------------

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => stateName == name;
    }

    /// <summary>
    /// Parameters and a current state. There is no controller graph: the host plays states and may
    /// give a state a length (after which it goes to its next state, the entry state by default)
    /// and attach StateMachineBehaviours to it.
    /// </summary>
    public class Animator : Behaviour, ITicking
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, (float length, string next)> states = new Dictionary<string, (float, string)>();
        readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        string current;
        float stateTime;
        public float speed = 1f;
        /// <summary>Host side: the state the animator starts in and returns to.</summary>
        public string entryState = "";

        // ---- host side ----
        readonly Dictionary<string, string> endEvents = new Dictionary<string, string>();
        readonly Dictionary<string, string> boolTransitions = new Dictionary<string, string>();
        public void SetStateLength(string state, float length, string next = null) => states[state] = (length, next);
        /// <summary>Host side: an animation event, a message sent to this object when the state has played its length.</summary>
        public void AddEndEvent(string state, string methodName) => endEvents[state] = methodName;
        /// <summary>Host side: the one kind of transition the stand-in knows, a bool parameter turned on plays a state.</summary>
        public void AddTransition(string boolParameter, string state) => boolTransitions[boolParameter] = state;
        public void AddBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!behaviours.TryGetValue(state, out var list)) behaviours[state] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }
        public string CurrentState => current ?? entryState;

        // ---- parameters ----
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was && boolTransitions.TryGetValue(name, out var state) && CurrentState != state) Enter(state);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        /// <summary>
        /// The trigger is stored as a plain true that nothing clears, so GetBool reads it as set
        /// and no transition fires. Unity resets a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;

        // ---- states ----
        public void Play(string stateName) => Enter(stateName);
        /// <summary>
        /// This is empty in the stub. Unity's StopPlayback ends the animator's playback of recorded
        /// frames, which this stub does not have.
        /// </summary>
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = states.TryGetValue(CurrentState, out var s) ? s.length : 1f;
            // normalizedTime goes back to 0 each time Tick loops a state to itself, while Unity's
            // keeps counting, its whole part giving the number of loops. A state given no length
            // counts as 1 second long.
            return new AnimatorStateInfo { stateName = CurrentState, length = length, normalizedTime = length > 0 ? stateTime / length : 0f };
        }

        void Enter(string state)
        {
            string old = CurrentState;
            if (behaviours.TryGetValue(old, out var leaving))
                foreach (var b in leaving.ToArray()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            current = state;
            stateTime = 0f;
            if (behaviours.TryGetValue(state, out var entering))
                foreach (var b in entering.ToArray()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        void ITicking.Tick(float dt)
        {
            if (!enabled) return;
            stateTime += dt * speed;
            if (states.TryGetValue(CurrentState, out var s) && s.length > 0 && stateTime >= s.length)
            {
                if (endEvents.TryGetValue(CurrentState, out var method)) Engine.SendMessage(gameObject, method, System.Array.Empty<object>());
                string next = s.next ?? entryState;
                if (next != CurrentState) Enter(next);
                else stateTime = 0f;
            }
        }
    }

    // ---------------- audio ----------------

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>
        /// Unity makes clips with AudioClip.Create instead. Here the name and the given length are
        /// all a clip holds.
        /// </summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour, ITicking
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        float playedFor;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            playedFor = 0f;
            isPlaying = clip != null;
        }

        void ITicking.Tick(float dt)
        {
            if (!isPlaying) return;
            // pitch is not read, so a clip takes its length in seconds to finish at any pitch. In
            // Unity a higher pitch plays the clip faster.
            playedFor += dt;
            if (playedFor >= clip.length)
            {
                if (loop) playedFor = 0f;
                else isPlaying = false;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
}
