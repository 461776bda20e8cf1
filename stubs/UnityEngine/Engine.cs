// Stand-in for the Unity engine (UnityEngine.dll): the frame loop that the host drives, with
// scene loading, Invoke, coroutines and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public sealed class Coroutine
  {
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object waiting;
    internal bool done;
  }
  public sealed class WaitForSeconds
  {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  /// <summary>What the host (the play program, the tests) calls to run the engine.</summary>
  public static class Engine
  {
    static readonly List<GameObject> scene = new List<GameObject>();
    static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
    static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<Invocation> invokes = new List<Invocation>();
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
    static string pendingLevel;

    class Invocation { public MonoBehaviour owner; public string method; public float at; }

    /// <summary>Registers the builder that makes the scene of this name.</summary>
    public static void RegisterScene(string name, Action builder) { builders[name] = builder; }
    public static bool HasScene(string name) { return builders.ContainsKey(name); }

    /// <summary>Forgets every object, timer and setting: a fresh start.</summary>
    public static void Reset()
    {
      foreach (var g in scene.ToList()) DestroyNow(g);
      scene.Clear(); kept.Clear(); doomed.Clear(); coroutines.Clear(); invokes.Clear();
      builders.Clear(); pendingLevel = null;
      Time.Reset(); Input.Reset(); Random.InitState(1); Application.loadedLevelName = "";
      PlayerPrefs.Reload();
    }

    public static IEnumerable<GameObject> Scene() { return scene.Where(g => !g.destroyed).ToList(); }
    public static IEnumerable<GameObject> Roots() { return Scene().Where(g => g.transform.parent == null); }

    internal static void Add(GameObject g) { scene.Add(g); }
    internal static void Keep(Object o)
    {
      GameObject g = o as GameObject ?? (o as Component)?.gameObject;
      if (g != null) kept.Add(g.transform.root.gameObject);
    }

    internal static void LoadLevel(string name) { pendingLevel = name; }

    /// <summary>Loads a scene at once (the host's first scene).</summary>
    public static void Load(string name)
    {
      foreach (var g in Roots().Where(r => !kept.Contains(r)).ToList()) DestroyNow(g);
      Application.loadedLevelName = name;
      // The level index is the scene's place in registration order (-1 if unregistered), not a
      // build-settings index as in Unity.
      Application.loadedLevel = builders.Keys.ToList().IndexOf(name);
      Action builder;
      if (builders.TryGetValue(name, out builder))
      {
        // As in a scene file, every field is set before the first Awake.
        building = new List<Component>();
        try { builder(); }
        finally
        {
          var made = building;
          building = null;
          foreach (var c in made) if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }
      }
      else Debug.Log("no scene named " + name);
    }

    /// <summary>Runs one frame of 1/30 s.</summary>
    public static void Frame()
    {
      // While a script waits on a request still in flight, a frame takes its real length.
      if (coroutines.Any(c => c.waiting is WWW && !((WWW)c.waiting).isDone)) System.Threading.Thread.Sleep((int)(Time.frameLength * 1000));
      Time.Advance();
      var live = Behaviours();
      foreach (var c in live) Start(c);
      // FixedUpdate runs exactly once per frame, ahead of Physics.Step; Unity may run it zero or
      // several times a frame on its own fixed step.
      foreach (var c in Behaviours()) Call(c, "FixedUpdate");
      Physics.Step();
      foreach (var c in Behaviours()) if (c.started) Call(c, "Update");
      RunInvokes();
      RunCoroutines();
      foreach (var c in Behaviours()) if (c.started) Call(c, "LateUpdate");
      Animation.Step();
      Input.EndFrame();
      EndOfFrame();
    }

    public static void Run(float seconds)
    {
      int frames = Math.Max(1, (int)Math.Round(seconds / Time.frameLength));
      for (int i = 0; i < frames; i++) Frame();
    }

    static List<MonoBehaviour> Behaviours()
    {
      return scene.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.ToList())
        .OfType<MonoBehaviour>().Where(b => b.enabled && !b.destroyed && b.awoken).ToList();
    }

    static void Start(MonoBehaviour c)
    {
      if (c.started) return;
      c.started = true;
      Call(c, "Start");
    }

    static List<Component> building;

    internal static void Wake(Component c)
    {
      if (building != null) { building.Add(c); return; }
      var m = c as MonoBehaviour;
      if (m != null && !m.awoken) { m.awoken = true; Call(c, "Awake"); }
      if (!c.destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) Call(c, "OnEnable");
    }

    static void EndOfFrame()
    {
      foreach (var d in doomed.ToList())
        if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
      if (pendingLevel != null)
      {
        string level = pendingLevel;
        pendingLevel = null;
        Load(level);
      }
    }

    internal static void Destroy(Object o, float t)
    {
      if (ReferenceEquals(o, null)) return;
      doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
    }

    internal static void DestroyNow(Object o)
    {
      if (ReferenceEquals(o, null) || o.destroyed) return;
      var g = o as GameObject;
      if (g != null)
      {
        foreach (var d in g.Descendants().Reverse().ToList())
        {
          foreach (var c in d.components.ToList()) DestroyNow(c);
          d.destroyed = true;
          scene.Remove(d);
          kept.Remove(d);
        }
        if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
        return;
      }
      var comp = o as Component;
      if (comp != null)
      {
        if (comp.go != null && comp.go.activeInHierarchy && !comp.go.asset)
        {
          if (comp is Behaviour && ((Behaviour)comp).enabled) Call(comp, "OnDisable");
          Call(comp, "OnDestroy");
        }
        comp.destroyed = true;
        coroutines.RemoveAll(r => r.owner == comp);
        invokes.RemoveAll(i => i.owner == comp);
        return;
      }
      o.destroyed = true;
    }

    // ---- reflection ---------------------------------------------------------------------------

    static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> methods = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

    internal static IEnumerable<MethodInfo> Methods(Type type, string name)
    {
      var key = Tuple.Create(type, name);
      MethodInfo[] found;
      if (methods.TryGetValue(key, out found)) return found;
      var list = new List<MethodInfo>();
      for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (m.Name == name && !m.IsGenericMethod) list.Add(m);
      return methods[key] = list.ToArray();
    }

    internal static object Invoke(object target, MethodInfo m, object[] args)
    {
      try { return m.Invoke(target, args); }
      catch (TargetInvocationException e)
      {
        Debug.LogException(e.InnerException);
        return null;
      }
    }

    internal static void Call(Component c, string method)
    {
      var m = Methods(c.GetType(), method).FirstOrDefault(x => x.GetParameters().Length == 0);
      if (m == null) return;
      object r = Invoke(c, m, null);
      if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
    }

    public static Type FindType(string name)
    {
      foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
      {
        var t = a.GetType(name);
        if (t != null) return t;
      }
      foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
      {
        Type[] types;
        try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
        var t = types.FirstOrDefault(x => x.Name == name);
        if (t != null) return t;
      }
      return null;
    }

    // ---- Invoke ------------------------------------------------------------------------------

    internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
    {
      invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay });
    }
    static void RunInvokes()
    {
      foreach (var i in invokes.ToList())
      {
        if (!invokes.Contains(i) || i.at > Time.time + 1e-4f) continue;
        if (i.owner.destroyed) { invokes.Remove(i); continue; }
        invokes.Remove(i);
        Call(i.owner, i.method);
      }
    }

    // ---- coroutines --------------------------------------------------------------------------

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
      var co = new Coroutine { owner = owner };
      co.stack.Push(routine);
      Step(co);
      if (!co.done) coroutines.Add(co);
      return co;
    }

    static bool Ready(Coroutine co)
    {
      object w = co.waiting;
      if (w == null) return true;
      if (w is float) return Time.time + 1e-4f >= (float)w;
      if (w is WWW) return ((WWW)w).isDone;
      if (w is Coroutine) return ((Coroutine)w).done;
      return true;
    }

    static void RunCoroutines()
    {
      foreach (var co in coroutines.ToList())
      {
        if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
        if (!co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
        if (!Ready(co)) continue;
        Step(co);
        if (co.done) coroutines.Remove(co);
      }
    }

    static void Step(Coroutine co)
    {
      while (co.stack.Count > 0)
      {
        IEnumerator top = co.stack.Peek();
        bool more;
        try { more = top.MoveNext(); }
        catch (Exception e)
        {
          Debug.LogException(e);
          co.done = true;
          return;
        }
        if (!more) { co.stack.Pop(); continue; }
        object y = top.Current;
        if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
        // The wait ignores any time scale, while Unity's WaitForSeconds counts scaled time.
        if (y is WaitForSeconds) y = Time.time + ((WaitForSeconds)y).seconds * 1f;
        co.waiting = y;
        return;
      }
      co.done = true;
    }
  }
}
