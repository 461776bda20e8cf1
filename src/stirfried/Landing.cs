using System.Collections;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried
{
	/// <summary>
	/// The first scene's controller, kept for the whole game: loads the model, registers itself as
	/// the dispatcher of button commands and model changes, fetches the catalogue and then shows Home.
	/// The dispatcher forwards each to the current scene's "Scene" object.
	/// </summary>
	public class Landing : MonoBehaviour, Command.Broadcaster, Model.Broadcaster
	{
		private static Landing dispatcher;

		void Awake()
		{
			if (dispatcher != null) {
				Destroy(gameObject);
				return;
			}
			dispatcher = this;
			DontDestroyOnLoad(gameObject);
		}

		void Start()
		{
			X.initialize();
			Model.instance.currentScene = Model.Scenes.Landing;
			Model.instance.load();
			Command.setBroadcaster(this);
			Model.instance.setBroadcaster(this);
			Singleton<SKUManager>.instance.fetchSKUs();
			StartCoroutine(showHome());
		}

		void OnDestroy()
		{
			if (dispatcher == this) { dispatcher = null; }
		}

		public void onCommand(string name)
		{
			GameObject scene = GameObject.Find("Scene");
			if (scene != null) {
				scene.BroadcastMessage(name, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void onModified(Model model)
		{
			GameObject scene = GameObject.Find("Scene");
			if (scene != null) {
				scene.BroadcastMessage("onModification", model, SendMessageOptions.DontRequireReceiver);
			}
		}

		private IEnumerator showHome()
		{
			// A failed fetch has SKUManager load NetworkError instead.
			while (!Singleton<SKUManager>.instance.hasFetched()) {
				yield return null;
			}
			Application.LoadLevel("Home");
			SoundManager.instance.SceneChange(Model.Scenes.Home);
		}
	}
}
