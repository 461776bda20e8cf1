/*
 * Turns the recorded outcome of one cooked dish into judge remarks, using a single shared
 * instance. The set methods each compare a score with a fixed threshold. Depending on the result
 * they record a Factor in the general lists and usually in one category list, store text under
 * placeholder keys, and add suggestion hints. The verdict methods pick factors at random, map each
 * to a random remark from the Judge's string arrays, and replace placeholders with the stored
 * text. Call reset before each dish, then the setters, then the verdicts. Picking removes factors
 * from the live lists, so verdict calls use them up.
 */
using System.Collections.Generic;

using UnityEngine;

namespace jargon.stirfried.application
{
	public class Evaluator
	{
		/// <summary>
		/// Chooses which pair of factor lists, and which hint list, a category verdict draws from.
		/// </summary>
		public enum Category {
			Flavor,
			Presentation,
			Originality
		}
		
		/// <summary>
		/// Internal use only. Factors are used to track the singular judgements that lead to
		/// an overarching verdict.
		/// </summary>
		private enum Factor {
			
			RequiredIngredient,
			
			TasteProfile,
			
			SubtleFlavor,
			
			HighCookScore,
			
			LowCookScore,
			
			HighAverageCook,
			
			LowAverageCook,
		
			HighGestureScore,
			
			LowGestureScore,
			
			LowColorBonus,
			
			HighColorBonus,
			
			BurnPenalty,
			
			OverTossPenalty,
			
			DishBonus,
			
			GroupBonus,
			
			TextureBonus,
			
			NoOptionals,
			
			OptionalsBonus,
			
			RarityBonus,
			
			QualityBonus,
			
			AdvancedFlavor,
			
			AdvancedPresentation,
			
			AdvancedOriginality
		}
		
		/// <summary>
		/// Internal use only. Parameters are used to track key content items that should be 
		/// mentioned when compiling a verdict.
		/// </summary>
		private readonly Dictionary<string,string> parameters = new Dictionary<string, string>();
		
		/// <summary>
		/// Placeholder tokens that may appear in Judge remarks; parse replaces every occurrence of
		/// a token with the value stored under it in parameters.
		/// </summary>
		private static readonly string PARAM_RECIPE                     = "{$recipe}";
		
		private static readonly string PARAM_MISSING_ING                = "{$missing_ingredient}";
		
		private static readonly string PARAM_MISSING_TASTE              = "{$missing_taste}";
		
		private static readonly string PARAM_WRONG_TASTE                = "{$wrong_taste}";
		
		private static readonly string PARAM_SUBTLE_TASTE               = "{$subtle_taste}";
		
		private static readonly string PARAM_PRIMARY_TASTE              = "{$primary_taste}";
		
		private static readonly string PARAM_WELLCOOKED_ING             = "{$wellcooked_ingredient}";
		
		private static readonly string PARAM_POORCOOKED_ING             = "{$poorcooked_ingredient}";
		
		private static readonly string PARAM_POORCOOKED_PREP            = "{$poorcooked_prep}";
		
		private static readonly string PARAM_BURNED_ING                 = "{$burned_ingredient}";

		private static readonly string PARAM_DISH                       = "{$dish}";

		private static readonly string PARAM_TEX1_TEX                   = "{$texture1_texture}";

		private static readonly string PARAM_TEX1_ING                   = "{$texture1_ingredient}";

		private static readonly string PARAM_TEX2_TEX                   = "{$texture2_texture}";
		
		private static readonly string PARAM_TEX2_ING                   = "{$texture2_ingredient}";
		
		private static readonly string PARAM_OPTIONAL_ING               = "{$optional_ingredient}";
		
		private static readonly string PARAM_RARE_ING                   = "{$rare_ingredient}";
		
		private static readonly string PARAM_QUALITY_ING                = "{$quality_ingredient}";

		/// <summary>
		/// Non-Instantiable
		/// </summary>
		private Evaluator()
		{
		}
		
		#region Static Fields and Methods
		
		/// <summary>
		/// The only instance, since the constructor is private, so all callers share one set of
		/// lists and parameters and must call reset between dishes.
		/// </summary>
		public static readonly Evaluator instance = new Evaluator();
		
