using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried
{
  /// <summary>
  /// Loads versioned asset bundles by name and keeps their main assets; each request is answered
  /// once, from memory when the bundle was loaded before.
  /// </summary>
  public class Inventory : Singleton<Inventory>
  {
    private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    private readonly HashSet<string> loading = new HashSet<string>();

    public interface Callback
    {
      void onCompleted(Inventory inventory, Object o);
      void onFailed(Inventory inventory);
    }

    public void cache(MonoBehaviour mono, Callback callback, string name, int version)
    {
      mono.StartCoroutine(load(callback, StirFried.bundleURL(name), version));
    }

    public void cacheLocal(Callback callback, string name, int version)
    {
      StartCoroutine(load(callback, StirFried.localBundleURL(name), version));
    }

    private IEnumerator load(Callback callback, string url, int version)
    {
      // A second request for a bundle still loading waits for the first instead of loading it twice.
      while (loading.Contains(url)) { yield return null; }
      Object asset;
      if (!assets.TryGetValue(url, out asset)) {
        loading.Add(url);
        WWW www = WWW.LoadFromCacheOrDownload(url, version);
        yield return www;
        loading.Remove(url);
        try {
          if (www.error == null) { asset = www.assetBundle.mainAsset; }
        } catch (System.Exception e) { DBG.m(e); }
        if (asset == null) {
          DBG.w("Inventory failed " + url + " : " + www.error);
          callback.onFailed(this);
          yield break;
        }
        assets[url] = asset;
      }
      callback.onCompleted(this, asset);
    }
  }
}
