/*
 * A single shared instance relays gesture requests, completions and stir counts to the Timeline
 * passed to init, and keeps a history of processed gestures. Relays made before init are dropped.
 * startStir and stopStir call the Timeline directly, so they need init first. processGesture
 * appends to the history and sets the flip flag from the latest gesture alone. The nested Gesture
 * holds type, rank, points and timestamp, and getPoints turns type and rank into a score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using jargon.stirfried.application;

namespace jargon.stirfried
{
	// GestureManager
	// Handles gestures made by the player during the session.
	// Interacts with other views to determine head and tail of
	// a Gesture and calculates effects of gestures - particulate
	// energy, taste, points, success, etc.
	
	public class GestureManager
	{
		// Gesture
		// An entity representing a user's action and its effect on the session
		// Type: Toss, Stir, Flip.
		// Points: user score change after completion. Generally, a success means
		// positive and a failure means negative points.
		public class Gesture
		{
			public enum Type {None = 0, Toss = 1, Stir = 2, Flip = 3, Combo = 4};
			public enum Rank {Neutral = 0, Bad = 1, OK = 2, Good = 3, Perfect = 4, Combo = 5};
			
			public Type type;
			public Rank rank;
			public int points;
			public float timestamp;
			
			/// <summary>
			/// Scores come only from type and rank; the gesture's points field is not read. Toss
			/// Perfect gives 25, Stir Bad gives -2 and Flip Good gives 5. Neutral or Combo ranks,
			/// and None or Combo types, fall through to 0.
			/// </summary>
			public static int getPoints(Gesture gesture)
			{
				switch (gesture.type)
				{
				case GestureManager.Gesture.Type.Toss:
					switch (gesture.rank)
					{
					case GestureManager.Gesture.Rank.Bad:
						return -10;
					case GestureManager.Gesture.Rank.OK:
						return 10;
					case GestureManager.Gesture.Rank.Good:
						return 15;
					case GestureManager.Gesture.Rank.Perfect:
						return 25;
					}
					break;
				case GestureManager.Gesture.Type.Stir:
					switch (gesture.rank)
					{
					case GestureManager.Gesture.Rank.Bad:
						return -2;
					case GestureManager.Gesture.Rank.OK:
						return 2;
					case GestureManager.Gesture.Rank.Good:
						return 4;
					case GestureManager.Gesture.Rank.Perfect:
						return 8;
					}
					break;
				case GestureManager.Gesture.Type.Flip:
					switch (gesture.rank)
					{
					case GestureManager.Gesture.Rank.Bad:
						return -2;
					case GestureManager.Gesture.Rank.OK:
						return 2;
					case GestureManager.Gesture.Rank.Good:
						return 5;
					case GestureManager.Gesture.Rank.Perfect:
						return 10;
					}
					break;
				}
				return 0;
			}
			
			public override string ToString ()
			{
				// Flip with Good gives "Flip result: GOOD!". Type None leaves the prefix empty,
				// and rank Neutral falls to the default "OK".
				string retval = string.Empty;
				switch (type)
				{
				case Type.Toss:
					retval = "Toss";
					break;
				case Type.Stir:
					retval = "Stir";
					break;
				case Type.Flip:
					retval = "Flip";
					break;
				case Type.Combo:
					retval = "Combo";
					break;						
				}
				
				retval += " result: ";
				
				switch (rank)
				{
				case Rank.Bad:
					retval += "BAD!";
					break;
				case Rank.OK:
					retval += "OK";
					break;
				case Rank.Good:
					retval += "GOOD!";
					break;
				case Rank.Perfect:
					retval += "PERFECT!!";
						break;
				case Rank.Combo:
					retval += "COMBO";
						break;
				default:
						retval += "OK";
					break;
				}
				
				return retval;
			}
		}
		
		/// <summary>
		/// Stays null until init. Relays check for null, but startStir and stopStir do not.
		/// </summary>
		private Timeline timeline = null;
		/// <summary>
		/// getGestures hands out this same list object, so changes made by a caller alter the
		/// stored history.
		/// </summary>
		private readonly List<Gesture> gestures = new List<Gesture>();
		/// <summary>
		/// Reflects only the most recent processed gesture, not whether any flip ever happened.
		/// </summary>
		private bool flipover = false;
		
		public static readonly GestureManager instance = new GestureManager();

		public void init(Timeline _timeline)
		{
			_init(_timeline);
		}
		
		public void requestGesture(Gesture.Type type)
		{
			_requestGesture(type);
		}
		
		public void completeGesture(Gesture gesture)
		{
			_completeGesture(gesture);
		}
		
		public void processGesture(Gesture gesture)
		{
			_processGesture(gesture);
		}
		
		public void startStir()
		{
			timeline.beginStir();
		}
		
		public void stopStir()
		{
			timeline.endStir();
		}
		
		public void updateStirCount(int count)
		{
			_updateStirCount(count);
		}
		
		public bool hasFlipped()
		{
			return flipover;
		}
		
		public List<Gesture> getGestures()
		{
			return gestures;
		}
		
		// --------------------------------------------------
		// Private
		
		void _init(Timeline _timeline)
		{
			timeline = _timeline;
			// Clearing here lets each init start a session with an empty history and no flip.
			gestures.Clear();
			flipover = false;
		}
		
		void _requestGesture(Gesture.Type type)
		{
			if (timeline != null)
			{
				timeline.requestGesture(type);
			}
		}
		
		void _completeGesture(Gesture gesture)
		{
			if (timeline != null)
			{
				timeline.completeGesture(gesture);
			}
		}

		void _processGesture(Gesture gesture)
		{
			if (gesture != null)
			{			
				gestures.Add(gesture);
				// Overwritten on every gesture, so Flip followed by Stir leaves this false.
				flipover = gesture.type == Gesture.Type.Flip;
			}
		}
		
		void _updateStirCount(int count)
		{
			if (timeline != null)
			{
				timeline.updateStirCount(count);
			}
		}
	}
}
