// Stand-in for the Unity engine (UnityEngine.dll): Application, Time, Debug, PlayerPrefs, Input
// and the device information, as state the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
  public enum RuntimePlatform { Android }
  public enum SystemLanguage { English }
  public enum ThreadPriority { Low, BelowNormal, Normal, High }
  public enum DeviceType { Unknown, Handheld, Console, Desktop }
  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
  public enum KeyCode { None, Escape, LeftArrow, RightArrow }

  public static class Application
  {
    static string data;
    public static string dataPath
    {
      get
      {
        if (data != null) return data;
        for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
          if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) return data = Path.Combine(d.FullName, "src");
        return data = Path.Combine(Directory.GetCurrentDirectory(), "src");
      }
      set { data = value; }
    }
    public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
    static string persistent;
    /// <summary>A per-user folder; the host and the tests may point it elsewhere.</summary>
    public static string persistentDataPath
    {
      get
      {
        if (persistent == null)
          persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "stirfried");
        Directory.CreateDirectory(persistent);
        return persistent;
      }
      set { persistent = value; PlayerPrefs.Reload(); }
    }
    public static string temporaryCachePath { get { return Path.GetTempPath(); } }
    public static string loadedLevelName = "";
    public static int loadedLevel;
    public static int levelCount { get { return 0; } }
    public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
    public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
    public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
    public static string absoluteURL { get { return ""; } }
    public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
    public static bool genuine { get { return true; } }
    public static bool isEditor { get { return false; } }
    public static bool runInBackground;
    public static int targetFrameRate = -1;
    public static string unityVersion { get { return "4.6"; } }
    public static bool webSecurityEnabled { get { return false; } }
    public static string webSecurityHostUrl { get { return ""; } }

    public static void LoadLevel(string name) { Engine.LoadLevel(name); }
    public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
  }

  public static class Time
  {
    public const float frameLength = 1f / 30f;
    public static float time { get; private set; }
    public static float deltaTime { get; private set; }
    public static float realtimeSinceStartup { get; private set; }
    public static float fixedDeltaTime = 0.02f;
    public static float timeScale = 1f;
    internal static void Advance()
    {
      deltaTime = frameLength * timeScale;
      time += deltaTime;
      realtimeSinceStartup += frameLength;
    }
    internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; }
  }

  public static class Debug
  {
    /// <summary>Every line logged, for the host and the tests to read.</summary>
    public static event Action<string> Logged;
    public static bool Quiet;
    static void Write(string line)
    {
      if (!Quiet) Console.WriteLine(line);
      if (Logged != null) Logged(line);
    }
    public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
    public static void Log(object message, Object context) { Log(message); }
    public static void LogError(object message) { Write("Error: " + message); }
    public static void LogException(Exception e) { Write("Exception: " + e); }
  }

  public static class PlayerPrefs
  {
    static Dictionary<string, string> values;
    static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
    static Dictionary<string, string> Values
    {
      get
      {
        if (values == null)
        {
          values = new Dictionary<string, string>();
          if (File.Exists(FilePath))
            foreach (var line in File.ReadAllLines(FilePath))
            {
              int tab = line.IndexOf('\t');
              if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }
        return values;
      }
    }
    internal static void Reload() { values = null; }
    public static string GetString(string key) { return GetString(key, ""); }
    public static string GetString(string key, string def) { string v; return Values.TryGetValue(key, out v) ? v : def; }
    public static void SetString(string key, string value) { Values[key] = value; }
    public static int GetInt(string key) { return GetInt(key, 0); }
    public static int GetInt(string key, int def) { int i; return int.TryParse(GetString(key, null), out i) ? i : def; }
    public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
    public static void DeleteKey(string key) { Values.Remove(key); }
    public static void Save()
    {
      File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value.Replace("\n", " ")));
    }
  }

  public static class Screen
  {
    public static int width = 1024;
    public static int height = 768;
  }

  public static class SystemInfo
  {
    public static string deviceModel { get { return "stand-in"; } }
    public static DeviceType deviceType { get { return DeviceType.Handheld; } }
    public static string deviceUniqueIdentifier { get { return "0"; } }
    public static string graphicsDeviceName { get { return "none"; } }
    public static int graphicsMemorySize { get { return 0; } }
    public static string operatingSystem { get { return "Android OS 4.4.2"; } }
    public static int processorCount { get { return Environment.ProcessorCount; } }
    public static string processorType { get { return "stand-in"; } }
    public static bool supportsGyroscope { get { return false; } }
    public static int systemMemorySize { get { return 0; } }
  }

  public static class Caching
  {
    public static long spaceOccupied { get { return 0; } }
    public static long spaceFree { get { return long.MaxValue; } }
    public static long maximumAvailableDiskSpace { get { return long.MaxValue; } }
  }

  public struct Touch
  {
    public Vector2 position;
    public Vector2 deltaPosition;
    public TouchPhase phase;
  }

  public class Gyroscope
  {
    public bool enabled;
    public Vector3 userAcceleration;
  }

  /// <summary>Input is state the host sets before a frame.</summary>
  public static class Input
  {
    public static Vector3 mousePosition;
    public static Vector3 acceleration;
    public static readonly Gyroscope gyro = new Gyroscope();
    public static readonly List<Touch> touches = new List<Touch>();
    public static readonly HashSet<int> mouseButtons = new HashSet<int>();
    public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
    public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    public static int touchCount { get { return touches.Count; } }
    public static Touch GetTouch(int i) { return touches[i]; }
    public static bool GetMouseButton(int b) { return mouseButtons.Contains(b); }
    public static bool GetMouseButtonDown(int b) { return mouseButtonsDown.Contains(b); }
    public static bool GetKey(KeyCode k) { return keys.Contains(k); }
    /// <summary>Only on the first frame a key is held.</summary>
    public static bool GetKeyDown(KeyCode k) { return keys.Contains(k) && !held.Contains(k); }
    internal static void EndFrame() { held.Clear(); held.UnionWith(keys); }
    internal static void Reset()
    {
      mousePosition = acceleration = Vector3.zero; touches.Clear(); mouseButtons.Clear(); mouseButtonsDown.Clear(); keys.Clear(); held.Clear();
      TouchScreenKeyboard.pending = null;
    }
  }

  /// <summary>The on-screen keyboard: the host types the text.</summary>
  public class TouchScreenKeyboard
  {
    internal static TouchScreenKeyboard pending;
    public string text;
    public bool done, wasCanceled, active = true;
    public static TouchScreenKeyboard Open(string text)
    {
      pending = new TouchScreenKeyboard { text = text };
      return pending;
    }
    /// <summary>The host types a line into the open keyboard; the next frame it is done.</summary>
    public static bool Type(string text)
    {
      if (pending == null) return false;
      var keyboard = pending;
      keyboard.text = text;
      pending = null;
      Engine.Frame();
      keyboard.done = true;
      keyboard.active = false;
      return true;
    }
  }

  public static class LayerMask
  {
    public static int NameToLayer(string name)
    {
      switch (name) { case "Default": return 0; case "UI": return 5; default: return -1; }
    }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class RequireComponent : Attribute { public RequireComponent(Type t) { } }

  public class UnityException : Exception { public UnityException(string m) : base(m) { } }
}