		/*
		 * TUNEABLE DATA 
		 */
		
		private static readonly float HIGH_COOK_SCORE         = 0.80f;
		
		/// <summary>
		/// All thresholds are compared strictly, so a value equal to one lands in the middle band;
		/// for example, an average cook score of exactly 0.70 is neither high nor low and only adds
		/// the cook hint.
		/// </summary>
		private static readonly float LOW_COOK_SCORE          = 0.25f;
		
		private static readonly float HIGH_AVERAGE_COOK       = 0.70f;
		
		private static readonly float LOW_AVERAGE_COOK        = 0.40f;
		
		/// <summary>
		/// Gesture scores from 5 through 25 inclusive count as neither high nor low and only add a
		/// presentation hint.
		/// </summary>
		private static readonly float HIGH_GESTURE_SCORE      = 25f;
		
		private static readonly float LOW_GESTURE_SCORE       = 5f;
		
		private static readonly int   HIGH_COLOR_BONUS        = 10;
		
		private static readonly int   LOW_COLOR_BONUS         = 0;
		
		/// <summary>
		/// Over-toss penalties arrive as negative numbers; only values below -5, such as -6, record
		/// a factor, and -5 itself is ignored.
		/// </summary>
		private static readonly int   OVERTOSS_PENALTY        = -5;
		
		private static readonly int   GROUP_BONUS             = 10;
		
		private static readonly int   TEXTURE_BONUS           = 10;
		
		/// <summary>
		/// More than two optional ingredients earns the bonus; two or fewer records NoOptionals
		/// instead.
		/// </summary>
		private static readonly int   OPTIONALS               = 2;
		
		private static readonly float RARITY_BONUS            = 0.2f;
		
		private static readonly float QUALITY_BONUS           = 0.2f;
		
		/*
		 * DEBUG 
		 */
		public static readonly bool debug = false;

		#endregion

		#region Instance Fields and Methods
		
		/*
		 * FACTORS
		 */
		
		/// <summary>
		/// An aggregate bonus or penalty that stands in for a score factor that has a range of values. 
		/// Given that such factors are applied before the verdict generation process, all that comes 
		/// of their handling is a general judgement regarding whether the factor was positively or 
		/// negatively adjudicated. For example, the primary profile must be a certain percentage of 
		/// the profile and gets this range of penalties/bonuses depending on how close it came to the 
		/// required percentage. The actual bonus or penalty value is not used. 
		/// </summary>
		private float aggregateBonus;
		
		/// <summary>
		/// Feed the combined verdict. Most factors are added both here and to one category list
		/// below, but the three Advanced factors are added only to negativeFactors.
		/// </summary>
		private readonly List<Factor> negativeFactors = new List<Factor>();
		
		private readonly List<Factor> positiveFactors = new List<Factor>();
		
		private readonly List<Factor> negativeFlavorFactors = new List<Factor>();
		
		private readonly List<Factor> positiveFlavorFactors = new List<Factor>();
		
		private readonly List<Factor> negativePresentationFactors = new List<Factor>();
		
		private readonly List<Factor> positivePresentationFactors = new List<Factor>();
		
		private readonly List<Factor> negativeOriginalityFactors = new List<Factor>();
		
		private readonly List<Factor> positiveOriginalityFactors = new List<Factor>();
		
		/// <summary>
		/// Suggestion lines shown under the category verdict. Nothing removes duplicates, so
		/// calling a setter twice repeats its hint.
		/// </summary>
		private readonly List<string> flavorHints = new List<string>();
		
		private readonly List<string> presentationHints = new List<string>();
		
		private readonly List<string> originalityHints = new List<string>();

		/// <summary>
		/// Draws from the general lists and removes each factor it picks, so a second call before
		/// reset returns fewer remarks or none.
		/// </summary>
		public List<string> getVerdict(Judge _judge)
		{
			return _getVerdict(_judge);
		}
		
		/// <summary>
		/// Draws from copies of the category lists, so repeated calls can still find every factor,
		/// but the remarks are chosen at random each time.
		/// </summary>
		public string getVerdict(Judge judge, Category cat)
		{
			return _getVerdict(judge, cat);
		}
		
