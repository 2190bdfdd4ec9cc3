/*
 * Stand-in for the Unity engine: the transform hierarchy and the components that the scripts set
 * and read. Renderers hold what is set on them; sounds and Android calls are printed, one line each.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Keeps the local position, rotation and scale, as SetParent(parent, false) does.</summary>
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored here: the world position is the parent's
            // position plus the local one. Unity rotates and scales the local position by the
            // parent.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }

        /// <summary>
        /// A root gives 0 here, unlike Unity, which gives its index among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(Math.Clamp(index, 0, parent.children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Behaviour
    {
        public Material material { get; } = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int numPositions
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] p) => Array.Copy(p, positions, Math.Min(p.Length, positions.Length));
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }

    /// <summary>Records the state that was played; there are no animation clips to run.</summary>
    public class Animator : Behaviour
    {
        public string playingState { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => playingState = stateName;
        public void Stop() => playingState = null;
    }

    /// <summary>An orthographic camera over a portrait screen of 1080 x 1920 pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;
        public int pixelWidth = 1080, pixelHeight = 1920;

        /// <summary>
        /// Any camera found counts as main here, unlike Unity, which takes the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        float UnitsPerPixel => orthographicSize * 2 / pixelHeight;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(d.x / UnitsPerPixel + pixelWidth / 2f, d.y / UnitsPerPixel + pixelHeight / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - pixelWidth / 2f) * UnitsPerPixel, (p.y - pixelHeight / 2f) * UnitsPerPixel, p.z);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>A sound device stand-in: prints what it plays or stops, and nothing while muted.</summary>
    public class AudioSource : Behaviour
    {
        double busyUntil;
        bool playing;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => playing && (loop || Time.time < busyUntil);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            busyUntil = Time.time + clip.length;
            if (!mute) Engine.Print("[sound] play " + clip.name + (loop ? " (loop)" : ""));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null) return;
            playing = true;
            busyUntil = Math.Max(isPlaying ? busyUntil : 0, Time.time + oneShot.length);
            if (!mute) Engine.Print("[sound] play " + oneShot.name);
        }

        public void Stop()
        {
            if (isPlaying && !mute) Engine.Print("[sound] stop " + clip?.name);
            playing = false;
        }
    }

    /// <summary>
    /// Stand-in for the Android side of the game: its one activity is the host's ad, billing and
    /// marketing service, which is not rebuilt. Every call prints a line and returns the default;
    /// StartPay answers unpaid, and QuiteGame quits the application.
    /// </summary>
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => CallStatic<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Handle<T>("Call", methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Handle<T>("CallStatic", methodName, args);

        T Handle<T>(string kind, string methodName, object[] args)
        {
            Engine.Print($"[android] {kind} {methodName}({string.Join(", ", args)})");
            if (methodName == "QuiteGame") Application.Quit();
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        /// <summary>
        /// Only UnityPlayer's currentActivity gives an object here; any other class or field gives
        /// the default, where Unity reads the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) =>
            className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && new AndroidJavaObject() is T activity ? activity : default;
    }
}
