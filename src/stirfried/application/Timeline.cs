/*
 * Runs the strip of gesture prompts. Each requested gesture spawns a prompt prefab that slides
 * left toward a boundary and stops when it reaches it or comes within one unit of another prompt.
 * Completed gestures are queued and, at most once a second, each is matched to the first prompt of
 * its type, ranked, sent to GestureManager, shown on the prompt and removed, letting the rest
 * slide on. Stir prompts get their count from Utensil through updateStirCount. Prompts that run
 * out of time are resolved the same way, as Bad unless they are stirs, and a toss followed in the
 * queue by a stir scores as a combo.
 */
using UnityEngine;
using System.Collections.Generic;

namespace jargon.stirfried.application {
	public class Timeline : MonoBehaviour {
		public Transform boundary;
		public GameObject ranking;
		public GameObject utensil;
		public GameObject fliphint;

		/// <summary>
		/// Live prompts in spawn order; matching always takes the earliest prompt of a type.
		/// </summary>
		private readonly List<TimelineEvent> events = new List<TimelineEvent>();
		/// <summary>
		/// Completed gestures waiting for the next once-a-second pass.
		/// </summary>
		private readonly List<GestureManager.Gesture> pendingGestures = new List<GestureManager.Gesture>();
		/// <summary>
		/// A stir begun while no stir prompt was open; its count is kept here until endStir queues
		/// it.
		/// </summary>
		private GestureManager.Gesture pendingstir = null;
		/// <summary>
		/// Time of the last queue pass.
		/// </summary>
		private float tick;
		/// <summary>
		/// Latest stir count, read and reset to zero by getStirResult.
		/// </summary>
		private int stirred = 0;
		
		private bool cookingPaused = false;
		private bool fliprequested = false;
		
		private float velocityx;
		
		private static readonly bool debug = false;
		
		public void requestGesture( GestureManager.Gesture.Type gesturetype ) {
			spawn( gesturetype );
		}
		
		public void completeGesture( GestureManager.Gesture gesture ) {
			pendingGestures.Add( gesture );
		}
		
		/// <summary>
		/// Only the first stir prompt receives the count; without one, the count goes to a pending
		/// stir if there is one.
		/// </summary>
		public void updateStirCount( int count ) {
			foreach( TimelineEvent te in events ) {
				if( te.gesturetype == GestureManager.Gesture.Type.Stir ) {
					stirred = count;
					te.updatePoints(count);
					return;
				}
			}
			
			if( pendingstir != null ) {
				pendingstir.points = count;
			}
		}
		
		/// <summary>
		/// Starts the first stir prompt not yet started. If every stir prompt is running or none
		/// exists, a pending stir gesture is opened instead.
		/// </summary>
		public void beginStir() {
			foreach( TimelineEvent te in events ) {
				if( te.gesturetype == GestureManager.Gesture.Type.Stir ) {
					if( te.hasStarted() == false ) {
						te.startGesture();
		return;
					}
				}
			}
			
			pendingstir = new GestureManager.Gesture();
			pendingstir.type = GestureManager.Gesture.Type.Stir;
		}
		
		/// <summary>
		/// Stops the first running stir prompt, which reports its points through GestureManager;
		/// otherwise a pending stir is queued as completed.
		/// </summary>
		public void endStir() {
			foreach( TimelineEvent te in events ) {
				if( te.gesturetype == GestureManager.Gesture.Type.Stir ) {
					if( te.hasStarted() ) {
						te.stopGesture();
		return;
					}
				}
			}
			
			if( pendingstir != null ) {
				pendingGestures.Add( pendingstir );
				pendingstir = null;
			}
		}

		void Start () {
			tick = Time.time;
			fliprequested = false;
			cookingPaused = false;
			velocityx = 3.5f;
		}
		
		/// <summary>
		/// Queue matching runs at most once a second, so gestures finished within the same second
		/// are handled together, which lets a toss and a stir pair up as a combo. Movement and
		/// expiry run every frame.
		/// </summary>
		void Update () {
			if( cookingPaused ) return;
			
			if( Time.time - tick >= 1f ) {
				processQueue();
				tick = Time.time;
			}
			
			updatePositions();
			processExpired();
		}

		public bool flipRequested() { return fliprequested; }
		