		/// <summary>
		/// Removes the picked factor from the live category list, so successive calls return
		/// different factors until the list is empty, after which the result is an empty string.
		/// </summary>
		public string getVerdict(Judge judge, Category cat, bool positive)
		{
			return _getVerdict(judge, cat, positive);
		}
		
		public string getDifficultyVerdict(Judge judge)
		{
			return _getDifficultyVerdict(judge);
		}
		
		/// <summary>
		/// Resets this evaluation for another dish.
		/// </summary>
		public void reset()
		{
			_reset();
		}

		/// <summary>
		/// Parameters are stored with Dictionary.Add, so storing the same key twice between resets
		/// throws; this holds for every setter that stores text.
		/// </summary>
		public void setRecipe(string recipe)
		{
			parameters.Add(PARAM_RECIPE, recipe);
		}
		
		public void setRequiredIngredientPenalty(string ingredient)
		{
			_setRequiredIngredientPenalty(ingredient);	
		}
		
		public void setTasteProfilePenalty(string missing, string wrong)
		{
			_setTasteProfilePenalty(missing, wrong);	
		}
		
		public void setSubtleFlavorBonus(string subtle, string primary)
		{
			_setSubtleFlavorBonus(subtle, primary);	
		}
		
		/// <summary>
		/// Records a hint only, with no factor.
		/// </summary>
		public void setSubtleFlavorMissing()
		{
			flavorHints.Add(Judge.flavorHintSubtle);
		}
		
		public void setQualityBonus(float bonus, string ingredient)
		{
			_setQualityBonus(bonus, ingredient);
		}

		public void setHighestCookScore(string ingredient, float score)
		{
			_setHighestCookScore(ingredient, score);	
		}
		
		public void setLowestCookScore(string ingredient, float score, bool over)
		{
			_setLowestCookScore(ingredient, score, over);	
		}
		
		public void setAverageCookScore(float score)
		{
			_setAverageCookScore(score);	
		}

		public void setGestureScore(float score)
		{
			_setGestureScore(score);
		}
		
		public void setColorBonus(int bonus)
		{
			_setColorBonus(bonus);
		}
		
		public void setBurnPenalty(string ingredient)
		{
			_setBurnPenalty(ingredient);	
		}
		
		public void setOverTossPenalty(int penalty)
		{
			_setOverTossPenalty(penalty);
		}

		public void setDishBonus(string dish)
		{
			_setDishBonus(dish);
		}
		
		public void setGroupBonus(int bonus)
		{
			_setGroupBonus(bonus);
		}
		
		public void setTextureBonus(string tex1, string ing1, string tex2, string ing2, int score)
		{
			_setTextureBonus(tex1, ing1, tex2, ing2, score);
		}
			
		/// <param name="optionals">
		/// A <see cref="System.Int32"/>
		/// </param>
		public void setOptionals(int optionals, string optional)
		{
			_setOptionals(optionals, optional);
		}
		
		public void setRarityBonus(float bonus, string ingredient)
		{
			_setRarityBonus(bonus, ingredient);
		}
		
		/// <summary>
		/// Only the sign of this value is read, by the difficulty verdict.
		/// </summary>
		public void setAggregateBonus(float bonus)
		{
			aggregateBonus = bonus;
		}

		public void setAdvancedFlavor()
		{
			_setAdvancedFlavor();
		}

		public void setAdvancedPresentation()
		{
			_setAdvancedPresentation();
		}
		
		public void setAdvancedOriginality()
		{
			_setAdvancedOriginality();
		}

		private void _reset()
		{
			// Clears every per-dish collection, which also lets the Dictionary.Add calls in the
			// setters run again without duplicate keys.
			aggregateBonus = 0f;
			
			parameters.Clear();
			
			positiveFactors.Clear();
			negativeFactors.Clear();
			
			positiveFlavorFactors.Clear();
			positiveOriginalityFactors.Clear();
			positivePresentationFactors.Clear();
			
			negativeFlavorFactors.Clear();
			negativeOriginalityFactors.Clear();
			negativePresentationFactors.Clear();
			
			flavorHints.Clear();
			presentationHints.Clear();
			originalityHints.Clear();
		}

