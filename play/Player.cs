/*
 * Turns typed lines into game input without a screen: Start registers the scenes, loads Landing
 * and steps up to 600 frames while it stays loaded, then each Execute call parses one command,
 * fakes input by writing Input's fields and sending mouse messages, and advances Engine frames.
 * Every reply goes through Say to both output and the console, and Execute reports any scene
 * change the command caused. Touch, Swipe and Drag clear their pointer state with EndPointer, and
 * the input commands finish with Engine.Run(0.2f).
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using jargon.stirfried;

namespace Play
{
  /// <summary>The host's part: runs frames and turns typed commands into taps, touches and keys.</summary>
  public class Player
  {
    public readonly StringBuilder output = new StringBuilder();
    public bool quit;

    void Say(string line) { output.AppendLine(line); Console.WriteLine(line); }

    /// <summary>Starts the game at the Landing scene and runs until it has left it.</summary>
    public void Start()
    {
      Scenes.Register();
      Engine.Load("Landing");
      // The 600-frame cap lets Start go on even if Landing never moves to another scene.
      for (int i = 0; i < 600 && Application.loadedLevelName == "Landing"; i++) Engine.Frame();
      Engine.Run(0.5f);
      Say("scene " + Application.loadedLevelName);
    }

    public void Execute(string line)
    {
      // Empty entries are dropped, so repeated spaces do not shift the arguments; a first word
      // starting with # marks a comment line.
      var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0 || words[0].StartsWith("#")) return;
      // Compared after the command, so a scene change is reported even when the command failed to
      // read.
      string scene = Application.loadedLevelName;
      try
      {
        switch (words[0])
        {
          case "press": Press(Arg(words, 1)); break;
          case "touch": Touch(F(words, 1), F(words, 2)); break;
          case "swipe": Swipe(F(words, 1), F(words, 2), F(words, 3), F(words, 4)); break;
          case "drag": Drag(Arg(words, 1), F(words, 2), F(words, 3)); break;
          case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), Arg(words, 1))); break;
          case "accel": Accel(new Vector3(F(words, 1), F(words, 2), F(words, 3))); break;
          // type passes the rest of the line: "type hello world" becomes " hello world" after
          // Substring(4), then "hello world" after Trim.
          case "type": Say(TouchScreenKeyboard.Type(line.Trim().Substring(4).Trim()) ? "typed" : "no keyboard is open"); Engine.Frame(); break;
          // Words from the fourth on are joined with single spaces into one argument; with only
          // three words the argument is null.
          case "send": Send(Arg(words, 1), Arg(words, 2), words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
          case "wait": Engine.Run(F(words, 1)); break;
          case "load": if (Engine.HasScene(Arg(words, 1))) { Application.LoadLevel(words[1]); Engine.Frame(); } else Say("no scene named " + words[1]); break;
          case "show": Show(); break;
          case "pause": Pause(true); break;
          case "resume": Pause(false); break;
          case "quit": Quit(); break;
          default: Say("unknown command " + words[0]); break;
        }
      }
      catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
      {
        // Only missing words, bad numbers and unknown key names land here and are reported without
        // stopping the run; other exceptions propagate.
        Say("cannot read: " + line.Trim());
      }
      if (Application.loadedLevelName != scene) Say("scene " + Application.loadedLevelName);
    }

    /// <summary>
    /// A missing word throws IndexOutOfRangeException, which Execute's filter turns into "cannot
    /// read".
    /// </summary>
    static string Arg(string[] w, int i) { if (i >= w.Length) throw new IndexOutOfRangeException(); return w[i]; }
    /// <summary>
    /// Parsed with the invariant culture, so "1.5" reads as 1.5 whatever the machine's locale.
    /// </summary>
    static float F(string[] w, int i) { return float.Parse(Arg(w, i), CultureInfo.InvariantCulture); }

    GameObject Find(string name)
    {
      // GameObject.Find returns only active objects, and a name with slashes is looked up as a
      // path.
      var g = GameObject.Find(name);
      if (g == null) Say("no active object named " + name);
      return g;
    }

    /// <summary>A tap on the object's collider: OnMouseDown, a frame, OnMouseUp.</summary>
    void Press(string name)
    {
      var g = Find(name);
      if (g == null) return;
      // The pointer is placed on the object's screen point first, so code reading mousePosition in
      // OnMouseDown sees the tap there.
      Input.mousePosition = ScreenPoint(g);
      g.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
      Engine.Frame();
      // Unlike the null check above, the implicit bool test also fails for an object destroyed
      // during the frame, so OnMouseUp is skipped then.
      if (g) g.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
      Engine.Run(0.2f);
    }

    static Vector3 ScreenPoint(GameObject g)
    {
      var cam = Camera.main;
      return cam != null ? cam.WorldToScreenPoint(g.transform.position) : Vector3.zero;
    }

    static GameObject Hit(float x, float y)
    {
      var cam = Camera.main;
      RaycastHit hit;
      // Casts through every layer (~0) with no distance limit and returns the first collider hit,
      // or null when there is no camera or no hit.
      if (cam != null && Physics.Raycast(cam.ScreenPointToRay(new Vector3(x, y, 0)), out hit, Mathf.Infinity, ~0))
        return hit.collider.gameObject;
      return null;
    }

    void Pointer(TouchPhase phase, Vector2 at, Vector2 delta)
    {
      // Each call replaces the single touch and clears last frame's button-down state, so
      // button-down shows only on the Began frame, while the held button stays until Ended clears
      // it.
      Input.touches.Clear();
      Input.mouseButtonsDown.Clear();
      Input.mousePosition = at;
      if (phase == TouchPhase.Began) { Input.mouseButtons.Add(0); Input.mouseButtonsDown.Add(0); }
      if (phase == TouchPhase.Ended) Input.mouseButtons.Clear();
      Input.touches.Add(new UnityEngine.Touch { position = at, deltaPosition = delta, phase = phase });
    }

    void EndPointer()
    {
      Input.touches.Clear();
      Input.mouseButtons.Clear();
      Input.mouseButtonsDown.Clear();
    }

    void Touch(float x, float y)
    {
      var at = new Vector2(x, y);
      var g = Hit(x, y);
      Pointer(TouchPhase.Began, at, Vector2.zero);
      if (g != null) g.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
      Engine.Frame();
      Pointer(TouchPhase.Ended, at, Vector2.zero);
      if (g) g.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
      Engine.Frame();
      EndPointer();
      Say(g != null ? "touched " + g.name : "touched nothing");
      Engine.Run(0.2f);
    }

    void Swipe(float x1, float y1, float x2, float y2)
    {
      const int steps = 6;
      Vector2 from = new Vector2(x1, y1), to = new Vector2(x2, y2), last = from;
      Pointer(TouchPhase.Began, from, Vector2.zero);
      Engine.Frame();
      for (int i = 1; i <= steps; i++)
      {
        // Linear steps: from (0, 0) to (60, 0) each step moves 10, and each Moved touch carries
        // delta (10, 0).
        Vector2 at = from + (to - from) * ((float)i / steps);
        Pointer(TouchPhase.Moved, at, at - last);
        last = at;
        Engine.Frame();
      }
      Pointer(TouchPhase.Ended, to, Vector2.zero);
      Engine.Frame();
      EndPointer();
      Engine.Run(0.2f);
    }

    /// <summary>Presses the object, moves the pointer to the screen point, and lets go.</summary>
    void Drag(string name, float x, float y)
    {
      var g = Find(name);
      if (g == null) return;
      const int steps = 10;
      Vector2 from = ScreenPoint(g), to = new Vector2(x, y);
      Pointer(TouchPhase.Began, from, Vector2.zero);
      g.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
      Engine.Frame();
      // A long press first, as a drag on a touch screen starts.
      for (int i = 0; i < 9; i++)
      {
        Pointer(TouchPhase.Stationary, from, Vector2.zero);
        Input.mouseButtons.Add(0);
        if (g) g.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
      }
      for (int i = 1; i <= steps; i++)
      {
        // Unlike Swipe, these Moved touches carry a zero delta; only their position changes.
        Pointer(TouchPhase.Moved, from + (to - from) * ((float)i / steps), Vector2.zero);
        Input.mouseButtons.Add(0);
        if (g) g.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
        Engine.Frame();
      }
      Pointer(TouchPhase.Ended, to, Vector2.zero);
      if (g) g.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
      Engine.Frame();
      EndPointer();
      Engine.Run(0.2f);
    }

    void Key(KeyCode key)
    {
      Input.keys.Add(key);
      Engine.Frame();
      Input.keys.Remove(key);
      Engine.Run(0.2f);
    }

    void Accel(Vector3 a)
    {
      Input.acceleration = a;
      Input.gyro.userAcceleration = a;
      Engine.Frame();
      Input.acceleration = Vector3.zero;
      Input.gyro.userAcceleration = Vector3.zero;
      Engine.Run(0.2f);
    }

    /// <summary>The device leaving (true) or coming back to (false) the app.</summary>
    void Pause(bool pause)
    {
      foreach (var root in Engine.Roots()) root.BroadcastMessage("OnApplicationPause", pause, SendMessageOptions.DontRequireReceiver);
      Engine.Frame();
    }

    /// <summary>Leaving the app: it pauses first and PlayerPrefs are written.</summary>
    public void Quit()
    {
      // Later calls return early, so the pause message and the save happen once.
      if (quit) return;
      quit = true;
      Pause(true);
      PlayerPrefs.Save();
    }

    void Send(string name, string method, string arg)
    {
      var g = Find(name);
      if (g == null) return;
      // The argument is a string or null, and the message goes only to components on that one
      // object.
      g.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
      Engine.Run(0.2f);
    }

    /// <summary>The active objects as a tree, with the texts they show.</summary>
    public void Show()
    {
      Say("scene " + Application.loadedLevelName);
      // Only active roots are listed, and the child loop skips inactive children, so hidden panels
      // and everything under them do not appear.
      foreach (var root in Engine.Roots().Where(r => r.activeSelf)) Show(root, 1);
    }

    void Show(GameObject g, int depth)
    {
      // Two spaces per level; roots start at depth 1, so they are indented by two.
      var line = new string(' ', depth * 2) + g.name;
      var text = g.GetComponent<TextMesh>();
      if (text != null && !string.IsNullOrEmpty(text.text)) line += " \"" + text.text.Replace("\n", "\\n") + "\"";
      if (text != null && text.color == Color.red) line += " (red)";
      var bar = g.GetComponent<jargon.stirfried.application.ProgressBar>();
      // The bar's fill is its fullbar scale along its axis as a rounded percentage: a scale of
      // 0.456 shows 46%.
      if (bar != null) line += " " + Mathf.RoundToInt((bar.horizontal ? bar.fullbar.transform.localScale.x : bar.fullbar.transform.localScale.y) * 100) + "%";
      var audio = g.GetComponent<AudioSource>();
      if (audio != null)
        line += " [" + (audio.clip != null ? audio.clip.name : "no clip") + (audio.isPlaying ? " playing" : " stopped")
          + (audio.lastOneShot != null ? ", last played " + audio.lastOneShot.name : "") + "]";
      // Where a body stands, so its slide can be seen.
      if (g.GetComponent<Rigidbody>() != null) line += " at " + g.transform.position;
      // Where to touch it: the screen point of an object with a collider.
      if (g.GetComponent<Collider>() != null && Camera.main != null && g.GetComponent<Command>() == null)
      {
        var p = Camera.main.WorldToScreenPoint(g.transform.position);
        line += " @" + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
      }
      Say(line);
      foreach (Transform child in g.transform)
        if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1);
    }
  }
}
