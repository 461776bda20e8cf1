/*
 * A single timed prompt on the timeline. It steps through sprites as its time passes, turns on a
 * warning animation on the last sprite and flags itself expired when time runs out, leaving
 * Timeline to resolve it. For stirs it also tracks a running gesture that Timeline starts and
 * updates, reporting it to GestureManager when stopped or after two seconds. When ranked, it plays
 * the matching sound, shows a result prefab and destroys itself a second later.
 */
using jargon.stirfried.application;
using UnityEngine;

namespace jargon.stirfried.application {
	public class TimelineEvent : MonoBehaviour {
		public SpriteRenderer timebasedsprite;
		public Sprite[] sprites;
		public Animator warninganim;
		/// <summary>
		/// Set by Timeline right after instantiation, before Start runs.
		/// </summary>
		public GestureManager.Gesture.Type gesturetype;

		private bool expired = false;
		private float starttime;
		private float duration;
		private float ratio = 0f;
		
		private bool gesturestarted = false;
		private float gestureStartTime;
		private int gesturepoints;
		
		#region Hooks
		public bool HasExpired() {
			return expired;
		}
		
		/// <summary>
		/// 1 when the prompt appears, falling to 0 at its end and below 0 once overdue.
		/// </summary>
		public float timeFactor() { return 1f - ratio; }
		public void result( GestureManager.Gesture.Rank rank ) {
			_result(rank);
		}

		public void startGesture() {
			_startGesture();
		}
		
		public bool hasStarted() {
			return gesturestarted;
		}
			
		public void updatePoints( int points ) {
			_updatePoints( points );
		}
		
		public void stopGesture() {
			_stopGesture();
		}
		#endregion
		
		void Start() {
			_Start();
		}
		
		void Update() {
			_Update();
		}
		
		private void _Start() {
			gesturestarted = false;
			starttime = Time.time;
			// Higher difficulty gives less time: difficulty 0.25 gives four seconds, and 2 gives
			// half a second.
			duration = 1f/Model.instance.player.LevelDifficulty();
			ratio = 0f;
			timebasedsprite.sprite = sprites[0];
			warninganim.enabled = false;
		}
		
		private void _Update() {
			if( expired )
				return;
			
			float deltatime = Time.time - starttime;
			ratio = deltatime/duration;
			
			// With 4 sprites, a ratio of 0.6 selects sprite 2; the clamps cover overdue and
			// negative values.
			int index = (int)(ratio*sprites.Length);
			
			if( index >= sprites.Length ) {
				index = sprites.Length - 1;
			}
			
			if( index < 0 ) {
				index = 0;
			}
			
			timebasedsprite.sprite = sprites[index];
			
			if( index == sprites.Length-1 ) {
				warninganim.enabled = true;
			}
			
			// Once expired, Update does nothing more, so the sprite and ratio freeze and
			// timeFactor keeps its last value.
			if( deltatime > duration ) {
				expired = true;
			}
			
			if( gesturestarted && (Time.time - gestureStartTime) >= 2f ) {
				// automatically mark an event as complete after two seconds.
				_stopGesture();
			}
		}
		
		private void _startGesture() {
			gesturestarted = true;
			gestureStartTime = Time.time;
		}
		
		private void _updatePoints( int points ) {
			gesturepoints = points;
		}
		
		/// <summary>
		/// Reported with a Neutral rank; the final rank is assigned later, when Timeline processes
		/// the queued gesture.
		/// </summary>
		private void _stopGesture() {
			gesturestarted = false;
			
			GestureManager.Gesture gesture = new GestureManager.Gesture();
			gesture.type = gesturetype;
			gesture.rank = GestureManager.Gesture.Rank.Neutral;
			gesture.points = gesturepoints;
			
			GestureManager.instance.completeGesture( gesture );
		}
		
		private void _result( GestureManager.Gesture.Rank rank ) {
			// TossSound stands for no sound here, so Neutral and any other unlisted rank stays
			// silent.
			SoundManager.SoundEffect soundeffect = SoundManager.SoundEffect.TossSound;
			
			string resultprefab = null;
			float offset = 0f;
			bool tosssprite = true;
			
			switch( rank ) {
			// OK plays its sound but shows no prefab, so the prompt's sprites stay visible until
			// it is destroyed.
			case GestureManager.Gesture.Rank.OK:
				soundeffect = SoundManager.SoundEffect.ResultOK;
				break;
			case GestureManager.Gesture.Rank.Good:
				soundeffect = SoundManager.SoundEffect.ResultGood;
				tosssprite = false;
				resultprefab = "GestureResult_Good";
				break;
			case GestureManager.Gesture.Rank.Perfect:
				soundeffect = SoundManager.SoundEffect.ResultPerfect;
				resultprefab = "GestureResult_Perfect";
				break;
			case GestureManager.Gesture.Rank.Combo:
				soundeffect = SoundManager.SoundEffect.ResultCombo;
				resultprefab = "GestureResult_Combo";
				offset = -0.75f;
				break;
			case GestureManager.Gesture.Rank.Bad:
				resultprefab = "GestureResult_Bad";
				tosssprite = false;
				soundeffect = SoundManager.SoundEffect.ResultBad;
				break;
			}
			
			if( soundeffect != SoundManager.SoundEffect.TossSound ) {
				SoundManager.instance.playSoundEffect( soundeffect );
			}
			
			if( resultprefab != null ) {
				GameObject item = Instantiate( (GameObject)Resources.Load(resultprefab) ) as GameObject;
			
				if( item != null ) {
					item.transform.parent = this.transform;
					Vector3 position = Vector3.zero;
					position.z = -0.1f;
					if( offset != 0f ) {
						position.y = offset;
					}
					
					item.transform.localPosition = position;
					item.SetActive(true);
					
					// For Perfect and Combo the prompt's own sprite is hidden behind the result;
					// Good and Bad leave it showing.
					if( tosssprite ) {
						SpriteRenderer sr = GetComponent<SpriteRenderer>();
						if (sr != null) {
							sr.enabled = false;
						}
					}
					
					timebasedsprite.enabled = false;
				}
			}
			
			// Invoke finds the method by its name, so renaming destroy stops the prompt from being
			// removed.
			Invoke("destroy", 1.0f);
		}
		
		private void destroy() {
			Destroy(gameObject);
		}
	}
}
