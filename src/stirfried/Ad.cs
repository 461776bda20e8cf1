/*
 * Controls the ad scene. On start it logs the screen view, hides its overlays and asks AdManager
 * to load an ad with itself as the listener. A skip, fail or close callback sets a close flag, and
 * the next Update skips the ad and loads the Serve scene.
 */
using UnityEngine;
using jargon.stirfried.application;
using jargon.unity.x;

namespace jargon.stirfried {
	public class Ad : MonoBehaviour, AdManager.AdListener {

		public GameObject messagetext;
		public GameObject skipbutton;
		public GameObject blackout;

		private bool close = false;
		private float starttime;

		void Start() {
			_Start();
		}

		void Update() {
			_Update();
		}

			public void AdSkip() {
			close = true;
		}
		/*
		 * ad listener
		 * */
		public void AdOpen() {
			blackout.SetActive(true);
		
		}
			public void AdFail() {
				close = true;
			}
			
			public void AdClose() {
				close = true;
			}

		/*
		 * private methods
		 * */
		private void _Start() {
			Singleton<AnalyticsManager>.instance.ScreenView("Ad");
			blackout.SetActive(false);
			SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.AdScene);
			Model.instance.currentScene = Model.Scenes.Ad;
			skipbutton.SetActive(false);
			messagetext.SetActive(false);
			starttime = Time.time;
			AdManager.instance.loadAd(this);
		}

		private void _Update() {
			if (close) {
				AdManager.instance.skip();
				Application.LoadLevel("Serve");
				SoundManager.instance.SceneChange(Model.Scenes.Serve);
			} else if (Time.time - starttime > 6) {
				skipbutton.SetActive(true);
			} else if (Time.time - starttime > 1.5) {
				messagetext.SetActive(true);
			}
		}
	}
}