		private List<string> _getVerdict(Judge judge)
		{
			List<string> result = new List<string>();
			
			// The count is checked once per pass, and a pass can add one positive and one negative
			// remark, so a pass that starts at three remarks can end at five. The loop always ends
			// because picker removes a factor on each pick, even when that factor yields no
			// remark.
			while(result.Count < 4 && (positiveFactors.Count > 0 || negativeFactors.Count > 0)) {
				if (positiveFactors.Count > 0) {
					string pick = picker(positiveFactors, judge);
					if (pick != null) {
						result.Add(parse(pick));
					}
				}
				if (negativeFactors.Count > 0) {
					string pick = picker(negativeFactors, judge);
					if (pick != null) {
						result.Add(parse(pick));
					}
				}
			}
			return result;
		}
		
		private string _getVerdict(Judge judge, Category cat)
		{
			string result = string.Empty;
			
			// Copies, because picker removes what it picks and the stored category lists must
			// survive for later calls.
			List<Factor> pFactors = new List<Factor>();
			List<Factor> nFactors = new List<Factor>();
			List<string> hints    = null;
			
			switch(cat) {
			case Category.Flavor :
				pFactors.AddRange(positiveFlavorFactors);
				nFactors.AddRange(negativeFlavorFactors);
				hints = flavorHints;
				break;
			case Category.Presentation :
				pFactors.AddRange(positivePresentationFactors);
				nFactors.AddRange(negativePresentationFactors);
				hints = presentationHints;
				break;
			case Category.Originality :
				pFactors.AddRange(positiveOriginalityFactors);
				nFactors.AddRange(negativeOriginalityFactors);
				hints = originalityHints;
				break;
			default:
				break;
			}
			
			// At most three remarks, alternating positive then negative. The limit is checked
			// again before the negative pick. For example, with two of each the order is positive,
			// negative, positive, and the loop stops.
			int limit = 3;
			
			while(limit > 0 && (pFactors.Count > 0 || nFactors.Count > 0)) {
				if (pFactors.Count > 0) {
					string pick = picker(pFactors, judge);
					if (pick != null) {
						if (result.Length > 0) result += "\n";
						result += pick;
						limit--;
					}
				}
				if (limit > 0 && nFactors.Count > 0) {
					string pick = picker(nFactors, judge);
					if (pick != null) {
						if (result.Length > 0) result += "\n";
						result += pick;
						limit--;
					}
				}
			}
			if (result.Length == 0) {
				result = "I have nothing to add.";
			}
			// hints is null only for a value outside the three categories, and then no suggestions
			// section is added. The extra newline puts a blank line before the heading.
			if (hints != null) {
				if (result.Length > 0) result += "\n";
				result += "\nSuggestions for improvement:";
				foreach(string hint in hints) {
					result += "\n" + hint;
				}
				if (hints.Count == 0) {
					result += "\nNothing in particular.\nKeep on cooking!";
				}
			}
			// Parsing the whole text also fills in placeholders and literal "\n" sequences inside
			// the hint strings and the fallback text.
			return parse(result);
		}
		
		private string _getVerdict(Judge judge, Category cat, bool positive)
		{
			string result = string.Empty;
			
			List<Factor> fList = null;

			if (debug) Debug.Log("requested verdict for " + cat + " positive = " + positive);
			switch (cat) {
			case Category.Flavor :
				fList = positive ? positiveFlavorFactors : negativeFlavorFactors;
				break;
			case Category.Presentation :
				fList = positive ? positivePresentationFactors : negativePresentationFactors;
				break;
			case Category.Originality :
				fList = positive ? positiveOriginalityFactors : negativeOriginalityFactors;
				break;
			default:
				break;
			}
			
			if (fList != null) {
				// picker returns an empty string when the list is empty, and null for a factor
				// with no remarks, which gives an empty verdict.
				result = picker(fList, judge);
			}
			return (result != null) ? parse(result) : string.Empty;
		}
		
		private string _getDifficultyVerdict(Judge judge)
		{
			// Zero gives an empty string. These remarks are returned as picked, without
			// placeholder replacement.
			if (aggregateBonus > 0) {
				return pickString(judge.aggregateBonus);
			} else if (aggregateBonus < 0) {
				return pickString(judge.aggregatePenalty);
			}
			return string.Empty;
		}
		
