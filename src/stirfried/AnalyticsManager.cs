using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.application;

namespace jargon.stirfried {
	public class AnalyticsManager : Singleton<AnalyticsManager> {
		private const string appname = "StirFried";
		private const string appid = "com.example.stirfried";
		private const string analyticsID = "UA-XXXXXXXX-X";
		private const string appversion = "1.0001";
		
		private GoogleAnalyticsForApps ga = null;
		private bool useanalytics = true;
		/*
		 * lifecycle
		 * */
		void Start()
		{
			_Start ();
		}
		
		void OnApplicationPause (bool pauseStatus) {
			// Pausing saves the model, and analytics reports a session end on pause and a session
			// start on resume.
			session(pauseStatus);
		}

		/*
 			* interfaces
 			* */
		public void ScreenView(string screen) {
			_ScreenView(screen);
		}
		
		public void logevent(string category, string action="", string label="", int value=0) {
			_logEvent(category, action, label, value);
		}

		public void purchase(string id, float price) {
			_purchase(id, price);
		}

		public void acquire(SKU sku) {
			_acquire(sku);
		}
		
		public void prepare(SKU sku) {
			_prepare(sku);
		}
		
		public void score(float flavor, float present, float original) {
			_score (flavor, present, original);
		}
		
		public void complete(string recipename, float agscore, int level) {
			_complete (recipename, agscore, level);
		}

	/*
 		* private methods
 		* */
		private void _Start() {
			if (!useanalytics) {
				return;
			}
			if (ga == null) {
				ga = new GoogleAnalyticsForApps(analyticsID, appname, appid, appversion, Singleton<AnalyticsManager>.instance);
			}
		}

		private void _ScreenView(string screen) {
			if (useanalytics && ga != null) {
				ga.TrackAppview(screen);
			}
		}
		
		private void _logEvent(string category, string action="", string label="", int value=0) {
			if (useanalytics && ga != null) {
			    // Action and label reach TrackEvent in swapped order compared with this method's
			    // parameters.
			    ga.TrackEvent(category, label, action, value);
			}
		}

		private void session(bool pause) {
			if (pause) {
				Model.instance.save();
			}

			if (!useanalytics) {
				return;
			}
				
			// Built here too because a pause or resume can arrive before Start has run.
			if (ga == null) {
				ga = new GoogleAnalyticsForApps(analyticsID, appname, appid, appversion, Singleton<AnalyticsManager>.instance);
				
			}
			ga.TrackSession(!pause,Model.instance.currentScene.ToString());
		}

		private void _acquire(SKU sku) {
			if (!useanalytics) {
				return;
			}
			// These event methods skip the null check, so calling them before ga exists throws.
			ga.TrackEvent("Acquire", sku.title, sku.productid, sku.quant); 
		}
		private void _prepare(SKU sku) {
			if (!useanalytics) {
				return;
			}
			ga.TrackEvent("Prepare", sku.title, sku.productid, sku.quant); 
		}
		private void _score(float flavor, float present, float original) {
			if (!useanalytics) {
				return;
			}
			// Scores are sent as whole hundredths: 0.857 becomes 85.
			ga.TrackEvent("Score", string.Empty, "FlavorScore", (int) (flavor*100)); 
			ga.TrackEvent("Score", string.Empty, "PresentationScore", (int) (present*100)); 
			ga.TrackEvent("Score", string.Empty, "OriginalityScore", (int) (original*100)); 
		}
		private void _complete(string recipename, float agscore, int level) {
			if (!useanalytics) {
				return;
			}
			ga.TrackEvent("Complete", level.ToString(), recipename, (int) (agscore*100)); 
		}
		private void _purchase(string id, float price) {
			
		}
		
	}
}
