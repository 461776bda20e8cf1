using System;
using UnityEngine;

namespace jargon.stirfried.application {
	public class AdManager : MonoBehaviour, jargon.unity.x.amazonads.IAmazonAdListener {
		public interface AdListener {
			void AdOpen();
			void AdFail();
			void AdClose();
		}

		jargon.unity.x.amazonads.AmazonInterstitial amazon;
		AdListener listener;
		GoogleMobileAds.Api.InterstitialAd admob;

		private static readonly bool TESTING = false;

		private AdManager() {}
		public static AdManager instance = null;

		void Awake() {
			if (instance == null) {
				DontDestroyOnLoad(gameObject);
				instance   = this;
			} else if (instance != this) {
				Destroy(gameObject);
			}
		}

		void Start() {
			_Start();
		}

		public void loadAd(AdListener _listener) {
			_loadAd(_listener);
		}

		public void skip() {
			listener = null;
		}

		//amazon listener
		public void AdLoaded(string dummy = "") {
			_AdLoaded();
		}

		public void AdLoadFailed(string error) {
			_AdLoadFailed(error);
		}

		public void AdClosed(string dummy = "") {
			_AdClosed();
		}

		public void AdExpanded(string dummy = "") {
		}

		public void AdCollapsed(string dummy = "") {
		}

		//admob listener
		public void Loaded(object sender, EventArgs args) {
			_Loaded(sender, args);
		}

		public void Failed(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) {
			_Failed(sender, args);
		}

		public void Closed(object sender, EventArgs args) {
			_Closed(sender, args);
		}

		public void OnAdEvent(string strMessage) {  
			Debug.Log(strMessage);
		}

		//Private

		private void _Start() {
		}

		private void _loadAd(AdListener _listener) {
			listener = _listener;
			amazon = new jargon.unity.x.amazonads.AmazonInterstitial("YOUR_AMAZON_APP_KEY", TESTING, this);
			amazon.Load();
		}

		private void _AdLoaded() {
			if (listener != null) {
				amazon.Show();
				listener.AdOpen();
			}
		}

		private void _AdLoadFailed(string error) {
			AdMob();
		}

		private void _AdClosed() {
			if (listener != null) {
				listener.AdClose();
			}
		}

		private void _Loaded(object sender, EventArgs args) {
			if (listener != null) {
				admob.Show();
				listener.AdOpen();
			}
		}

		private void _Failed(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) {
			if (listener != null) {
				listener.AdFail();
			}
			admob.Destroy();
		}

		private void _Closed(object sender, EventArgs args) {
			if (listener != null) {
				listener.AdClose();
			}
			admob.Destroy();
		}

		private void AdMob() {
      string id = "unused";
#if UNITY_ANDROID
      id = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
#endif
			admob = new GoogleMobileAds.Api.InterstitialAd(id);
			admob.AdLoaded        += Loaded;
			admob.AdFailedToLoad  += Failed;
			admob.AdClosed        += Closed;

			admob.LoadAd(Request());
		}

		private GoogleMobileAds.Api.AdRequest Request() {
			return new GoogleMobileAds.Api.AdRequest.Builder()
				.AddTestDevice("SIMULATOR")
				.AddTestDevice("YOUR_TEST_DEVICE_ID")  //LG G2
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg", "9B30FF")
				.Build();
		}
	}
}
