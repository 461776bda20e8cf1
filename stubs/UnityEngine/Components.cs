// Stand-in for the Unity engine (UnityEngine.dll): rendering, audio, animation and particles as
// plain state with no output; clip events and Animator states for the scripts that wait on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public enum TextureFormat { RGB24, ARGB32 }
  public enum PlayMode { StopSameLayer, StopAll }

  public class Material : Object
  {
    public Color color = Color.white;
    public Texture mainTexture;
    public Material() { }
    /// <summary>
    /// Copies only the colour and name; Unity's copy constructor copies every property, mainTexture
    /// included.
    /// </summary>
    public Material(Material source) { color = source.color; name = source.name; }
  }

  public class Renderer : Component
  {
    Material _material;
    public bool enabled = true;
    public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    /// <summary>
    /// Size is the lossy scale around the position, not a mesh's world box as in Unity.
    /// </summary>
    public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
  }
  public class MeshRenderer : Renderer { }

  public class Texture : Object
  {
    public int width, height;
  }
  public class Texture2D : Texture
  {
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
    /// <summary>
    /// Reads nothing, and EncodeToJPG gives an empty array; Unity copies and encodes the pixels.
    /// </summary>
    public void ReadPixels(Rect source, int x, int y) { }
    public byte[] EncodeToJPG() { return new byte[0]; }
  }
  public class RenderTexture : Texture
  {
    public static RenderTexture active;
    public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
  }

  public class Sprite : Object
  {
    public Texture2D texture;
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
  }
  public class SpriteRenderer : Renderer
  {
    public Sprite sprite;
  }

  public class TextMesh : Component
  {
    public string text = "";
    public Color color = Color.white;
  }

  public class AudioClip : Object
  {
    public float length = 1f;
  }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public bool loop;
    public float volume = 1f;
    public bool isPlaying { get; private set; }
    /// <summary>The last clip played with PlayOneShot.</summary>
    public AudioClip lastOneShot { get; private set; }
    /// <summary>
    /// isPlaying stays true until Stop and never lapses at the clip's end as Unity's does.
    /// </summary>
    public void Play() { isPlaying = clip != null; }
    public void Stop() { isPlaying = false; }
    public void PlayOneShot(AudioClip c) { lastOneShot = c; }
    public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
  }

  public class ParticleSystem : Component
  {
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
  }

  public class AnimationState
  {
    public string name;
    public float length = 1f, speed = 1f, time;
    /// <summary>The functions that the clip's events call on its GameObject, at its end.</summary>
    public readonly List<string> events = new List<string>();
  }

  /// <summary>Legacy animation: Play(clip) sends the clip's events after the clip's length.</summary>
  public class Animation : Behaviour
  {
    static readonly List<KeyValuePair<Animation, float>> playing = new List<KeyValuePair<Animation, float>>();
    public readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
    public string clip;
    public string current { get; private set; }

    public AnimationState this[string name]
    {
      get
      {
        AnimationState s;
        if (!clips.TryGetValue(name, out s)) clips[name] = s = new AnimationState { name = name };
        return s;
      }
    }
    public AnimationState AddClip(string name, float length, params string[] events)
    {
      var s = this[name];
      s.length = length;
      s.events.AddRange(events);
      return s;
    }
    public bool isPlaying { get { return playing.Any(p => p.Key == this); } }
    public bool Play() { return clip != null && Play(clip); }
    public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
    /// <summary>
    /// An unknown name makes a one-second empty clip and still returns true, while Unity returns
    /// false.
    /// </summary>
    public bool Play(string name, PlayMode mode)
    {
      playing.RemoveAll(p => p.Key == this);
      current = name;
      var s = this[name];
      float left = s.speed < 0 ? s.time : s.length - s.time;
      playing.Add(new KeyValuePair<Animation, float>(this, Time.time + Math.Abs(left / (s.speed == 0 ? 1 : s.speed))));
      return true;
    }
    public void Stop() { playing.RemoveAll(p => p.Key == this); }

    internal static void Step()
    {
      foreach (var p in playing.ToList())
      {
        if (p.Key.destroyed) { playing.Remove(p); continue; }
        if (p.Value > Time.time + 1e-4f) continue;
        playing.Remove(p);
        var s = p.Key[p.Key.current];
        s.time = s.speed < 0 ? 0 : s.length;
        foreach (var e in s.events)
          p.Key.gameObject.SendMessage(e, SendMessageOptions.DontRequireReceiver);
      }
    }
  }

  public struct AnimatorStateInfo
  {
    internal string state;
    public int nameHash { get { return Animator.StringToHash(state); } }
  }

  /// <summary>
  /// Keeps its parameters and the current state name that the scene builder sets; the builder also
  /// says which state a bool value leads to ("Unroll=True"), as an animator controller would.
  /// </summary>
  public class Animator : Behaviour
  {
    public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    public readonly Dictionary<string, string> leadsTo = new Dictionary<string, string>();
    public string state = "";
    /// <summary>
    /// Uses string.GetHashCode, so hashes differ from the ones Unity computes.
    /// </summary>
    public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }
    public void StopPlayback() { }
    /// <summary>
    /// A trigger stays set here; Unity resets it once a transition consumes it.
    /// </summary>
    public void SetTrigger(string name) { parameters[name] = true; }
    public void SetBool(string name, bool value)
    {
      parameters[name] = value;
      string next;
      if (leadsTo.TryGetValue(name + "=" + value, out next)) state = next;
    }
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
  }

  public class ScriptableObject : Object
  {
    public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
    public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
  }
}
