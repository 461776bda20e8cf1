/*
 * Holds static app settings and builds the locations the app loads from. Mode picks the service
 * host and defaults to Live, the enum's first member, while offline switches bundle and service
 * URLs from that host to the streaming-assets folder. info logs the version, platform,
 * reachability and cache sizes.
 */
using UnityEngine;

namespace jargon.stirfried
{
  public class StirFried
  {
    public const string version = "1.0001";
    
    public enum Mode { Live, Staged };
    public static Mode mode;
    
    public static bool offline = false;
    
    private StirFried() {}
    
    public static void info() { _info(); }
    
    public static string streamingAssetsPath() { return _streamingAssetsPath(); }
    
    public static string bundleURL(string name) { return _bundleURL(name); }
    
    public static string localBundleURL(string name) { return _localBundleURL(name); }
    
    public static string serviceURL() { return _serviceURL(); }

    //---IMPLEMENT---

    private static void _info()
    {
      Debug.Log("StirFried V "+version);                          
      Debug.Log("Application.platform: "+Application.platform);
      Debug.Log("Application.internetReachability: "+Application.internetReachability);
      Debug.Log("Caching.spaceOccupied: "+Caching.spaceOccupied);
      Debug.Log("Caching.spaceFree: "+Caching.spaceFree);
      Debug.Log("Caching.maximumAvailableDiskSpace: "+Caching.maximumAvailableDiskSpace);
    }
    
    private static string _localBundleURL(string name)
    {
      // Local bundles sit under the streaming-assets path, so name "x" gives that path followed by
      // "bundle-android/x".
      string url = _streamingAssetsPath()+bundleFolder()+"/"+name;
      return url;
    }
    
    private static string _bundleURL(string name)
    {      
      // Online bundles come from the host under stirfried/v1 and the bundle resource folder;
      // offline, the same name resolves to the local bundle path instead.
      string url = "http://"+host()+"/stirfried/v1/"+bundleResource()+"/"+name;
      if(offline)
        url = _streamingAssetsPath()+bundleFolder()+"/"+name;
      return url;
    }
    
    private static string _serviceURL()
    {
      string url = "http://"+host()+"/stirfried/v1/";
      // Offline service calls resolve to a stirfried/v1 folder inside streaming assets.
      if(offline)
        url = _streamingAssetsPath()+"stirfried/v1/";
      return url;
    }
    
    private static string _streamingAssetsPath()
    {
      string path = string.Empty;
      // A trailing slash is appended so callers can concatenate relative paths directly.
      path = Application.streamingAssetsPath + "/";
      return path;
    }
    
    private static string host()
    {    
      string host = "svc.kitchen-app.example";
      
      // Only Staged changes the host; Live keeps the default.
      switch(mode)
      { 
        case Mode.Live       : break;
        case Mode.Staged     : host = "svc-stage.kitchen-app.example";  break;
      }    
      return host;
    }
    
    private static string bundleFolder()
    {
      string bundle = "bundle";
      bundle = "bundle-android";
      return bundle;    
    }
    
    private static string bundleResource()
    {
      string bundle = "stirfried-bundle";
      bundle = "stirfried-bundle-android";
      return bundle;    
    }
  }
}