		/// <summary>
		/// Once a flip prompt has been spawned, every later request is ignored; the flag is cleared
		/// only in Start.
		/// </summary>
		private void spawn( GestureManager.Gesture.Type gesturetype ) {
			if( fliprequested ) {
				return;
			}
			
			if( debug )
				Debug.Log( "Timeline.spawn " + gesturetype + ""  );
			
			fliprequested = gesturetype == GestureManager.Gesture.Type.Flip;
			
			string name = null;
			switch( gesturetype ) {
			case GestureManager.Gesture.Type.Toss:
				name = "timelineevent_toss";
				break;
			case GestureManager.Gesture.Type.Stir:
				name = "timelineevent_stir";
				break;
			case GestureManager.Gesture.Type.Flip:
				name = "timelineevent_flip";
				break;
			}
			
			if( name == null ) {
				return;
			}
			
			GameObject item = Instantiate( (GameObject)Resources.Load(name) ) as GameObject;
			
			if( item == null ) {
				return;
			}
			
			TimelineEvent te = item.GetComponent<TimelineEvent>();
			if( te != null ) {
				te.gesturetype = gesturetype;
				
				Transform trans = te.transform;
				trans.parent = this.transform;
				// New prompts start at the right end of the strip. If the last prompt is within
				// one unit, the new one is pushed right by that distance, so a gap of 0.4 moves it
				// from x 2.3 to 2.7.
				trans.localPosition = new Vector3( 2.3f, 0f, -0.1f );
				
				if( events.Count > 0 ) {
					float dist = Vector3.Distance( events[events.Count-1].transform.position, trans.position );
					if( dist < 1f ) {
						trans.localPosition = new Vector3(trans.localPosition.x+dist, trans.localPosition.y, trans.localPosition.z);
					}
				}
				
				// move along the timeline.
				te.rigidbody.velocity = new Vector3( -velocityx, 0f, 0f );
				
				events.Add( te );
				
				// Tells the utensil that collisions now count toward a stir; a flip instead shows
				// its hint.
				if( gesturetype == GestureManager.Gesture.Type.Stir ) {
					Utensil u = utensil.GetComponent<Utensil>();
					u.setStirTimelineEventAvailable(true);
				} else if( fliprequested ) {
					fliphint.SetActive(true);
				}
			}
		}

		private void processQueue() {
			// Each queued gesture is matched at most once. A gesture with no prompt of its type is
			// dropped, except for flips, which are handled below.
			for(int i=0; i<pendingGestures.Count; i++) {
				GestureManager.Gesture gesture = pendingGestures[i];
				int unmatched = events.Count;
				for(int j=0;j<events.Count; j++) {
					TimelineEvent te = events[j];
					if( te.gesturetype == gesture.type ) {
						
						// The combo is resolved against the toss prompt, while the stir entry
						// stays queued and is matched on the next loop step.
						if( gesture.type == GestureManager.Gesture.Type.Toss && pendingGestures.Count > i + 1 ) {
							GestureManager.Gesture next = pendingGestures[i+1];
							if( next.type == GestureManager.Gesture.Type.Stir ) {
								// combo
								processCombo( te, gesture, next );
								break;
							}
						}
						
						process(te, gesture);
						break;
					}
				}
				
				// A flip with no prompt to match is sent to GestureManager here; a matched one was
				// passed on by process with its timed rank.
				if( gesture.type == GestureManager.Gesture.Type.Flip ) {
					if( events.Count == unmatched ) GestureManager.instance.processGesture( gesture );
					fliphint.SetActive(false);
				}
			}
			pendingGestures.Clear();
		}
		
		/// <summary>
		/// Stir and flip ranks are computed here, from the stir count and from the prompt's timing;
		/// other gestures keep the rank they arrived with.
		/// </summary>
		private void process( TimelineEvent timelinevent, GestureManager.Gesture gesture ) {
			GestureManager.Gesture incommingGesture = gesture;
			
			if( gesture.type == GestureManager.Gesture.Type.Stir ) {
				incommingGesture = getStirResult();
			} else if( gesture.type == GestureManager.Gesture.Type.Flip ) {
				incommingGesture = getFlipResult(timelinevent);
			}
			
			GestureManager.instance.processGesture( incommingGesture );
			timelinevent.result( incommingGesture.rank );
			// Removal restarts any halted prompts so the strip closes up.
			removeGesture(timelinevent);
			
			bool stirexists = false;
			int count = events.Count;
			for(int j=0;j<count; j++) {
				TimelineEvent te = events[j];
				if( te.gesturetype == GestureManager.Gesture.Type.Stir ) {
					stirexists = true;
					break;
				}
			}
			
			// Stir collisions stop counting once no stir prompt remains.
			if( !stirexists && gesture.type == GestureManager.Gesture.Type.Stir ) {
				Utensil u = utensil.GetComponent<Utensil>();
				u.setStirTimelineEventAvailable(false);
			}
		}
		
		private void processCombo( TimelineEvent te, GestureManager.Gesture toss, GestureManager.Gesture stir ) {
			GestureManager.Gesture combo = new GestureManager.Gesture();
			combo.type = GestureManager.Gesture.Type.Combo;
			combo.rank = GestureManager.Gesture.Rank.Combo;
			// If getPoints gives the toss 10 and the stir has 4 points, the combo is worth 28.
			combo.points = (GestureManager.Gesture.getPoints(toss)+stir.points)*2;
			
			process(te, combo);
		}
		
