/*
 * Scores a finished stir-fry from per-ingredient statistics. After setFinalStats, score() averages
 * the flavor ratings of every ingredient and its combo children and collects the tastes whose
 * average falls in a middle band. It also averages cook score times toss rate over ingredients
 * that have an ideal cook time, and gathers the distinct ingredient families. The getters read
 * these results afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

namespace jargon.stirfried.application
{
	public class ScorePractice{

		#region Static Data
		private static readonly bool debug = false;
		#endregion

		#region Internal Data
		/// <summary>
		/// setFinalStats must set this before score() or getCookStatistics() is called.
		/// </summary>
		private Dictionary<Ingredient,Statistics> stats = null;
		private readonly FlavorRatings ratings = new FlavorRatings();

		private float avgCookScore = 0;
		/// <summary>
		/// Mean of the middle-band taste values found by checkTasteProfile.
		/// </summary>
		private float subtleFlavor = 0;
		private readonly List<Ingredient.Taste> subtleTastes = new List<Ingredient.Taste>();
		private readonly List<string> families = new List<string>();
		#endregion

		#region Public API
		public void setFinalStats(Dictionary<Ingredient,Statistics> _stats){
			stats = _stats;
		}

		public void score(){
			_calculateScore();
		}

		public FlavorRatings getFlavorRatings(){
			return ratings;
		}

		public Statistics[] getCookStatistics(){
			List<Statistics> allstats = new List<Statistics>(stats.Values);
			return allstats.ToArray();
		}

		public string[] getIngredients(){
			return families.ToArray();
		}
		#endregion

		#region Calculations
		private void _calculateScore(){
			checkTasteProfile();
			calculateFlavorScore();
			setFamilies();
		}
		
		private void checkTasteProfile(){
			ratings.Zero();

			int combos = 0;
			foreach(Statistics stat in stats.Values) {
				Ingredient ing = stat.ingredient;
				
				// Each ingredient and each of its combo children weigh equally. For example, two
				// ingredients with one combo between them divide the summed ratings by three.
				ratings.Add( new FlavorRatings(ing.flavorRatings) );
				foreach(Ingredient child in ing.combos) {
					ratings.Add( new FlavorRatings(child.flavorRatings) );
					combos ++;
				}
			}
			ratings.Divide( stats.Count + combos );
			if(debug) Debug.Log("score average ratings: " + ratings);

			/** look for a Subtle Flavor achievement */
			List<KeyValuePair<Ingredient.Taste,float>> tasteValues = ratings.profile();
			// A taste counts as subtle when its average lies strictly between 0.3 and 0.6. For
			// example, values 0.4 and 0.5 give a subtleFlavor of 0.45.
			for(int i = 0; i<tasteValues.Count; i++){
				float fval = tasteValues[i].Value;
				if(fval > 0.3f && fval<0.6f){
					subtleFlavor += fval;
					subtleTastes.Add( tasteValues[i].Key );
				}
			}
			if(subtleTastes.Count > 0){
				subtleFlavor /= subtleTastes.Count;
			}
		}
		
		private void calculateFlavorScore(){
			avgCookScore = 0;
			int numNotUsedCookTime = 0;
			if(stats.Count > 0) {
				foreach(Statistics stat in stats.Values) {
					// Ingredients with no ideal cook time are skipped and left out of the divisor.
					if(stat.idealCookTime() == 0) // not really used for the score (oil)
					{
						numNotUsedCookTime++;
						continue;
					}
					float stat_score = stat.cookScore() * stat.tossRate();
					avgCookScore += stat_score;
				}
				// The sum is divided only when at least one ingredient counted; if all were
				// skipped the score stays 0. For example, scores 0.8 and 0.6 plus one skipped oil
				// give 0.7.
				if (stats.Count > numNotUsedCookTime) avgCookScore /= (stats.Count - numNotUsedCookTime);
			}
		}

		private void setFamilies(){
			foreach(Statistics stat in stats.Values) {
				Ingredient ingred = stat.ingredient;
				// Each family is kept once, in the order first seen.
				if(! families.Contains(ingred.nomenclature))
				{
					families.Add( ingred.nomenclature.Clone() as string);
				}
			}
		}
		#endregion

	}//class ScorePractice
}//namespace jargon.stirfried.application
