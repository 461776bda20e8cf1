// Stand-in for the Unity engine (UnityEngine.dll): the object model. Plain C#, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
  public enum PrimitiveType { Plane }

  public class Object
  {
    static int nextId = 1;
    internal int id = nextId++;
    internal bool destroyed;
    string _name = "";
    public virtual string name { get { return _name; } set { _name = value; } }

    public int GetInstanceID() { return id; }
    public override string ToString() { return name + " (" + GetType().Name + ")"; }
    public override int GetHashCode() { return id; }
    public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }

    static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
    public static bool operator ==(Object a, Object b)
    {
      if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
      return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !IsNull(o); }

    public static void Destroy(Object o) { Engine.Destroy(o, 0); }
    public static void Destroy(Object o, float t) { Engine.Destroy(o, t); }
    public static void DestroyObject(Object o) { Engine.Destroy(o, 0); }
    public static void DontDestroyOnLoad(Object o) { Engine.Keep(o); }

    public static Object Instantiate(Object original) { return Cloner.Clone(original); }
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
      Object o = Cloner.Clone(original);
      Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
      if (t != null) { t.position = position; t.rotation = rotation; }
      return o;
    }
    public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

    public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
    public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    public static Object[] FindObjectsOfType(Type type)
    {
      // Searches only components, so asking for GameObject or another non-component type gives an
      // empty array, unlike Unity.
      return Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
        .Where(c => type.IsInstanceOfType(c)).Cast<Object>().ToArray();
    }
  }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal bool asset;
    bool isActive = true;
    public int layer;
    /// <summary>
    /// Any string can be set here; Unity rejects a tag that the project does not define.
    /// </summary>
    public string tag = "Untagged";

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) { }
    internal GameObject(string name, bool asset)
    {
      this.name = name;
      this.asset = asset;
      AddComponent<Transform>();
      if (!asset) Engine.Add(this);
    }

    public Transform transform { get { return (Transform)components[0]; } }
    public GameObject gameObject { get { return this; } }
    public bool activeSelf { get { return isActive; } }
    public bool activeInHierarchy { get { return isActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
    public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

    internal void SetActiveQuiet(bool value) { isActive = value; }

    public void SetActive(bool value)
    {
      if (isActive == value) return;
      var before = Descendants().Where(g => g.activeInHierarchy).ToList();
      isActive = value;
      foreach (var g in Descendants())
      {
        bool was = before.Contains(g), now = g.activeInHierarchy;
        if (!was && now) foreach (var c in g.components.ToList()) Engine.Wake(c);
        else if (was && !now) foreach (var c in g.components.ToList()) if (c is Behaviour b && b.enabled) Engine.Call(c, "OnDisable");
      }
    }

    internal IEnumerable<GameObject> Descendants()
    {
      yield return this;
      foreach (Transform c in transform.children.ToList())
        foreach (var g in c.gameObject.Descendants()) yield return g;
    }

    public static GameObject Find(string name)
    {
      int slash = name.IndexOf('/');
      if (slash > 0)
      {
        // A path: an active object named by the first part, then its descendants.
        foreach (var g in Engine.Scene())
          if (g.name == name.Substring(0, slash) && g.activeInHierarchy)
          {
            var t = g.transform.Find(name.Substring(slash + 1));
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
          }
        return null;
      }
      foreach (var g in Engine.Scene())
        if (g.name == name && g.activeInHierarchy) return g;
      return null;
    }

    public static GameObject CreatePrimitive(PrimitiveType type)
    {
      var g = new GameObject(type.ToString());
      g.AddComponent<MeshRenderer>();
      // A plane here gets a BoxCollider; Unity's primitive plane carries a MeshCollider and a
      // MeshFilter.
      g.AddComponent<BoxCollider>();
      return g;
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
    public Component AddComponent(Type type)
    {
      var c = (Component)Activator.CreateInstance(type, true);
      c.go = this;
      c.name = name;
      components.Add(c);
      if (!asset && activeInHierarchy) Engine.Wake(c);
      return c;
    }
    public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
    public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
    public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
    public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
    public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
    public T[] GetComponentsInChildren<T>(bool includeInactive)
    {
      return Descendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
    }
    public T GetComponentInParent<T>()
    {
      for (Transform t = transform; t != null; t = t.parent)
      {
        T c = t.gameObject.GetComponent<T>();
        if (c != null) return c;
      }
      return default(T);
    }

    public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
    public void SendMessage(string method, object value, SendMessageOptions options)
    {
      // Delivers even when the object is inactive; Unity sends no messages to inactive objects.
      if (!Messages.Send(this, method, value) && options == SendMessageOptions.RequireReceiver)
        Debug.LogError("SendMessage " + method + " has no receiver on " + name);
    }
    public void BroadcastMessage(string method) { BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
    public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, SendMessageOptions.RequireReceiver); }
    public void BroadcastMessage(string method, SendMessageOptions options) { BroadcastMessage(method, null, options); }
    public void BroadcastMessage(string method, object value, SendMessageOptions options)
    {
      bool any = false;
      foreach (var g in Descendants().Where(d => d.activeInHierarchy).ToList()) any |= Messages.Send(g, method, value);
      if (!any && options == SendMessageOptions.RequireReceiver)
        Debug.LogError("BroadcastMessage " + method + " has no receiver on " + name);
    }

    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public AudioSource audio { get { return GetComponent<AudioSource>(); } }
    public Animation animation { get { return GetComponent<Animation>(); } }
  }

  static class Messages
  {
    internal static bool Send(GameObject g, string method, object value)
    {
      bool any = false;
      foreach (var c in g.components.ToList())
      {
        if (c.destroyed || (c is Behaviour b && !b.enabled && !(c is MonoBehaviour))) continue;
        foreach (var m in Engine.Methods(c.GetType(), method))
        {
          var ps = m.GetParameters();
          if (ps.Length == 0) { Engine.Invoke(c, m, null); any = true; break; }
          if (ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) { Engine.Invoke(c, m, new[] { value }); any = true; break; }
        }
      }
      return any;
    }
  }

  public class Component : Object
  {
    internal GameObject go;
    public GameObject gameObject { get { return go; } }
    public Transform transform { get { return go.transform; } }
    public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
    public string tag { get { return go.tag; } set { go.tag = value; } }

    public T GetComponent<T>() { return go.GetComponent<T>(); }
    public Component GetComponent(Type type) { return go.GetComponent(type); }
    public Component GetComponent(string type) { return go.GetComponent(type); }
    public T[] GetComponents<T>() { return go.GetComponents<T>(); }
    public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    public void SendMessage(string method) { go.SendMessage(method); }
    public void SendMessage(string method, object value) { go.SendMessage(method, value); }
    public void SendMessage(string method, object value, SendMessageOptions o) { go.SendMessage(method, value, o); }
    public void SendMessage(string method, SendMessageOptions o) { go.SendMessage(method, o); }
    public void BroadcastMessage(string method) { go.BroadcastMessage(method); }
    public void BroadcastMessage(string method, object value) { go.BroadcastMessage(method, value); }
    public void BroadcastMessage(string method, object value, SendMessageOptions o) { go.BroadcastMessage(method, value, o); }

    public Renderer renderer { get { return go.renderer; } }
    public Rigidbody rigidbody { get { return go.rigidbody; } }
    public Collider collider { get { return go.collider; } }
    public AudioSource audio { get { return go.audio; } }
    public Animation animation { get { return go.animation; } }
  }

  public class Behaviour : Component
  {
    bool _enabled = true;
    public bool enabled
    {
      get { return _enabled; }
      set
      {
        if (_enabled == value) return;
        _enabled = value;
        if (go != null && go.activeInHierarchy && !go.asset) Engine.Call(this, value ? "OnEnable" : "OnDisable");
      }
    }
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
    public Coroutine StartCoroutine(string method, object value)
    {
      var m = Engine.Methods(GetType(), method).First();
      return StartCoroutine((IEnumerator)Engine.Invoke(this, m, m.GetParameters().Length == 0 ? null : new[] { value }));
    }

    public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time); }
  }

  public class Transform : Component, IEnumerable
  {
    Transform _parent;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent
    {
      get { return _parent; }
      set
      {
        if (_parent != null) _parent.children.Remove(this);
        // Keeps only the world position; Unity also keeps the world rotation and scale when the
        // parent changes.
        Vector3 world = position;
        _parent = value;
        if (_parent != null) _parent.children.Add(this);
        position = world;
      }
    }
    public void SetParent(Transform p) { parent = p; }
    internal void SetParentQuiet(Transform p) { _parent = p; p.children.Add(this); }
    public void SetParent(Transform p, bool worldPositionStays)
    {
      Vector3 local = localPosition;
      parent = p;
      if (!worldPositionStays) localPosition = local;
    }
    public Transform root { get { return _parent == null ? this : _parent.root; } }
    public int childCount { get { return children.Count; } }
    public Transform GetChild(int i) { return children[i]; }
    public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    public Transform Find(string n)
    {
      Transform t = this;
      foreach (var part in n.Split('/'))
      {
        t = t.children.FirstOrDefault(c => c.gameObject.name == part);
        if (t == null) return null;
      }
      return t;
    }

    /// <summary>World position: the parent's position plus the local position turned by the parent's rotation.</summary>
    public Vector3 position
    {
      // Ignores the parent's scale; Unity's world position also scales the local position by it.
      get { return _parent == null ? localPosition : _parent.position + Turn(_parent.rotation) * localPosition; }
      set { localPosition = _parent == null ? value : Quaternion.Inverse(Turn(_parent.rotation)) * (value - _parent.position); }
    }
    static Quaternion Turn(Quaternion q)
    {
      float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return n < 1e-6f ? Quaternion.identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }
    public Quaternion rotation
    {
      get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
      set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
    }
    public Vector3 lossyScale
    {
      get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
    }
    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
    public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
    public Vector3 forward { get { return rotation * Vector3.forward; } }

    public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
    public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
    public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }
    public void LookAt(Transform target) { LookAt(target.position); }
  }
}
