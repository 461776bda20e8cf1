/*
 * Renders captureCamera off-screen at resWidth by resHeight into JPEG bytes held in memory; save
 * writes them under the persistent data path and getBytes returns them. capture must succeed
 * before save, which reads those bytes.
 */
using UnityEngine;
using System.IO;
using jargon.unity.x;

namespace jargon.stirfried 
{
	public class CameraCapture : MonoBehaviour 
	{
	public Camera captureCamera;
	public int resWidth = 480;
	public int resHeight = 854;
	private byte[] bytes;
	
	public void capture()
	{
	  try 
	    {
	  	// Every call uses a new render texture and Texture2D, destroyed once read; bytes keeps
	  	// only the latest JPEG, and stays null if this throws.
	  	RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
	    captureCamera.targetTexture = rt;
	    Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
	    captureCamera.Render();
	    // ReadPixels copies from the active render texture, so rt is made active after rendering.
	    RenderTexture.active = rt;
	    screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
	    captureCamera.targetTexture = null;
	    RenderTexture.active = null;
	    Destroy(rt);
		bytes = screenShot.EncodeToJPG();
		Destroy(screenShot);
	    }
	    catch (System.Exception e)
	    {
	      Debug.Log(e);
	    }
	  }
	  
	public void save(string path, string filename)
	  {
        if (filename == null)
          return;
        
	    FileStream file = null;

	    // path is appended without a separator, so "/shots" yields persistentDataPath/shots.
	    string fullpath = Application.persistentDataPath + path;
        try 
	    {
	      if (!Directory.Exists (fullpath))
	        Directory.CreateDirectory (fullpath);
	      file = File.Create (fullpath + "/" + filename);
	      // With no prior capture, bytes is null and this throws, leaving the created file empty.
	      file.Write (bytes, 0, bytes.Length);
	      file.Flush ();
	      file.Close ();
	    }
	    catch (System.Exception e)
	    {
	      if (file != null)
            file.Close ();
	      Debug.Log (e);
	    }
	}

	public byte[] getBytes() {
	    return bytes;
	}
	
	}
}
