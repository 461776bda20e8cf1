/*
 * Holds judging text. The static strings are fixed hint sentences grouped by name prefix into
 * flavor, presentation and originality hints. The instance string arrays are serialized fields
 * filled in the Unity editor, each named after a scoring outcome such as a penalty, a bonus or a
 * high or low score.
 */
using UnityEngine;

namespace jargon.stirfried.application
{
	public class Judge : MonoBehaviour
	{
		/// <summary>
		/// Flavor hints cover the taste profile, subtle flavors, cooking order and ingredient
		/// quality.
		/// </summary>
		public static readonly string flavorHintProfilePenalty = "You need to choose ingredients whose flavors match the Recipe Taste Profile.";
		public static readonly string flavorHintSubtle = "Adding some subtle flavors not listed in the Recipe Taste Profile can improve Flavor Score.";
		public static readonly string flavorHintCookScore = "Adding ingredients in the recommended order will get you a better Flavor Score.";
		public static readonly string flavorHintQuality = "Higher Quality ingredients can improve Flavor Score.";
		/// <summary>
		/// Presentation hints cover gestures, color variety and combo gestures.
		/// </summary>
		public static readonly string presentHintGesture = "Perform the gestures as they appear in the timeline.";
		public static readonly string presentHintColor = "A wider variety of ingredient colors can improve Presentation Score.";
		public static readonly string presentHintCombo = "Try for more Combo Gestures to improve Presentation Score.";
		/// <summary>
		/// Originality hints cover ingredient categories, textures, optional ingredients and
		/// rarity.
		/// </summary>
		public static readonly string origHintGroup = "Include more ingredient categories to improve Originality Score.";
		public static readonly string origHintTexture = "A wider variety of ingredient Textures give more Originality points.";
		public static readonly string origHintOptionals = "Include ingredients not listed in the recipe for higher Originality Score.";
		public static readonly string origHintRare = "Pick up some Rare or hard to find ingredients to improve Originality Score.";

		/// <summary>
		/// Each array holds alternative lines for one judging outcome; their contents come only
		/// from the serialized scene or prefab data.
		/// </summary>
		public string[] requiredIngredientPenalty;
		public string[] tasteProfilePenalty;
		public string[] subtleFlavorBonus;
		public string[] bestCookedIngredient;
		public string[] worstCookedIngredient;
		public string[] highAverageFlavor;
		public string[] lowAverageFlavor;
		public string[] highGestureScore;
		public string[] lowGestureScore;
		public string[] lowColorBonus;
		public string[] highColorBonus;
		public string[] burnPenalty;
		public string[] overTossPenalty;
		public string[] dishBonus;
		public string[] highGroupBonus;
		public string[] highTextureBonus;
		public string[] noOptionals;
		public string[] highOptionals;
		public string[] highRarityBonus;
		public string[] aggregateBonus;
		public string[] aggregatePenalty;
		public string[] advancedFlavor;
		public string[] advancedPresentation;
		public string[] advancedOriginality;
	}
}
