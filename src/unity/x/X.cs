/*
 * Library entry point that logs its version once and can dump Application settings. The static
 * constructor runs before X is first used, so the first call to initialize or info writes the
 * version line. Later calls, including the throwaway instance built by initialize, add no further
 * version output.
 */
using UnityEngine;

namespace jargon.unity.x
{
#pragma warning disable RECS0044 // Static members should be referenced using their type name
#pragma warning disable RECS0045 // Make member 'static'


	public class X
	{
		/// <summary>
		/// Used in the static constructor's log line, which reads "Jargon X V1.001".
		/// </summary>
		public const string VERSION = "1.001";

		private X()
		{
		}

		static X()
		{
			Debug.Log("Jargon X V" + VERSION);
		}

		public static void initialize()
		{
			_initialize();
		}

		public static void info()
		{
			_info();
		}

		private static void _initialize()
		{
			new X();
		}

		private static void _info()
		{
			// Each line writes one Application property to the log as "name: value"; the method
			// only reads settings and changes nothing.
			Debug.Log("absoluteURL: " + Application.absoluteURL);
			Debug.Log("backgroundLoadingPriority: " + Application.backgroundLoadingPriority);
			Debug.Log("dataPath: " + Application.dataPath);
			Debug.Log("genuine: " + Application.genuine);
			Debug.Log("internetReachability: " + Application.internetReachability);
			Debug.Log("isEditor: " + Application.isEditor);
			Debug.Log("levelCount: " + Application.levelCount);
			Debug.Log("loadedLevel: " + Application.loadedLevel);
			Debug.Log("loadedLevelName: " + Application.loadedLevelName);
			Debug.Log("persistentDataPath: " + Application.persistentDataPath);
			Debug.Log("platform: " + Application.platform);
			Debug.Log("runInBackground: " + Application.runInBackground);
			Debug.Log("streamingAssetsPath: " + Application.streamingAssetsPath);
			Debug.Log("systemLanguage: " + Application.systemLanguage);
			Debug.Log("targetFrameRate: " + Application.targetFrameRate);
			Debug.Log("temporaryCachePath: " + Application.temporaryCachePath);
			Debug.Log("unityVersion: " + Application.unityVersion);
			Debug.Log("webSecurityEnabled: " + Application.webSecurityEnabled);
			Debug.Log("webSecurityHostUrl: " + Application.webSecurityHostUrl);
		}
	}


#pragma warning restore RECS0044 // Static members should be referenced using their type name
#pragma warning restore RECS0045 // Make member 'static'
}
