/*
 * Builds a service address for a resource and fetches it in a coroutine started on the caller's
 * MonoBehaviour, then hands the response text to the callback or reports failure. Paging and
 * filter values become query parameters, except offline, where they are dropped and .json is
 * appended.
 */
using System.Collections;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried
{
  /// <summary>
  /// Calls the game service (status, skus, mercantiles) with a WWW in a coroutine on the caller's
  /// MonoBehaviour. In offline mode each call reads a file of the same name under StreamingAssets.
  /// </summary>
  public class GameClient
  {
    /// <summary>
    /// The only instance; the private constructor stops others being made.
    /// </summary>
    public static readonly GameClient instance = new GameClient();

    private GameClient() {}

    public class Selection
    {
      public int start;
      public int count;
    }

    public class Qualifiers
    {
      public string type;
      public string like;
    }

    public interface Callback
    {
      void onCompleted(GameClient gameClient, string json);
      void onFailed(GameClient gameClient);
    }

    public void fetchStatus(MonoBehaviour mono, Callback callback)
    {
      mono.StartCoroutine(fetch(address("status", null, null), callback));
    }

    public void fetchSKUs(MonoBehaviour mono, Callback callback, Selection selection, Qualifiers qualifiers)
    {
      mono.StartCoroutine(fetch(address("skus", selection, qualifiers), callback));
    }

    public void fetchMercantiles(MonoBehaviour mono, Callback callback, Selection selection, Qualifiers qualifiers)
    {
      mono.StartCoroutine(fetch(address("mercantiles", selection, qualifiers), callback));
    }

    private string address(string resource, Selection selection, Qualifiers qualifiers)
    {
      string url = StirFried.serviceURL() + resource;
      // Offline ignores selection and qualifiers, so every page of skus reads the same skus.json.
      if (StirFried.offline) { return url + ".json"; }
      string query = string.Empty;
      if (selection != null) { query += "&start=" + selection.start + "&count=" + selection.count; }
      if (qualifiers != null && qualifiers.type != null) { query += "&type=" + WWW.EscapeURL(qualifiers.type); }
      if (qualifiers != null && qualifiers.like != null) { query += "&like=" + WWW.EscapeURL(qualifiers.like); }
      // Each part starts with &, and Substring(1) drops the first one; start 0, count 20 and type
      // veg give skus?start=0&count=20&type=veg.
      return (query.Length > 0) ? url + "?" + query.Substring(1) : url;
    }

    private IEnumerator fetch(string url, Callback callback)
    {
      WWW www = new WWW(url);
      yield return www;
      // One callback runs per fetch: onFailed with no text on error, otherwise onCompleted with
      // the body.
      if (www.error != null) {
        DBG.w("GameClient " + url + " : " + www.error);
        callback.onFailed(this);
      } else {
        callback.onCompleted(this, www.text);
      }
    }
  }
}
