// Stand-in for the Unity engine (UnityEngine.dll): WWW requests (files read at once, http through
// HttpClient), asset bundles and Resources, both in the prefab text format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
  public class WWWForm
  {
    readonly List<string> fields = new List<string>();
    public readonly Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    public void AddField(string name, string value) { fields.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? "")); }
    public void AddField(string name, int value) { AddField(name, value.ToString()); }
    public void AddBinaryData(string name, byte[] data, string fileName = null, string mimeType = null)
    {
      // Puts the data as base64 into the urlencoded body and ignores fileName and mimeType; Unity
      // sends a multipart form.
      fields.Add(Uri.EscapeDataString(name) + "=" + Convert.ToBase64String(data ?? new byte[0]));
    }
    public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
  }

  public class WWW : IDisposable
  {
    static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    byte[] body;
    volatile bool finished;
    public string url { get; private set; }
    public string error { get; private set; }
    public bool isDone { get { return finished; } }
    public float progress { get { return finished ? 1 : 0; } }
    public byte[] bytes { get { return body ?? new byte[0]; } }
    public string text { get { return body == null ? "" : Encoding.UTF8.GetString(body); } }
    /// <summary>
    /// Always returns a blank 8×8 texture; Unity decodes the downloaded image.
    /// </summary>
    public Texture2D texture { get { return new Texture2D(8, 8); } }
    AssetBundle bundle;
    public AssetBundle assetBundle
    {
      get
      {
        if (bundle == null && body != null && error == null) bundle = new AssetBundle(text);
        return bundle;
      }
    }

    public WWW(string url) : this(url, null, null) { }
    public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
    public WWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
      this.url = url;
      Debug.Log("WWW " + (postData == null ? "GET " + url : "POST " + url + " " + Encoding.UTF8.GetString(postData)));
      if (url.StartsWith("http://") || url.StartsWith("https://")) Send(url, postData, headers);
      else Read(url.StartsWith("file://") ? url.Substring(7) : url);
    }

    void Read(string path)
    {
      try { body = File.ReadAllBytes(path); }
      catch (Exception e) { error = e.Message; }
      finished = true;
    }

    void Send(string url, byte[] postData, Dictionary<string, string> headers)
    {
      Task.Run(async () =>
      {
        try
        {
          var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
          if (postData != null) request.Content = new ByteArrayContent(postData);
          if (headers != null)
            foreach (var h in headers)
              if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
          var response = await http.SendAsync(request);
          body = await response.Content.ReadAsByteArrayAsync();
          if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }
        catch (Exception e) { error = e.Message; }
        finished = true;
      });
    }

    /// <summary>
    /// The version is ignored and nothing is cached; Unity keeps bundles in its cache by version.
    /// </summary>
    public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
    public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
    public void Dispose() { }
  }

  /// <summary>An asset bundle here is one prefab text file: its main asset is that prefab.</summary>
  public class AssetBundle : Object
  {
    public Object mainAsset { get; private set; }
    internal AssetBundle(string text) { mainAsset = Prefab.Parse(text); name = mainAsset.name; }
    public Object Load(string name) { return mainAsset.name == name ? mainAsset : null; }
  }

  /// <summary>Resources.Load reads src/Resources/NAME.prefab (prefab text) or NAME.txt.</summary>
  public static class Resources
  {
    static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
    public static Object Load(string path)
    {
      Object o;
      if (loaded.TryGetValue(path, out o)) return o;
      string file = Path.Combine(Application.dataPath, "Resources", path + ".prefab");
      if (!File.Exists(file)) return null;
      o = Prefab.Parse(File.ReadAllText(file));
      o.name = Path.GetFileName(path);
      return loaded[path] = o;
    }
    public static T Load<T>(string path) where T : Object
    {
      if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object)) return (T)Load(path);
      string file = Path.Combine(Application.dataPath, "Resources", path);
      string dir = Path.GetDirectoryName(file);
      if (!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(file) + ".*").Length == 0) return null;
      // Returns an empty instance that only carries the file name; Unity loads the asset's
      // content.
      var asset = (T)Activator.CreateInstance(typeof(T), true);
      asset.name = Path.GetFileName(path);
      return asset;
    }
  }
}
