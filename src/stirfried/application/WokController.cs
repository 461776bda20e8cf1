using UnityEngine;
using System.Collections.Generic;

namespace jargon.stirfried.application{
	/// <summary>
	/// Turns per-frame vertical acceleration into wok movement through push, pull and stabilise
	/// phases, and reports one graded toss per cycle.
	/// </summary>
	public class WokController  {

		private static readonly float OVERTOSS = 3f;
		private static readonly float PERFECTTOSS = 2;
		private static readonly float GOODTOSS = 1f;
		private static readonly float MAXTOSS = 5f;		// Max value of accel reached in case of perfect tossing
		private static readonly float PERFECTTOSS_RANGE = .5f;	// Error correction

		private static readonly float OVERTOSS_FORCEACCEL = 2.3f;
		private static readonly float PERFECTTOSS_FORCEACCEL = 1.5f;
		private static readonly float GOODTOSS_FORCEACCEL = .6f;
		private static readonly float MAXTOSS_FORCEACCEL = 4.5f;		// Max value of accel reached in case of perfect tossing
		private static readonly float PERFECTTOSS_RANGE_FORCEACCEL = .3f;	// Error correction


		private static readonly float THRESHOLD = .5f;

		private static readonly float FORWARDMULT = 120f;
		private static readonly float BACKMULT = -35f;		// Recoil
		

		private bool wokready = true;			// Wok is sitting ready to be tossed
		
		private bool pulling;
		private bool pushing;
		private bool stabalizing;
		private int stabalizer;

		private float maxpush;
		private float maxpull;

		private static readonly bool debug = false;

		// Tossing Finite State Machine
		// Has it been pushed
		// Has it been pulled
		// Has it stabalized in the centre
		// Drive up to the front
		// Drive back to the back
		
		public void Start() {
			_Start();
		}

		public float tick() {
			return _Update();
		}


		private float wokadvancey;

		private bool forceAccel;		// iOS (iPhone) gyro is too sensitive - using accel 

		private void _Start() {
			// Devices without a gyroscope use raw accelerometer input and the _FORCEACCEL
			// thresholds.
			if(SystemInfo.supportsGyroscope) {
				Input.gyro.enabled = true;
			} else {
				forceAccel = true;
			}
		}

		private List<float> gestureinputlist = new List<float>();

		// Returns the next queued gesture input, or 0 if none is queued
		private float _Update() {
			// Sampled before dequeuing, so a value produced this frame is returned on the same
			// tick.
			checkTossGesture();
			float after;
			if(gestureinputlist.Count > 0) {
				after = gestureinputlist[0];
				gestureinputlist.RemoveAt(0);
				return after;
			}
			return 0;
		}

		private float yVal;			// How hard should we throw?	