		private void updatePositions() {
			foreach( TimelineEvent timelinevent in events ) {
				// Stopped prompts stay stopped here; only removeGesture sets them moving again.
				if( timelinevent.rigidbody.velocity.Equals(Vector3.zero) ) {
					continue;
				}
				
				float dist = Vector3.Distance(timelinevent.gameObject.transform.position, boundary.position);
				
				if( dist < 0.25f ) {
					timelinevent.rigidbody.velocity = Vector3.zero;
					continue;
				}
				
				foreach( TimelineEvent tl in events ) {
					// A prompt halts when any other prompt is within one unit, whether ahead of it
					// or behind it.
					if( tl.Equals(timelinevent) ) {
						continue;
					}
					
					dist = Vector3.Distance(timelinevent.gameObject.transform.position, tl.gameObject.transform.position);
					
					if( dist < 1f ) {
						timelinevent.rigidbody.velocity = Vector3.zero;
						break;
					}
				}
			}
		}
		
		private void processExpired() {
			// Expired prompts are gathered first because process removes them from events, which
			// cannot change while it is being enumerated.
			List<TimelineEvent> expired = new List<TimelineEvent>();
			foreach( TimelineEvent timelinevent in events ) {
				if( timelinevent.HasExpired() ) {
					expired.Add(timelinevent);
				}
			}
			
			foreach( TimelineEvent te in expired ) {
				GestureManager.Gesture expiredgesture = null;
				// No rank is set because process replaces stir gestures with getStirResult.
				if( te.gesturetype == GestureManager.Gesture.Type.Stir ) {
					// use the score from the stir the user did. 
					expiredgesture = new GestureManager.Gesture() { type = GestureManager.Gesture.Type.Stir };
				}
				
				// An expired flip also gets its rank from timing inside process; by then its time
				// factor is below zero, which gives Bad.
				if( expiredgesture == null ) {
					expiredgesture = new GestureManager.Gesture();
					expiredgesture.type = te.gesturetype;
					expiredgesture.rank = GestureManager.Gesture.Rank.Bad;
				}
				
				process( te, expiredgesture );
			}
		}
		
		private GestureManager.Gesture getStirResult() {
			if( debug )
				Debug.Log( "GetStirResult " + stirred );
			GestureManager.Gesture gesture = new GestureManager.Gesture();
			gesture.type = GestureManager.Gesture.Type.Stir;
			
			int portions = 0;
			// Portions count every non-particulate ingredient now cooking.
			foreach( Ingredient ingredient in Model.instance.cooking ) {
				// particulates don't count
				if( ingredient.particulate() == false )
					portions++; 
			}
			
			// 3 stirred of 4 portions is 0.75, which is not above 0.75, so the rank is Good.
			float percent = (float)stirred/(float)portions;
			if( percent > 0.75f ) {
				gesture.rank = GestureManager.Gesture.Rank.Perfect;
			} else if( percent > 0.5f ) {
				gesture.rank = GestureManager.Gesture.Rank.Good;
			} else if( percent > 0.1f ) {
				gesture.rank = GestureManager.Gesture.Rank.OK;
			} else {
				gesture.rank = GestureManager.Gesture.Rank.Bad;
			}
			
			gesture.points = stirred;
			
			// The count starts over for the next stir, both here and in the utensil's set of
			// touched objects.
			stirred = 0;
			
			Utensil u = utensil.GetComponent<Utensil>();
			u.resetStirredCount();
			
			return gesture;
		}
		
		private GestureManager.Gesture getFlipResult( TimelineEvent te ) {
			GestureManager.Gesture gesture = new GestureManager.Gesture();
			gesture.type = GestureManager.Gesture.Type.Flip;
			
			// Earlier answers score higher: answering at 20% of the prompt's time gives 0.8 and
			// Perfect, while 60% gives 0.4 and OK.
			float percent = te.timeFactor();
			if( percent > 0.7f ) {
				gesture.rank = GestureManager.Gesture.Rank.Perfect;
			} else if( percent > 0.5f ) {
				gesture.rank = GestureManager.Gesture.Rank.Good;
			} else if( percent > 0.1f ) {
				gesture.rank = GestureManager.Gesture.Rank.OK;
			} else {
				gesture.rank = GestureManager.Gesture.Rank.Bad;
			}
			
			return gesture;
		}
		
		private void removeGesture( TimelineEvent timelinevent ) {
			timelinevent.rigidbody.velocity = new Vector3( 0f, 0f, 0f );
			events.Remove(timelinevent);
			
			foreach( TimelineEvent te in events ) {
				// Only halted prompts away from the boundary are restarted; prompts sitting at the
				// boundary stay put.
				if( !te.rigidbody.velocity.Equals(Vector3.zero) ) {
					// already moving
					continue;
				}
				
				float dist = Vector3.Distance(te.gameObject.transform.position, boundary.position);
				if( dist > 0.25f ) {
					te.rigidbody.velocity = new Vector3( -velocityx, 0f, 0f );
				}
			}
		}
	}
}
