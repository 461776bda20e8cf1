/*
 * Holds seven taste scores that can be copied from an Ingredient.FlavorRatings, summed, averaged
 * and ranked. Averaging several ratings means calling Zero, then Add once per source, then Divide
 * by the number added. profile then lists the tastes from strongest to weakest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace jargon.stirfried
{	
	[System.Serializable]
	public class FlavorRatings
	{
		/// <summary>
		/// Range limits only the inspector slider. Add can push a field past 1 (0.6 + 0.7 = 1.3)
		/// until Divide brings it back down.
		/// </summary>
		[Range(0f,1f)]
		public float sweet = 0.15f;
		[Range(0f,1f)]
		public float sour = 0.15f;
		[Range(0f,1f)]
		public float salty = 0.15f;
		[Range(0f,1f)]
		public float spicy = 0.15f;
		[Range(0f,1f)]
		public float bitter = 0.15f;
		[Range(0f,1f)]
		public float earthy = 0.15f;
		[Range(0f,1f)]
		public float aromatic = 0.15f;
		
		/// <summary>
		/// Copies all seven scores one to one from the Ingredient's own ratings type.
		/// </summary>
		public FlavorRatings (Ingredient.FlavorRatings ratings)
		{
			_onCreate(ratings);
		}
		
		/// <summary>
		/// Keeps the 0.15 field defaults, so call Zero before using this instance as a running sum.
		/// </summary>
		public FlavorRatings ()
		{
		}
		
		public void Add(FlavorRatings ratings)
		{
			_Add(ratings);
		}
		
		public void Divide(int count)
		{
			_Divide(count);
		}
		
		public List<KeyValuePair<Ingredient.Taste, float>> profile()
		{
			return _profile();
		}
		
		public void Zero()
		{
			_Zero();
		}

		public override string ToString ()
		{	
			return string.Format ("[FlavorRatings]\n" +
					              "sweet=" + sweet + "\n" +
					              "sour=" + sour + "\n" +
					              "salty=" + salty + "\n" +
					              "spicy=" + spicy + "\n" +
					              "bitter=" + bitter + "\n" +
					              "earthy=" + earthy + "\n" +
					              "aromatic=" + aromatic);
		}
		
		// ----------------------------------------------
		// Private
		
		void _onCreate(Ingredient.FlavorRatings ratings)
		{
			sweet = ratings.sweet; 
			sour = ratings.sour;
			salty = ratings.salty;
			spicy = ratings.spicy;
			bitter = ratings.bitter;
			earthy = ratings.earthy;
			aromatic = ratings.aromatic;
		}

		List<KeyValuePair<Ingredient.Taste, float>> _profile()
		{
			List<KeyValuePair<Ingredient.Taste, float>> profile = new List<KeyValuePair<Ingredient.Taste, float>>();
			profile.Add(new KeyValuePair<Ingredient.Taste, float>(Ingredient.Taste.Sweet, sweet));
			profile.Add(new KeyValuePair<Ingredient.Taste, float>(Ingredient.Taste.Sour, sour));
			profile.Add(new KeyValuePair<Ingredient.Taste, float>(Ingredient.Taste.Salty, salty));
			profile.Add(new KeyValuePair<Ingredient.Taste, float>(Ingredient.Taste.Spicy, spicy));
			profile.Add(new KeyValuePair<Ingredient.Taste, float>(Ingredient.Taste.Bitter, bitter));
			profile.Add(new KeyValuePair<Ingredient.Taste, float>(Ingredient.Taste.Earthy, earthy));
			profile.Add(new KeyValuePair<Ingredient.Taste, float>(Ingredient.Taste.Aromatic, aromatic));
			
			// Comparing kvp2 to kvp1 sorts in descending order, so sweet 0.4 and salty 0.7 put
			// Salty first. List.Sort is not stable, so the order of tied tastes is not fixed.
			profile.Sort((kvp1, kvp2) => kvp2.Value.CompareTo(kvp1.Value));
			
			return profile;
		}
		
		void _Add(FlavorRatings that)
		{
			// A null argument leaves the running totals unchanged.
			if (that == null)
			{
				return;
			}
			
			sweet += that.sweet;
			sour += that.sour;
			salty += that.salty;
			spicy += that.spicy;
			bitter += that.bitter;
			earthy += that.earthy;
			aromatic += that.aromatic;
		}
		
		void _Divide(int count)
		{
			// A count of zero or less leaves the values as they are, which avoids dividing by
			// zero. A sum of 0.9 with count 3 gives 0.3.
			if (count < 1)
			{
				return;
			}
			sweet /= count;
			sour /= count;
			salty /= count;
			spicy /= count;
			bitter /= count;
			earthy /= count;
			aromatic /= count;
		}
		
		void _Zero()
		{
			// Without this reset the 0.15 defaults bias an average. Adding 0.3 twice to a fresh
			// instance and dividing by 2 gives 0.375 instead of 0.3.
			sweet = 0f;
			sour = 0f;
			salty = 0f;
			spicy = 0f;
			bitter = 0f;
			earthy = 0f;
			aromatic = 0f;
		}		
	}
}
