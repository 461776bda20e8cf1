/*
 * Wraps a Google Analytics tracker in a singleton that scenes call for screen views, events,
 * scores and purchases. The tracker is created in Start, or later when the app pauses or resumes.
 * Each public method hands off to a private one that returns early when analytics are off. Pausing
 * also saves the model, whether analytics are on or not.
 */
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.application;

namespace jargon.stirfried {
	public class AnalyticsManager : Singleton<AnalyticsManager> {
		private const string appname = "StirFried";
		private const string appid = "com.example.stirfried";
		private const string analyticsID = "UA-XXXXXXXX-X";
		private const string appversion = "1.0001";
		
		private GoogleAnalytics ga = null;
		/// <summary>
		/// Master switch: when false, every logging method returns without touching the tracker.
		/// </summary>
		private bool useanalytics = true;
		/*
		 * lifecycle
		 * */
		void Start()
		{
			_Start ();
		}
		
		/// <summary>
		/// Unity passes true on pause and false on resume; these end or start an analytics session.
		/// </summary>
		void OnApplicationPause (bool pauseStatus) {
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
				ga = new GoogleAnalytics(analyticsID, appname, appid, appversion, Singleton<AnalyticsManager>.instance);
			}
		}

		private void _ScreenView(string screen) {
			if (useanalytics && ga != null) {
				ga.LogScreen(screen);
			}
		}
		
		private void _logEvent(string category, string action="", string label="", int value=0) {
			if (useanalytics && ga != null) {
			    ga.LogEvent(category, action, label, value);
			}
		}

		/// <summary>
		/// The save comes before the analytics check, so pausing stores game state even with
		/// analytics off.
		/// </summary>
		private void session(bool pause) {
			if (pause) {
				Model.instance.save();
			}

			if (!useanalytics) {
				return;
			}
				
			if (ga == null) {
				ga = new GoogleAnalytics(analyticsID, appname, appid, appversion, Singleton<AnalyticsManager>.instance);
				
			}
			if (pause) ga.EndSession(); else ga.StartSession();
		}

		private void _acquire(SKU sku) {
			if (!useanalytics) {
				return;
			}
			ga.LogEvent("Acquire", sku.productid, sku.title, sku.quant); 
		}
		private void _prepare(SKU sku) {
			if (!useanalytics) {
				return;
			}
			ga.LogEvent("Prepare", sku.productid, sku.title, sku.quant); 
		}
		private void _score(float flavor, float present, float original) {
			if (!useanalytics) {
				return;
			}
			// Scores are sent as truncated hundredths, so a flavor of 0.876 is sent as 87.
			ga.LogEvent("Score", "FlavorScore", string.Empty, (int) (flavor*100)); 
			ga.LogEvent("Score", "PresentationScore", string.Empty, (int) (present*100)); 
			ga.LogEvent("Score", "OriginalityScore", string.Empty, (int) (original*100)); 
		}
		private void _complete(string recipename, float agscore, int level) {
			if (!useanalytics) {
				return;
			}
			ga.LogEvent("Complete", recipename, level.ToString(), (int) (agscore*100)); 
		}
		private void _purchase(string id, float price) {
			if (!useanalytics) {
				return;
			}
			ga.LogTransaction(id, price);
		}
		
	}
}