		private void _setRequiredIngredientPenalty(string ingredient)
		{
			if (ingredient != null) {
				parameters.Add(PARAM_MISSING_ING, ingredient);
				negativeFactors.Add(Factor.RequiredIngredient);
				negativeFlavorFactors.Add(Factor.RequiredIngredient);
			}
		}

		private void _setTasteProfilePenalty(string missing, string wrong)
		{
			// The factor and hint are recorded even if both tastes are null; a remark's
			// placeholders that have no stored value are left as written by parse.
			if (missing != null) {
				parameters.Add(PARAM_MISSING_TASTE, missing);
			}
			if (wrong != null) {
				parameters.Add(PARAM_WRONG_TASTE, wrong);	
			}
			negativeFactors.Add(Factor.TasteProfile);
			negativeFlavorFactors.Add(Factor.TasteProfile);
			flavorHints.Add(Judge.flavorHintProfilePenalty);
		}
		
		private void _setSubtleFlavorBonus(string subtle, string primary)
		{
			if (subtle != null) {
				parameters.Add(PARAM_SUBTLE_TASTE, subtle);
			}
			if (primary != null) {
				parameters.Add(PARAM_PRIMARY_TASTE, primary);
			}	
			positiveFactors.Add(Factor.SubtleFlavor);
			positiveFlavorFactors.Add(Factor.SubtleFlavor);
		}
		
		private void _setHighestCookScore(string ingredient, float score)
		{
			// Both conditions are needed: a score of 0.85 with a null ingredient records nothing.
			if (score > HIGH_COOK_SCORE && ingredient != null) {
				parameters.Add(PARAM_WELLCOOKED_ING, ingredient);
				positiveFactors.Add(Factor.HighCookScore);
				positiveFlavorFactors.Add(Factor.HighCookScore);
			}
		}
		
		private void _setLowestCookScore(string ingredient, float score, bool over)
		{
			if (score < LOW_COOK_SCORE && ingredient != null) {
				parameters.Add(PARAM_POORCOOKED_ING, ingredient);
				// The word stored under the preparation placeholder depends on whether the
				// ingredient was cooked too much or too little.
				if (over) {
					parameters.Add(PARAM_POORCOOKED_PREP, "over");	
				} else {
					parameters.Add(PARAM_POORCOOKED_PREP, "under");	
				}
				negativeFactors.Add(Factor.LowCookScore);
				negativeFlavorFactors.Add(Factor.LowCookScore);
			}
		}
		
		private void _setAverageCookScore(float score)
		{
			// Three bands: above 0.70 gives a positive factor and no hint; below 0.40 gives a
			// negative factor plus the hint; 0.40 through 0.70 (for example 0.55) adds only the
			// hint.
			if (score > HIGH_AVERAGE_COOK) {
				positiveFactors.Add(Factor.HighAverageCook);
				positiveFlavorFactors.Add(Factor.HighAverageCook);
			} else if (score < LOW_AVERAGE_COOK) {
				negativeFactors.Add(Factor.LowAverageCook);
				negativeFlavorFactors.Add(Factor.LowAverageCook);
				flavorHints.Add(Judge.flavorHintCookScore);
			} else {
				flavorHints.Add(Judge.flavorHintCookScore);
			}
		}
		
		private void _setGestureScore(float score)
		{
			if (score > HIGH_GESTURE_SCORE) {
				positiveFactors.Add(Factor.HighGestureScore);
				positivePresentationFactors.Add(Factor.HighGestureScore);
			} else if (score < LOW_GESTURE_SCORE) {
				negativeFactors.Add(Factor.LowGestureScore);
				negativePresentationFactors.Add(Factor.LowGestureScore);
				presentationHints.Add(Judge.presentHintGesture);
			} else {
				presentationHints.Add(Judge.presentHintGesture);
			}
		}

