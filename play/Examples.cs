/*
 * Builds three standalone demo scenes plus the small behaviours that drive them from Start or
 * Update. Units feeds both the carousel and the tray with the SKUs SKUManager returns for
 * "ingredient", each pointed at its avatar or item. Each scene is one root with a camera and the
 * component under test; the example behaviour on the root gets its reference during the build and
 * binds or registers when it starts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.ring;
using jargon.stirfried.trac;
using jargon.unity.x;
using static Play.Build;

namespace Play
{
  /// <summary>
  /// Scenes that only set up the carousel, the tray or drag and drop, which no game scene uses:
  /// "load Ring", "load Trac", "load DnD".
  /// </summary>
  static class Examples
  {
    /// <summary>The catalogue's ingredients, each pointing at the bundle it loads.</summary>
    public static List<BindingUnit> Units(bool avatars)
    {
      var units = new List<BindingUnit>();
      foreach (var sku in Singleton<SKUManager>.instance.allSKUs("ingredient", null, null))
      {
        // The flag picks which field becomes the URL: the avatar for the carousel, the item for
        // the tray.
        sku.setURL(avatars ? sku.avatar : sku.item);
        units.Add(sku);
      }
      return units;
    }

    public static void Ring()
    {
      var scene = Obj("Scene", null);
      var camera = Camera(scene);
      // Moved back from the z = -10 that Camera sets to z = -12.
      camera.transform.position = new Vector3(0, 0, -12);
      var ringobj = Obj("ring", scene);
      var ring = ringobj.AddComponent<Ring>();
      ring.ringCamera = camera;
      ring.frame = Add<Frame>("frame", scene);
      ring.frame.transform.localScale = new Vector3(12, 4, 1);
      ring.frame.gameObject.AddComponent<BoxCollider>();
      for (int i = 0; i < 8; i++)
      {
        var nub = Add<jargon.stirfried.ring.Nub>("nub" + (i + 1), ringobj);
        nub.id = i + 1;
        // Eight nubs 45 degrees apart on a circle of radius 5: i = 0 sits at (0, 0, -5), nearest
        // the camera, and i = 2 gives a = pi/2, so (5, 0, 0).
        float a = i * Mathf.PI / 4;
        nub.transform.localPosition = new Vector3(5 * Mathf.Sin(a), 0, -5 * Mathf.Cos(a));
        nub.trigger = Add<jargon.stirfried.ring.Trigger>("trigger", nub.gameObject);
        nub.trigger.gameObject.AddComponent<BoxCollider>();
        nub.spinner = Add<jargon.stirfried.ring.Spinner>("spinner", nub.gameObject);
        nub.avatar = Add<jargon.stirfried.ring.Avatar>("avatar", nub.gameObject);
        // Ring.bind activates nubs 1 to 7 itself; the others wait until they come near.
        nub.avatar.gameObject.SetActive(nub.id <= 7);
        nub.label = Add<jargon.stirfried.ring.Label>("label", nub.gameObject);
        nub.label.gameObject.AddComponent<TextMesh>();
      }
      var focus = Add<Focus>("focus", scene);
      // The focus trigger sits at z = -5, where nub1 starts.
      focus.transform.position = new Vector3(0, 0, -5);
      focus.gameObject.AddComponent<BoxCollider>().isTrigger = true;
      scene.AddComponent<RingExample>().ring = ring;
    }

    public static void Trac()
    {
      var scene = Obj("Scene", null);
      Camera(scene);
      var trac = Add<Trac>("trac", scene);
      trac.gameObject.AddComponent<Rigidbody>().drag = 2;
      trac.front = Obj("front", trac.gameObject).transform;
      trac.swipe = Add<Swipe>("swipe", scene);
      trac.swipe.transform.localScale = new Vector3(12, 3, 1);
      trac.swipe.gameObject.AddComponent<BoxCollider>();
      Button("ShowPrepared", scene);
      Button("HidePrepared", scene);
      scene.AddComponent<TracExample>().trac = trac;
    }

    public static void DnD()
    {
      var scene = Obj("Scene", null);
      Camera(scene);
      var source = Obj("source", scene);
      // Source and target sit on layers 8 and 9, three units either side of the origin; the
      // target's collider is scaled to 2 by 2.
      source.layer = 8;
      source.transform.position = new Vector3(-3, 0, 0);
      source.AddComponent<BoxCollider>();
      var target = Obj("target", scene);
      target.layer = 9;
      target.transform.position = new Vector3(3, 0, 0);
      target.transform.localScale = new Vector3(2, 2, 1);
      target.AddComponent<BoxCollider>();
      scene.AddComponent<DnDExample>();
    }
  }

  /// <summary>Binds the ingredients to the carousel and logs the focused one.</summary>
  class RingExample : MonoBehaviour, Ring.Listener
  {
    public Ring ring;
    void Start()
    {
      ring.setListener(this);
      ring.bind(Examples.Units(true));
    }
    public void onFocused(Ring r, BindingUnit unit) { Debug.Log("ring focused " + unit.getLabel()); }
    public void onUnFocused(Ring r, BindingUnit unit) { Debug.Log("ring unfocused " + unit.getLabel()); }
  }

  /// <summary>Binds the ingredients to the tray.</summary>
  class TracExample : MonoBehaviour
  {
    public Trac trac;
    void Start() { trac.bind(Examples.Units(false)); }
  }

  /// <summary>Drives drag and drop from the pointer and logs each drop.</summary>
  class DnDExample : MonoBehaviour, jargon.stirfried.DnD.Broadcaster
  {
    /// <summary>
    /// One DnD instance owned by this component; Start registers the component as the broadcaster
    /// that receives onDrop.
    /// </summary>
    readonly jargon.stirfried.DnD dnd = new jargon.stirfried.DnD();
    bool down;
    void Start()
    {
      dnd.setBroadcaster(this);
      dnd.setDragScale(1);
      dnd.setDragZ(10);
    }
    void Update()
    {
      // The press frame grabs, held frames drag, and the first frame after release drops once;
      // down keeps drop from firing on frames when no press began here.
      if (Input.GetMouseButtonDown(0)) { dnd.grab(); down = true; }
      else if (Input.GetMouseButton(0)) dnd.drag();
      else if (down) { down = false; dnd.drop(); }
    }
    public void onDrop(Drop drop)
    {
      // A drop on no target still logs, with "nothing" in place of a name.
      Debug.Log("dropped " + drop.source.name + " on " + (drop.target != null ? drop.target.name : "nothing"));
    }
  }
}
