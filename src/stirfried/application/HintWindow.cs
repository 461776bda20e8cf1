/*
 * Builds an order of ingredients from a recipe. Each frame it picks the first remaining one as the
 * next hint and writes its title to Model.instance.hintText when due. startCooking must run before
 * Update does anything. addIngredient removes the added item from the order, clears a matching
 * hint and starts the cook clock on the first timed ingredient. Once nothing is left and the cook
 * time has passed, it requests one Flip gesture. Pause and resume shift the clock so paused time
 * is left out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jargon.stirfried.application
{	
	// HintWindow
	// Read ingredient order from recipe.
	// Follow cook progress, giving hints on next ingredient to
	// add.
	
	public class HintWindow : MonoBehaviour 
	{
		private static readonly bool debug = false;
		
		/// <summary>
		/// Longest idealCookTime among timed ingredients. Hints are timed backward from it, and it
		/// stays 0 when no ingredient is timed.
		/// </summary>
		float totalCookTime = 0f;
		/// <summary>
		/// Zero means the cook clock has not started; Update then treats cooking time as 0.
		/// </summary>
		float startCookTime = 0f;
		bool started = false;
		bool paused = false;
		/// <summary>
		/// Current hint target. Null makes the next Update pick the head of sortedList.
		/// </summary>
		Ingredient next = null;
		/// <summary>
		/// Text last written to the model, or null when no hint is showing.
		/// </summary>
		string showingtext = null;

		/// <summary>
		/// Remaining ingredients in hint order, each paired with its ideal cook time.
		/// </summary>
		readonly List<KeyValuePair<Ingredient,float>> sortedList = new List<KeyValuePair<Ingredient,float>>();
				
		void Update()
		{
			_Update();
		}
		
		public void startCooking(Dictionary<string, Ingredient> ingredients)
		{
			_startCooking(ingredients);
		}
		
		public void addIngredient(Ingredient ingredient)
		{
			_addIngredient(ingredient);
		}
		
		public void pauseHint()
		{
			_pauseHint();
		}
		
		public void resumeHint(Model _model)
		{
			_resumeHint(_model);
		}
		
		// --------------------------------------------------------------
		// Private
		
		void _startCooking(Dictionary<string, Ingredient> _ingredients)
		{	
			if (debug)
			{
				Debug.Log ("HintWindow.startCooking");
			}
			
			// Removes duplicates by ingredient name, keeping the first one seen.
			Dictionary<string, Ingredient> ingredients = new Dictionary<string, Ingredient>();
			foreach (var kvp in _ingredients)
			{
				Ingredient ingredient = kvp.Value;
				if (!ingredients.ContainsKey(ingredient.name))
				{
					ingredients.Add(ingredient.name, ingredient);
				}
			}
			
			List<Ingredient> sauces = new List<Ingredient>();
			List<Ingredient> particulates = new List<Ingredient>();
			List<Ingredient> hardies = new List<Ingredient>();
			foreach (var ingredient in ingredients.Values)
			{
				// Any positive cook time puts an ingredient in the timed group, even a sauce or
				// particulate.
				if (ingredient.idealCookTime > 0)
				{
					sortedList.Add(new KeyValuePair<Ingredient, float>(ingredient, ingredient.idealCookTime));
				}
				else if (ingredient.sauce())
				{
					sauces.Add(ingredient);
				}
				else if (ingredient.particulate())
				{
					particulates.Add(ingredient);
				}
				else 
				{
					hardies.Add(ingredient);
				}
			}
			// Descending order puts the longest-cooking ingredient first.
			sortedList.Sort((kvp1, kvp2) => kvp2.Value.CompareTo(kvp1.Value));
			
			if (sortedList.Count > 0)
			{
				// After the descending sort, the first entry holds the maximum cook time.
				totalCookTime = sortedList[0].Value;
				if (debug)
				{
					Debug.Log ("HintWindow total cook time = " + totalCookTime);
				}
			}

			foreach (var sauce in sauces)
			{
				sortedList.Add(new KeyValuePair<Ingredient, float>(sauce, sauce.idealCookTime));
			}
			foreach (var hardy in hardies)
			{
				// Each Insert at 0 moves earlier inserts back, so hardies end up in reverse order
				// ahead of the timed ones. Particulates, inserted next, land ahead of them all.
				// Timed A(10), B(4), sauce S, hardy H and particulate P give P, H, A, B, S.
				sortedList.Insert(0, new KeyValuePair<Ingredient, float>(hardy, hardy.idealCookTime));
			}
			foreach (var chip in particulates)
			{
				sortedList.Insert(0, new KeyValuePair<Ingredient, float>(chip, chip.idealCookTime));
			}

			started = true;
		}
		
		void _addIngredient(Ingredient ingredient)
		{	
			if (debug)
			{
				Debug.Log ("HintWindow added " + ingredient.name);
			}
			int count = sortedList.Count;			
			// Only the first entry with a matching name is removed, and break stops the loop
			// before the shortened list is indexed further.
			for (int i=0; i<count; ++i)
			{
				Ingredient foo = sortedList[i].Key;
				if (foo.name.Equals(ingredient.name))
				{
					sortedList.Remove(sortedList[i]);
					break;
				}
			}			
			
			if (next != null)
			{
				if (debug)
				{
					Debug.Log ("HintWindow next after add is " + next.name);
				}
				
				// Clears the hint once the hinted ingredient is added.
				if (next.name.Equals(ingredient.name))
				{
					_show(null);
				}
			}
			
			// The clock starts with the first ingredient added that has a positive cook time;
			// untimed additions leave it at 0.
			if (startCookTime == 0f && ingredient.idealCookTime > 0)
			{
				startCookTime = Time.time;
				if (debug)
				{
					Debug.Log ("HintWindow startCookTime = " + startCookTime);
				}
			}
			
			// Forces Update to choose a new head of the list on the next frame.
			next = null;
		}
		
		void _Update()
		{
			if (!paused)
			{
				if (started)
				{
					float cookingTime = (startCookTime > 0) ? Time.time - startCookTime : 0;

					if (next == null)
					{
						if (sortedList.Count > 0)
						{
							next = sortedList[0].Key;	
						}
						
						if (next != null)
						{
							if (debug)
							{
								Debug.Log ("HintWindow new next is " + next.name);
							}
							if (debug)
							{
								Debug.Log (" next ict = " + next.idealCookTime);
							}
						}
						if (next == null)
						{
							// all in the wok. no longer accepting additions
							if (debug)
							{
								Debug.Log ("HintWindow all in");
							}
							
							// Setting started to false makes the Flip request happen only once.
							// With no timed ingredients, total is 0 and the flip is requested as
							// soon as the list empties.
							if (cookingTime >= totalCookTime)
							{
								started = false;
								GestureManager.instance.requestGesture(GestureManager.Gesture.Type.Flip);
							}
						}
					}
					else 
					{
						// An ingredient is hinted once the time left is less than its own cook
						// time, so everything finishes together. With a total of 10 and a next
						// cook time of 4, the hint appears after 6 seconds of cooking.
						if (cookingTime > totalCookTime - next.idealCookTime)
						{
							// An already visible hint is not rewritten.
							if (showingtext == null
							)
							{
								_show(next.title);
							}
						}
						else if (next.idealCookTime == 0 || startCookTime == 0)
						{
							if (showingtext == null)
							{
								_show(next.title);
							}
						}
					}
				}
			}
		}
		
		void _pauseHint()
		{
			paused = true;
		}
		
		void _resumeHint(Model _model)
		{
			paused = false;
			// resume cooking start time to accomodate pause time
			if (startCookTime > 0)
			{
				// Moves the start later by the model's cookingPausedTime, so elapsed cooking time
				// drops by that amount. A start of 5 with 3 gives 8.
				startCookTime += _model.cookingPausedTime;
			}
		}
		
		void _showHint(string text)
		{
			if (debug)
			{
				Debug.Log ("HintWindow - _showHint current: " + showingtext + " new: " + text);
			}

			// Rewrites only when the text differs from what is shown, or clears when given null
			// while something is showing.
			if (text != null)
			{
				if (showingtext == null || !showingtext.Equals(text))
				{	
					_show(text);
				}
			}
			else if (showingtext != null)
			{
				_show(text);
			}
		}
		
		void _show(string text)
		{
			if (debug)
			{
				Debug.Log ("HintWindow - show " + text);
			}
			
			// The model carries the visible hint; showingtext mirrors it for the checks in Update.
			Model.instance.hintText = text;
			showingtext = text;
		}
	}
}