		private void _setColorBonus(int bonus)
		{
			// Above 10 is positive; below 0 is negative with a hint; 0 through 10 adds only the
			// hint.
			if (bonus > HIGH_COLOR_BONUS) {
				positiveFactors.Add(Factor.HighColorBonus);
				positivePresentationFactors.Add(Factor.HighColorBonus);
			} else if (bonus < LOW_COLOR_BONUS) {
				negativeFactors.Add(Factor.LowColorBonus);
				negativePresentationFactors.Add(Factor.LowColorBonus);
				presentationHints.Add(Judge.presentHintColor);
			} else {
				presentationHints.Add(Judge.presentHintColor);
			}
		}
		
		private void _setBurnPenalty(string ingredient)
		{
			if (ingredient != null) {
				parameters.Add(PARAM_BURNED_ING, ingredient);
				negativeFactors.Add(Factor.BurnPenalty);
				negativePresentationFactors.Add(Factor.BurnPenalty);
			}
		}
		
		private void _setOverTossPenalty(int penalty)
		{
			if (penalty < OVERTOSS_PENALTY) {
				negativeFactors.Add(Factor.OverTossPenalty);
				negativePresentationFactors.Add(Factor.OverTossPenalty);
			}
		}

		private void _setDishBonus(string dish)
		{
			if (dish != null) {
				parameters.Add(PARAM_DISH, dish);	
				positiveFactors.Add(Factor.DishBonus);
				positivePresentationFactors.Add(Factor.DishBonus);
			}
		}
		
		private void _setGroupBonus(int bonus)
		{
			// Above 10 records the bonus. Exactly 10 or less only adds a hint, because this setter
			// records no negative factor.
			if (bonus > GROUP_BONUS) { 
				positiveFactors.Add(Factor.GroupBonus);
				positiveOriginalityFactors.Add(Factor.GroupBonus);
			} else {
				originalityHints.Add(Judge.origHintGroup);
			}
		}
		
		private void _setTextureBonus(string tex1, string ing1, string tex2, string ing2, int score)
		{
			if (score > TEXTURE_BONUS) {
				// Each texture text is stored only when non-null, so a remark may keep some
				// texture placeholders unfilled.
				if (tex1 != null) parameters.Add(PARAM_TEX1_TEX, tex1);	
				if (ing1 != null) parameters.Add(PARAM_TEX1_ING, ing1);
				if (tex2 != null) parameters.Add(PARAM_TEX2_TEX, tex2);	
				if (ing2 != null) parameters.Add(PARAM_TEX2_ING, ing2);
				positiveFactors.Add(Factor.TextureBonus);
				positiveOriginalityFactors.Add(Factor.TextureBonus);
			} else {
				originalityHints.Add(Judge.origHintTexture);
			}
		}
		
		private void _setOptionals(int optionals, string optional)
		{
			// This branch stores the optional name without a null check, unlike the setters above.
			if (optionals > OPTIONALS) {
				parameters.Add(PARAM_OPTIONAL_ING, optional);	
				positiveFactors.Add(Factor.OptionalsBonus);
				positiveOriginalityFactors.Add(Factor.OptionalsBonus);
			} else {
				negativeFactors.Add(Factor.NoOptionals);
				negativeOriginalityFactors.Add(Factor.NoOptionals);
				originalityHints.Add(Judge.origHintOptionals);
			}
		}
		
		private void _setRarityBonus(float bonus, string ingredient)
		{
			if (bonus > RARITY_BONUS) {
				parameters.Add(PARAM_RARE_ING, ingredient);
				positiveFactors.Add(Factor.RarityBonus);
				positiveOriginalityFactors.Add(Factor.RarityBonus);
			}
		}

		private void _setQualityBonus(float bonus, string ingredient)
		{
			if (bonus > QUALITY_BONUS) {
				parameters.Add(PARAM_QUALITY_ING, ingredient);
				positiveFactors.Add(Factor.QualityBonus);
				positiveFlavorFactors.Add(Factor.QualityBonus);
			}
		}

		private void _setAdvancedFlavor()
		{
			// The Advanced factors go only into the general list, so they can appear in the
			// combined verdict but never in a category verdict; the hint still goes to the
			// category.
			negativeFactors.Add(Factor.AdvancedFlavor);
			flavorHints.Add(Judge.flavorHintQuality);
		}

