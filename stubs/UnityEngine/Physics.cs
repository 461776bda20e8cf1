// Stand-in for the Unity engine (UnityEngine.dll): box colliders, rays from an orthographic
// camera, trigger/collision messages between overlapping boxes, and bodies moved by their forces
// and velocity. No gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }
  public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
  public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
  [Flags]
  public enum RigidbodyConstraints
  {
    None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
    FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
    FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
  }

  public class Collider : Component
  {
    public bool enabled = true;
    public bool isTrigger;
    public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
    /// <summary>
    /// Ignores rotation, and the box's own size and centre: the bounds are only position and
    /// lossyScale. Unity's bounds enclose the rotated box.
    /// </summary>
    public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
  }
  public class BoxCollider : Collider { }

  public class Rigidbody : Component
  {
    public Vector3 velocity, angularVelocity;
    public float drag, angularDrag = 0.05f, mass = 1f;
    public bool isKinematic, useGravity = true, freezeRotation;
    public RigidbodyInterpolation interpolation;
    public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    public CollisionDetectionMode collisionDetectionMode;
    public RigidbodyConstraints constraints;
    public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
    /// <summary>
    /// Velocity changes at once here; Unity accumulates forces and applies them in the next physics
    /// step, and kinematic bodies get no force.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode)
    {
      switch (mode)
      {
        case ForceMode.VelocityChange: velocity += force; break;
        case ForceMode.Impulse: velocity += force / mass; break;
        case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
        default: velocity += force * (Time.fixedDeltaTime / mass); break;
      }
    }
  }

  public class Collision
  {
    public Collider collider;
    public Vector3 relativeVelocity;
    public GameObject gameObject { get { return collider.gameObject; } }
    public Transform transform { get { return collider.transform; } }
    public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
  }

  public struct Ray
  {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    public Vector3 GetPoint(float distance) { return origin + direction * distance; }
  }

  public struct RaycastHit
  {
    public Collider collider;
    public Vector3 point;
    public float distance;
    public Transform transform { get { return collider.transform; } }
    public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
  }

  /// <summary>An orthographic camera: a screen point becomes a ray along the camera's forward.</summary>
  public class Camera : Behaviour
  {
    public float orthographicSize = 5f;
    public RenderTexture targetTexture;
    public static Camera main
    {
      get
      {
        var all = allCameras;
        // Falls back to any enabled camera; Unity gives null when no enabled camera is tagged
        // MainCamera.
        return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
      }
    }
    public static Camera[] allCameras
    {
      get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
    }
    public Vector3 ScreenToWorldPoint(Vector3 p)
    {
      float unit = orthographicSize / (Screen.height / 2f);
      return transform.position + transform.rotation * new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 w)
    {
      Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
      float unit = orthographicSize / (Screen.height / 2f);
      return new Vector3(local.x / unit + Screen.width / 2f, local.y / unit + Screen.height / 2f, local.z);
    }
    public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward); }
    public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
    /// <summary>
    /// Draws nothing; Unity renders the camera here.
    /// </summary>
    public void Render() { }
  }

  public static class Physics
  {
    static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

    static IEnumerable<Collider> Live()
    {
      return Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
    }

    public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
    {
      hit = new RaycastHit();
      float best = distance;
      foreach (var c in Live())
      {
        if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
        float t;
        if (Intersect(ray, c.bounds, out t) && t <= best)
        {
          best = t;
          hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
        }
      }
      return hit.collider != null;
    }
    /// <summary>
    /// Hits every layer; Unity's default mask leaves out the Ignore Raycast layer.
    /// </summary>
    public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, ~0); }
    public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, ~0); }

    static bool Intersect(Ray ray, Bounds b, out float t)
    {
      float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
      for (int i = 0; i < 3; i++)
      {
        float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
        if (Math.Abs(d) < 1e-7f) { if (o < lo || o > hi) { t = 0; return false; } continue; }
        float t1 = (lo - o) / d, t2 = (hi - o) / d;
        tmin = Math.Max(tmin, Math.Min(t1, t2));
        tmax = Math.Min(tmax, Math.Max(t1, t2));
      }
      // A ray starting inside a box hits it at distance 0; Unity does not report colliders that
      // contain the origin.
      t = Math.Max(tmin, 0);
      return tmax >= tmin && tmax >= 0;
    }

    static bool Overlap(Bounds a, Bounds b)
    {
      for (int i = 0; i < 3; i++)
        if (a.max[i] < b.min[i] || b.max[i] < a.min[i]) return false;
      return true;
    }

    /// <summary>Moves bodies by their velocity, then sends enter/exit messages for boxes that overlap.</summary>
    internal static void Step()
    {
      float dt = Time.frameLength * Time.timeScale;
      foreach (var rb in Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()))
      {
        if (rb.isKinematic || rb.velocity == Vector3.zero) continue;
        Vector3 v = rb.velocity;
        if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
        if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
        if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
        // Bodies pass through each other and no Stay messages are sent; Unity pushes solid
        // colliders apart and sends OnTriggerStay and OnCollisionStay every step.
        rb.transform.position += v * dt;
        rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
      }
      var live = Live().ToList();
      var now = new HashSet<Tuple<Collider, Collider>>();
      for (int i = 0; i < live.Count; i++)
        for (int j = i + 1; j < live.Count; j++)
        {
          Collider a = live[i], b = live[j];
          if (a.gameObject == b.gameObject || !Overlap(a.bounds, b.bounds)) continue;
          if (!a.isTrigger && !b.isTrigger && a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
          now.Add(Tuple.Create(a, b));
        }
      foreach (var p in now.Where(p => !touching.Contains(p)).ToList())
        Send(p.Item1, p.Item2, true);
      foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
        if (p.Item1 && p.Item2) Send(p.Item1, p.Item2, false);
      touching.Clear();
      touching.UnionWith(now);
    }

    static void Send(Collider a, Collider b, bool enter)
    {
      if (a.isTrigger || b.isTrigger)
      {
        string m = enter ? "OnTriggerEnter" : "OnTriggerExit";
        a.gameObject.SendMessage(m, b, SendMessageOptions.DontRequireReceiver);
        if (b) b.gameObject.SendMessage(m, a, SendMessageOptions.DontRequireReceiver);
      }
      else
      {
        string m = enter ? "OnCollisionEnter" : "OnCollisionExit";
        Vector3 va = a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector3.zero;
        Vector3 vb = b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector3.zero;
        a.gameObject.SendMessage(m, new Collision { collider = b, relativeVelocity = vb - va }, SendMessageOptions.DontRequireReceiver);
        if (b) b.gameObject.SendMessage(m, new Collision { collider = a, relativeVelocity = va - vb }, SendMessageOptions.DontRequireReceiver);
      }
    }
  }
}