		private void checkTossGesture() {
			float inputval;
			float inputval2;

			Vector3 accel = Input.acceleration;
			inputval = accel.y;
			inputval2 = accel.y;

			// iOS (iPhone) gyro is too sensitive - using accel
			if(!forceAccel ) {
				inputval = Input.gyro.userAcceleration.y;
			}

			float inputMag = Mathf.Abs(inputval);
			

			if(stabalizing) {
				stabalizer++;
				// Grades on the fourth stabilising tick; the recoil value keeps being queued until
				// then.
				if(stabalizer > 3) {
					if(debug)
					Debug.Log("##### wok stabalized");
					tossResults();
					// Must follow tossResults, which reads the push and pull state cleared here.
					resetWokMotion();
				}
			} else {
				// A new toss starts only from rest and above THRESHOLD.
				if(yVal == 0 && wokready) {
					if(inputval > THRESHOLD) {
						pushing = true;
						maxpush = inputMag;
						// Without forceAccel, input 2.5 gives 2.5 / 5 * 120 = 60.
						yVal = (inputMag / (forceAccel?MAXTOSS_FORCEACCEL:MAXTOSS)) * FORWARDMULT;
						wokready = false;
						wokadvancey = yVal;
						if(debug)
						Debug.Log("##### started push - maxpush = " + maxpush + " yVal " + yVal);
					}
				} else if(pushing) {
					if(inputval > maxpush && !pulling) {
						maxpush = inputMag;
						// Only the rise over what was already sent is queued: a new peak of 3
						// gives 72, so 72 - 60 = 12 is queued.
						float newYVal = (inputMag / (forceAccel?MAXTOSS_FORCEACCEL:MAXTOSS)) * FORWARDMULT;
						// Prevents the "slingshot" effect of tossing the wok backwards
						yVal = newYVal - wokadvancey;
						wokadvancey = newYVal;
						if(debug)
							Debug.Log("##### pushing - yVal " + yVal);
					} else {
						// Frames with no new peak queue nothing unless the pull starts below.
						yVal = 0;
						if(pulling) {
							stabalizer = 0;
							stabalizing = true;
							yVal = (maxpush / (forceAccel?MAXTOSS_FORCEACCEL:MAXTOSS)) * BACKMULT;
							if(debug)
							Debug.Log("##### Start Stabalizing!!! (Start tilt/pull back) yVal " + yVal);
						} else {
							// Uses raw accelerometer y even when the gyro drives the push.
							if(inputval2 < .1f) {		// Pull back wok to centre
								maxpull = inputval2;
								pulling = true;
								// Recoil scales with the push peak: 2.5 gives 2.5 / 5 * -35 =
								// -17.5.
								yVal = (maxpush / (forceAccel?MAXTOSS_FORCEACCEL:MAXTOSS)) * BACKMULT;
								if(debug)
								Debug.Log("##### Prepare Stabalizing!!! (Prepare tilt/pull back) yVal " + yVal);
							} else {
								if(debug)
								Debug.Log("##### Still pushing gesture (Need to be tilt/pull back)!!! yVal " + yVal);			// Still pushing gesture - not balanced			
							}
						}
					}
				}
			}
			
			if(yVal != 0)
				gestureinputlist.Add(yVal);			// Add to the input List
		}


		void tossResults() {
			GestureManager.Gesture gesture = new GestureManager.Gesture();
			gesture.type = GestureManager.Gesture.Type.Toss;
			if(pushing && pulling) {
				string results = null;

				float diff = maxpush - maxpull;
			

				if(debug)
					Debug.Log("reveresed push - diff = " + diff);
				// With forceAccel, over-toss is judged on the push peak alone, not on the
				// difference.
				if(forceAccel?( maxpush > OVERTOSS_FORCEACCEL):(diff > OVERTOSS) ) {
					results = "OVER TOSS!";
					gesture.rank = GestureManager.Gesture.Rank.Bad;
				} else if(Mathf.Abs(diff - (forceAccel?PERFECTTOSS_FORCEACCEL:PERFECTTOSS)) < (forceAccel?PERFECTTOSS_RANGE_FORCEACCEL:PERFECTTOSS_RANGE)) {
					results = "PERFECT!";
					gesture.rank = GestureManager.Gesture.Rank.Perfect;
				} else if(diff > (forceAccel?GOODTOSS_FORCEACCEL:GOODTOSS)) {
					results = "GOOD!";
					gesture.rank = GestureManager.Gesture.Rank.Good;
				} else {
					results = "OK!";
					gesture.rank = GestureManager.Gesture.Rank.OK;
				}

				if(debug)
					Debug.Log(results);
			} else {
				if(debug)
					Debug.Log(  "incomplete gesture - BAD!");
				gesture.rank = GestureManager.Gesture.Rank.Bad;
			}
			GestureManager.instance.completeGesture(gesture);
		}

		void resetWokMotion() {
			pulling = false;
			pushing = false;
			stabalizing = false;
			yVal = 0;
			maxpush = 0;
			maxpull = 0;
			stabalizer = 0;
			wokready = true;
			wokadvancey = 0;
		}

	}
}
