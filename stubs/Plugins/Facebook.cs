// Stand-in for the Facebook SDK for Unity (sign-in and sharing). Never logged in: Init calls back,
// Login calls back once not logged in, API and Feed call back with an error.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
  public enum HttpMethod { GET, POST, DELETE }

  public delegate void InitDelegate();
  public delegate void HideUnityDelegate(bool isGameShown);
  public delegate void FacebookDelegate(FBResult result);

  public interface IFacebook { }

  /// <summary>The SDK's Android side: there is none here.</summary>
  public class AndroidFacebook : MonoBehaviour, IFacebook { }

  public static class FBComponentFactory
  {
    public static T GetComponent<T>() where T : MonoBehaviour
    {
      return new GameObject("FBComponent").AddComponent<T>();
    }
  }
}

namespace Facebook.MiniJSON
{
  public static class Json
  {
    /// <summary>JSON text as dictionaries, lists, strings, doubles and booleans.</summary>
    public static object Deserialize(string json)
    {
      if (json == null) return null;
      try
      {
        using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
      }
      catch (JsonException) { return null; }
    }

    static object Convert(JsonElement e)
    {
      switch (e.ValueKind)
      {
        case JsonValueKind.Object:
          var d = new Dictionary<string, object>();
          foreach (var p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
          return d;
        case JsonValueKind.Array:
          var l = new List<object>();
          foreach (var x in e.EnumerateArray()) l.Add(Convert(x));
          return l;
        case JsonValueKind.String: return e.GetString();
        case JsonValueKind.Number: return e.GetDouble();
        case JsonValueKind.True: return true;
        case JsonValueKind.False: return false;
        default: return null;
      }
    }
  }
}

public class FBResult
{
  public string Error;
  public string Text;
  public FBResult(string text, string error) { Text = text; Error = error; }
}

public static class FB
{
  const string NotLoggedIn = "{\"error\":\"not logged in\"}";

  public static bool IsLoggedIn { get { return false; } }
  public static string UserId { get { return ""; } }

  public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null)
  {
    if (onInitComplete != null) onInitComplete();
  }
  public static void Login(string scope, Facebook.FacebookDelegate callback = null)
  {
    if (callback != null) callback(new FBResult("{\"cancelled\":true}", null));
  }
  public static void Logout() { }
  public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback)
  {
    API(query, method, callback, null);
  }
  public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback, WWWForm form)
  {
    if (callback != null) callback(new FBResult(NotLoggedIn, "not logged in"));
  }
  public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
    string picture, string mediaSource, string actionName, string actionLink, string reference,
    Dictionary<string, string[]> properties, Facebook.FacebookDelegate callback)
  {
    if (callback != null) callback(new FBResult(NotLoggedIn, "not logged in"));
  }

  public abstract class CompiledFacebookLoader : MonoBehaviour
  {
    protected abstract Facebook.IFacebook fb { get; }
  }

  public abstract class RemoteFacebookLoader : MonoBehaviour
  {
    protected abstract string className { get; }
  }
}