		private void _setAdvancedPresentation()
		{
			// Depends on call order: the penalty is skipped only if setDishBonus ran first and no
			// verdict has yet removed DishBonus from positiveFactors.
			if (!positiveFactors.Contains(Factor.DishBonus)) {
				negativeFactors.Add(Factor.AdvancedPresentation);
			}
			presentationHints.Add(Judge.presentHintCombo);
		}
		
		private void _setAdvancedOriginality()
		{
			negativeFactors.Add(Factor.AdvancedOriginality);
			originalityHints.Add(Judge.origHintRare);
		}

		/*
		 * Private Utility Methods 
		 */
		
		private string picker(List<Factor> factors, Judge judge)
		{
			// Removes the chosen factor before looking up its remark, so a factor with no remark
			// is still used up. Any exception is logged, and the empty string set here is
			// returned.
			string pick = string.Empty;
			
			try {
				if (debug) Debug.Log("factors count = " + factors.Count);
				if (factors.Count > 0) {
					// The integer overload of Random.Range excludes its upper bound, so index runs
					// from 0 to Count - 1.
					int index = Random.Range(0, factors.Count);
					Factor factor = factors[index];
					factors.RemoveAt(index);
					pick = getJudgement(factor, judge);
				}
			} catch (System.Exception e) {
				Debug.Log(e);
			}
			return pick;
		}

		/// <summary>
		/// Maps each factor to one of the Judge's remark arrays. A factor with no case here falls
		/// to default and returns null, and the verdict methods skip null remarks.
		/// </summary>
		private string getJudgement(Factor factor, Judge judge)
		{
			switch(factor) {
			case Factor.RequiredIngredient :
				return pickString(judge.requiredIngredientPenalty);
			case Factor.TasteProfile :
				return pickString(judge.tasteProfilePenalty);
			case Factor.SubtleFlavor :
				return pickString(judge.subtleFlavorBonus);
			case Factor.HighCookScore :
				return pickString(judge.bestCookedIngredient);
			case Factor.LowCookScore :
				return pickString(judge.worstCookedIngredient);
			case Factor.HighAverageCook :
				return pickString(judge.highAverageFlavor);
			case Factor.LowAverageCook :
				return pickString(judge.lowAverageFlavor);
			case Factor.HighGestureScore :
				return pickString(judge.highGestureScore);
			case Factor.LowGestureScore  :
				return pickString(judge.lowGestureScore);
			case Factor.LowColorBonus :
				return pickString(judge.lowColorBonus);
			case Factor.HighColorBonus  :
				return pickString(judge.highColorBonus);
			case Factor.BurnPenalty :
				return pickString(judge.burnPenalty);
			case Factor.OverTossPenalty :
				return pickString(judge.overTossPenalty);
			case Factor.DishBonus :
				return pickString(judge.dishBonus);
			case Factor.GroupBonus :
				return pickString(judge.highGroupBonus);
			case Factor.TextureBonus :
				return pickString(judge.highTextureBonus);
			case Factor.NoOptionals :
				return pickString(judge.noOptionals);
			case Factor.OptionalsBonus :
				return pickString(judge.highOptionals);
			case Factor.RarityBonus :
				return pickString(judge.highRarityBonus);
			case Factor.AdvancedFlavor :
				return pickString(judge.advancedFlavor);
			case Factor.AdvancedPresentation :
				return pickString(judge.advancedPresentation);
			case Factor.AdvancedOriginality :
				return pickString(judge.advancedOriginality);
			default:
				return null;
			}
		}
		
		private string pickString(string[] strings)
		{
			// Returns null for a null or empty array, so a Judge with no remarks for a factor adds
			// nothing.
			if (strings != null && strings.Length > 0) {
				int index = Random.Range(0, strings.Length);
				return strings[index];
			}
			return null;
		}

		private string parse(string raw)
		{
			string result = raw;
			// A placeholder with no stored key stays in the text unchanged. Each stored key
			// replaces all of its occurrences.
			foreach(string p in parameters.Keys) {
				if (result.Contains(p)) {
					string v = null;
					if (parameters.TryGetValue(p, out v)) {
						result = result.Replace(p, v);
					}
				}
			}
			// Turns the two-character sequence backslash-n into a real newline, so Judge text can
			// encode line breaks.
			result = result.Replace("\\n", "\n");
			
			return result;
		}
		
		#endregion
	}
}
