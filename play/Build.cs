using UnityEngine;
using jargon.stirfried;

namespace Play
{
  /// <summary>What a scene file would hold: named objects, buttons, texts and inspector values.</summary>
  static class Build
  {
    public static GameObject Obj(string name, GameObject parent)
    {
      var g = new GameObject(name);
      if (parent != null) g.transform.SetParent(parent.transform, false);
      return g;
    }

    public static T Add<T>(string name, GameObject parent) where T : Component
    {
      return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>A button: a collider to tap and a Command that reports its name.</summary>
    public static GameObject Button(string name, GameObject parent)
    {
      var g = Obj(name, parent);
      g.AddComponent<BoxCollider>();
      g.AddComponent<Command>();
      return g;
    }

    public static TextMesh Text(string name, GameObject parent, string text = "")
    {
      var t = Add<TextMesh>(name, parent);
      t.gameObject.AddComponent<MeshRenderer>();
      t.text = text;
      return t;
    }

    /// <summary>A hidden panel, as dialogs start.</summary>
    public static GameObject Panel(string name, GameObject parent)
    {
      var g = Obj(name, parent);
      g.SetActive(false);
      return g;
    }

    public static T Dialog<T>(string name, GameObject parent) where T : Dialog
    {
      var d = Add<T>(name, parent);
      d.DUI = Panel(name + "Panel", d.gameObject);
      return d;
    }

    /// <summary>Blank placeholder clips for a clip list.</summary>
    public static AudioClip[] Clips(string name, int count)
    {
      var clips = new AudioClip[count];
      for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = name + (i + 1) };
      return clips;
    }

    public static Camera Camera(GameObject parent)
    {
      var c = Add<Camera>("Camera", parent);
      c.tag = "MainCamera";
      c.transform.position = new Vector3(0, 0, -10);
      return c;
    }
  }
}
