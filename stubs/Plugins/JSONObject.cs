// Stand-in for the JSONObject plug-in (a JSON tree for Unity), parsed with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
  public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

  public Type type = Type.NULL;
  public List<JSONObject> list = new List<JSONObject>();
  public List<string> keys = new List<string>();
  public string str;
  public float n;
  public bool b;

  public JSONObject(string json) : this(json, -2, false, false) { }

  public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict)
  {
    using (var doc = JsonDocument.Parse(json))
      Read(doc.RootElement);
  }

  JSONObject(JsonElement e) { Read(e); }

  void Read(JsonElement e)
  {
    switch (e.ValueKind)
    {
      case JsonValueKind.Object:
        type = Type.OBJECT;
        foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
        break;
      case JsonValueKind.Array:
        type = Type.ARRAY;
        foreach (var x in e.EnumerateArray()) list.Add(new JSONObject(x));
        break;
      case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
      case JsonValueKind.Number: type = Type.NUMBER; n = (float)e.GetDouble(); break;
      case JsonValueKind.True: type = Type.BOOL; b = true; break;
      case JsonValueKind.False: type = Type.BOOL; b = false; break;
    }
  }

  /// <summary>The value of a key of this object, or null when it has none.</summary>
  public JSONObject GetField(string name)
  {
    int i = keys.IndexOf(name);
    return i < 0 ? null : list[i];
  }

  public bool HasField(string name) { return keys.Contains(name); }
}
