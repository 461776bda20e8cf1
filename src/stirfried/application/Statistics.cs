/*
 * Tracks how long one ingredient has been in the wok against an ideal time scaled by the heat. It
 * swaps the portion's material once the ingredient is cooked and again once it is burned, and
 * scores the time spent. Callers construct it when cooking starts, call update regularly, and
 * shift the start time on resume.
 */
using UnityEngine;
using jargon.stirfried.application;

namespace jargon.stirfried.application {
	public class Statistics  {
		public readonly Ingredient ingredient;
		public readonly string ingredienttitle;
		
		private float tossrate = 1f;
		private float timeinWok = 0f;
		private float startTime;
		
		private readonly float ict;
		
		private bool cooked = false;
		private bool burned = false;
		
		private static readonly bool debug = false;
		
		public Statistics( Ingredient _ingredient ) {
			ingredient = _ingredient;
			startTime = Time.time;
			// Higher temperature shortens the ideal time: an ideal time of 30 at temperature 2
			// gives 15. The value is fixed at construction, so later heat changes don't affect it.
			ict = ingredient.idealCookTime/Model.instance.heat.temperature;
			ingredienttitle = ingredient.title.ToString();
		}
		
		public void update() {
			_update();
		}
		
		public float cookScore() {
			return _cookScore();
		}
		
		public float tossRate() {
			return tossrate;
		}
		
		public bool isBurned() {
			return burned;
		}
		
		public float timeInWok() {
			return timeinWok;
		}
		
		public float idealCookTime() {
			return ict;
		}
		
		public void pauseStatistics() {
			_pauseStatistics();
		}
		
		public void resumeStatistics(Model _model) {
			_resumeStatistics(_model);
		}
		
		private void _update() {
			// An ideal time of zero switches tracking off entirely.
			if(ict == 0) {
				return;
			}
			
			timeinWok = Time.time - startTime;
			if( !cooked ) {
				// The ingredient counts as cooked five seconds before the ideal time: at 10
				// seconds when ict is 15. With ict below 5 it is cooked on the first update.
				if( timeinWok >= (ict-5) ) {
					if( debug )
						Debug.Log( ingredient.name + " is cooked");
					cooked = true;
					
					setMaterial( ingredient.cookedMaterial );
				}
			} else {
				// Burning is checked only after cooking, at twice the ideal time: 30 seconds for
				// an ict of 15.
				if( !burned && timeinWok >= ict*2 ) {
					if( debug )
						Debug.Log( ingredient.name + " is burned");
					burned = true;
					
					setMaterial( ingredient.burntMaterial );
				}
			}
		}
		
		private void _pauseStatistics() {
			
		}
		
		private void _resumeStatistics(Model _model) {
			// Moves the start forward by the paused time so that time is not counted in timeInWok.
			startTime += _model.cookingPausedTime;
		}
		
		private float _cookScore() {
			float rateScore = 0f;
			
			// Peaks at 1 at the ideal time and falls on either side: with ict 15, 10 seconds gives
			// 0.67 and 30 seconds gives 0.5. It uses the time from the last update.
			if(timeinWok<ict) {
				rateScore = timeinWok/(float)ict;
			} else {
				rateScore = ict/(float)timeinWok;
			}
			
			return rateScore;
		}
		
		private void setMaterial(Material material) {
			if( material == null )
				return;
			
			if( ingredient.portion != null ) {
				// Only the first renderer found in the portion's hierarchy is changed.
				Renderer renderer = ingredient.portion.GetComponentInChildren<Renderer>();
				if( renderer != null ) {
					if( debug )
						Debug.Log( ingredient.name + " changing material" );
					renderer.material = material;
				} else if( debug )
					Debug.Log( ingredient.name + " has no renderer!");
			}
		}
	}
}
