/*
 * Grades one cooked recipe on flavor, presentation and originality, writing the reason for each
 * bonus or penalty to the Evaluator singleton. Callers supply the removal count, final
 * per-ingredient Statistics and dish, then call score(). Gestures are read from GestureManager.
 * The steps run in a fixed order because later ones read fields that earlier ones set. Each
 * category is then scaled by the player's level curve, averaged into the aggregate and floored at
 * 0.6.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using jargon.unity.x;

namespace jargon.stirfried.application
{
	public class Score
	{
		//properties
		private readonly	RecipeData					recipe;

		/// <summary>
		/// Per-ingredient results keyed by ingredient, supplied by setFinalStats. It must be set
		/// before score(), as the ingredient-based steps read it without a null check.
		/// </summary>
		private			Dictionary<Ingredient,Statistics>		stats;
		/// <summary>
		/// Running counts from addIngredient and removeIngredient; only totalRemoved enters the
		/// score, at two raw points off per removal.
		/// </summary>
		private			int								totalAdded,
														totalRemoved;
		/// <summary>
		/// Set by the required-ingredient and taste-profile checks and read by
		/// calculateFlavorScore, which takes off 0.25 and 0.1 respectively.
		/// </summary>
		private			bool							requiredIngredientPenalty,
														tasteProfilePenalty;
		/// <summary>
		/// Average taste ratings over all stat ingredients and their combos, zeroed at the start of
		/// each taste check.
		/// </summary>
		readonly FlavorRatings							ratings				= new FlavorRatings();
		/// <summary>
		/// Tastes ranked below the recipe's top ranks whose rating lies strictly between 0.3 and
		/// 0.6.
		/// </summary>
		readonly List<Ingredient.Taste>					subtleTastes		= new List<Ingredient.Taste>();
		Dish											dish;

		/// <summary>
		/// presentationScore holds raw gesture, color, burn and over-toss points until
		/// finalizePresentationScore turns it into a fraction.
		/// </summary>
		float											avgCookScore,
														subtleFlavor,flavorScore,presentationScore,gestureScore,
														dishScore;
		int												colorBonus;
		bool											burnPenalty;
		bool											dishBonus;
		float											originalityScore;
		int												textureBonus,
														groupBonus;
		int												optionals;
		float											aggregateScore;
		/// <summary>
		/// Counted in calculatePresentationScore and read again in finalizePresentationScore, which
		/// adds 0.05 per combo.
		/// </summary>
		int												combocount;

		/// <summary>
		/// This is constant false, so every debug log below is skipped.
		/// </summary>
		private			static readonly	bool			debug				= false;

		//methods
		public											Score								(RecipeData _recipe)				{ this.recipe = _recipe; }

		public			void							addIngredient						()													{ totalAdded++; }
		public			void							removeIngredient					()													{ totalRemoved++; }
		/// <summary>
		/// Only the reference is stored, so changes to the dictionary before score() are seen.
		/// </summary>
		public			void							setFinalStats						(Dictionary<Ingredient, Statistics> _stats)	{ stats = _stats; }
		public			void							setDish								(Dish _dish)										{ dish = _dish; }

		/// <summary>
		/// Call this after the setters; the getters and string forms read the results it leaves.
		/// </summary>
		public			void							score								()													{ _calculateScore(); }

		/// <summary>
		/// Percent-and-letter forms of the final scores, such as "87% ( B )".
		/// </summary>
		public			string							FlavorScore							()													{ return getScoreString(flavorScore); }
		public			string							PresentationScore					()													{ return getScoreString(presentationScore); }
		public			string							OriginalityScore					()													{ return getScoreString(originalityScore); }
		public			string							OverAllScore						()													{ return getScoreString(aggregateScore); }

		public			float							getFlavorScore						()													{ return flavorScore; }
		public			float							getPresentationScore				()													{ return presentationScore; }
		public			float							getOriginalityScore					()													{ return originalityScore; }
		public			float							getAggregateScore					()													{ return aggregateScore; }

		
		public static	string							getScoreString						(float score)										{ return _getScoreString(score); }

		/// <summary>
		/// The taste check sets subtleFlavor and the flags that the flavor step reads. The color,
		/// burn and over-toss steps add raw points before finalizePresentationScore converts the
		/// total. Rarity is added after originality has been divided by 100.
		/// </summary>
		private			void							_calculateScore						()													{
																									Evaluator.instance.reset();
																									Evaluator.instance.setRecipe(recipe.title);
																									checkRequiredIngredients();
																									checkTasteProfile();
																									calculateFlavorScore();
																									calculatePresentationScore();
																									applyColorBonus();
																									applyBurnPenalty();
																									applyOverTossPenalty();
																									applyDishBonus();
																									finalizePresentationScore();
																									calculateOriginalityScore();
																									applyRarityOffset();
																									calculateAggregateScore();
																								}

		private			void							checkRequiredIngredients			()													{
																									// Collects the names the cook used: each stat
																									// ingredient's nomenclature plus that of its combos.
																									List<string> niceNames = new List<string>();
																									foreach (Ingredient i in stats.Keys)
																									{
																										niceNames.Add(i.nomenclature);
																										foreach (Ingredient combo in i.combos) { niceNames.Add(combo.nomenclature); }
																									}
																									foreach (string ing in recipe.ingredients)
																									{
																										// Exact string match, and only the first missing
																										// recipe ingredient is reported: a recipe of onion
																										// and beef with only onion used flags beef and
																										// stops.
																										if (!niceNames.Contains(ing))
																										{
																											if (debug) { Debug.Log("required family " + ing + " not included!"); }
																											Evaluator.instance.setRequiredIngredientPenalty(ing);
																											requiredIngredientPenalty = true;
																											break;
																										}
																									}
																								}

		private			void							checkTasteProfile					()													{
																									ratings.Zero();
																									int combos = 0;
																									foreach (Statistics ss in stats.Values)
																									{
																										Ingredient i = ss.ingredient; ratings.Add(new FlavorRatings(i.flavorRatings));
																										foreach (Ingredient combo in i.combos) { ratings.Add(new FlavorRatings(combo.flavorRatings)); combos++; }
																									}
																									// Each ingredient and each of its combos adds one
																									// term, so this is a plain mean; two ingredients
																									// with one combo each divide by 4.
																									ratings.Divide(stats.Count + combos);
																									if (debug) { Debug.Log("score average ratings: " + ratings); }
																									List<KeyValuePair<Ingredient.Taste, float>> tasterankings 	= ratings.profile();
																									List<Ingredient.Taste> tastes 								= new List<Ingredient.Taste>();
																									tastes.AddRange(recipe.tasteProfile);
																									List<Ingredient.Taste> tops 								= new List<Ingredient.Taste>();
																									// The first N entries of profile() count as the top
																									// tastes, where N is the number of recipe tastes.
																									for (int i = 0 ; i < tastes.Count ; i++) { tops.Add(tasterankings[i].Key); }
																									Ingredient.Taste recipetaste 								= Ingredient.Taste.Neutral;
																									// A recipe taste missing from the tops causes the
																									// penalty. For example, recipe tastes A and B with
																									// tops A and C flag B, and C is reported as the
																									// supplied taste.
																									foreach (Ingredient.Taste t in tastes)
																									{
																										if (!tops.Contains(t))
																										{
																											tasteProfilePenalty = true;
																											recipetaste = t;
																											break;
																										}
																									}
																									if (tasteProfilePenalty)
																									{
																										Ingredient.Taste suppliedtaste = Ingredient.Taste.Neutral;
																										foreach (Ingredient.Taste t in tops)
																										{
																											if (!tastes.Contains(t)) { suppliedtaste = t; break; }
																										}
																										// Neutral is reported as supplied when every top
																										// taste is also a recipe taste.
																										Evaluator.instance.setTasteProfilePenalty(string.Empty+recipetaste, string.Empty+suppliedtaste);
																									}
																									if (tastes.Count > 0)
																									{
																										// Only ranks after the first N can be subtle;
																										// ratings of 0.45 and 0.35 there average to a
																										// subtleFlavor of 0.4.
																										for (int i = tastes.Count ; i < tasterankings.Count ; i++)
																										{
																											float rating = tasterankings[i].Value;
																											if (rating > 0.3f && rating < 0.6f)
																											{ subtleFlavor += rating; subtleTastes.Add(tasterankings[i].Key); }
																										}
																									}
																									if (subtleTastes.Count > 0)
																									{
																										subtleFlavor /= subtleTastes.Count;
																										// The evaluator gets the first subtle taste and the
																										// top-ranked taste.
																										Evaluator.instance.setSubtleFlavorBonus(string.Empty+subtleTastes[0],string.Empty+tasterankings[0].Key);
																									}
																									else { Evaluator.instance.setSubtleFlavorMissing(); }
																								}

		private			void							calculateFlavorScore				()													{
																									string highestcookscoretitle			= null;
																									string lowestcookscoretitle				= null;
																									float highestcookscore					= 0f;
																									float lowestcookscore					= 0f;
																									bool lowestcookscoreisburped			= false;
																									float aggregatequality					= 0f;
																									float qualitybonus						= 0f;
																									float flavorBonus						= 0f;
																									avgCookScore							= 0f;
																									int countzeroidealtimes					= 0;
																									Ingredient highestqualmatch				= null;
																									// With no stats, flavorBonus stays 0 and only the
																									// penalties below apply.
																									if (stats.Count > 0)
																									{
																										foreach (Statistics ss in stats.Values)
																										{
																											// Find highest rated ingredient
																											if (highestqualmatch == null || highestqualmatch.quality < ss.ingredient.quality) { highestqualmatch = ss.ingredient; }
																											aggregatequality				+= ss.ingredient.quality;
																											// Special case for ingredients with zero cook times
																											if (ss.idealCookTime() == 0f) { countzeroidealtimes++; continue; }
																											float cookscore					= ss.cookScore() * ss.tossRate();
																											// Strict comparisons keep the first ingredient on
																											// ties for both highest and lowest.
																											if (highestcookscoretitle == null)
																											{ highestcookscoretitle = string.Empty+ss.ingredient.title; highestcookscore = cookscore; }
																											else if (cookscore > highestcookscore)
																											{ highestcookscoretitle = string.Empty+ss.ingredient.title; highestcookscore = cookscore; }

																											// An ingredient counts as burped when it spent
																											// longer in the wok than its ideal time.
																											if (lowestcookscoretitle == null)
																											{ lowestcookscoretitle = string.Empty+ss.ingredient.title; lowestcookscore = cookscore; lowestcookscoreisburped = (ss.timeInWok() > ss.idealCookTime()); }
																											else if (cookscore < lowestcookscore)
																											{ lowestcookscoretitle = string.Empty+ss.ingredient.title; lowestcookscore = cookscore; lowestcookscoreisburped = (ss.timeInWok() > ss.idealCookTime()); }

																											avgCookScore					+= cookscore;
																										}
																										// Both messages are skipped when every ingredient
																										// has zero ideal time.
																										if (highestcookscoretitle != null) { Evaluator.instance.setHighestCookScore(highestcookscoretitle, highestcookscore); }
																										if (lowestcookscoretitle != null) { Evaluator.instance.setLowestCookScore(lowestcookscoretitle, lowestcookscore, lowestcookscoreisburped); }
																										int countplus = stats.Count - countzeroidealtimes;
																										// Averages over cooked ingredients only; 4 stats
																										// with 1 zero-time ingredient divide by 3.
																										if (countplus > 0) { avgCookScore /= (stats.Count - countzeroidealtimes); }

																										// Bonus tiers are based on summed quality: a sum of
																										// 6 gives 0.1 and a sum of 0 gives nothing.
																										if (aggregatequality > 10f) { qualitybonus = 0.15f; }
																										else if (aggregatequality > 5f) { qualitybonus = 0.1f; }
																										else if (aggregatequality > 1f) { qualitybonus = 0.08f; }
																										else if (aggregatequality > 0.5f) { qualitybonus = 0.06f; }
																										else if (aggregatequality > 0.3f) { qualitybonus = 0.03f; }
																										else if (aggregatequality > 0f) { qualitybonus = 0.01f; }
																										if (highestqualmatch != null) { Evaluator.instance.setQualityBonus(highestqualmatch.quality, highestqualmatch.title); }
																										// For example, an average of 0.7, a bonus of 0.1 and
																										// a subtleFlavor of 0.4 give 0.84, or 0.74 after the
																										// taste-profile penalty.
																										flavorBonus					= avgCookScore + qualitybonus + (subtleFlavor/10f);
																									}
																									Evaluator.instance.setAverageCookScore(avgCookScore);
																									if (requiredIngredientPenalty) { flavorBonus -= 0.25f; }
																									if (tasteProfilePenalty) { flavorBonus -= 0.1f; }
																									flavorScore					= flavorBonus;
																								}

		private			void							calculatePresentationScore			()													{
																									float tossRank					= 0f;
																									int numtosses					= 0;
																									float stirRank					= 0f;
																									int numstirs					= 0;
																									float flipRank					= 0f;
																									float combobonus				= 0f;
																									// Toss and stir ranks are summed, then averaged per
																									// type. flipRank is assigned, so the last Flip
																									// decides it. Combo points are averaged over
																									// combocount.
																									foreach (GestureManager.Gesture g in GestureManager.instance.getGestures())
																									{
																										switch (g.type)
																										{
																											case GestureManager.Gesture.Type.Toss:
																															// The count rises before the rank switch, so a rank
																															// outside the four cases adds 0 points but still
																															// counts toward the average.
																															numtosses++;
																															switch (g.rank)
																															{
																																case GestureManager.Gesture.Rank.Bad:
																																						tossRank += -10;
																																						break;
																																case GestureManager.Gesture.Rank.OK:
																																						tossRank += 10;
																																						break;
																																case GestureManager.Gesture.Rank.Good:
																																						tossRank += 15;
																																						break;
																																case GestureManager.Gesture.Rank.Perfect:
																																						tossRank += 25;
																																						break;
																															}
																															break;
																											case GestureManager.Gesture.Type.Stir:
																															numstirs++;
																															switch (g.rank)
																															{
																																case GestureManager.Gesture.Rank.Bad:
																																						stirRank += -2;
																																						break;
																																case GestureManager.Gesture.Rank.OK:
																																						stirRank += 2;
																																						break;
																																case GestureManager.Gesture.Rank.Good:
																																						stirRank += 4;
																																						break;
																																case GestureManager.Gesture.Rank.Perfect:
																																						stirRank += 8;
																																						break;
																															}
																															break;
																											case GestureManager.Gesture.Type.Flip:
																															switch (g.rank)
																															{
																																case GestureManager.Gesture.Rank.Bad:
																																						flipRank = -2;
																																						break;
																																case GestureManager.Gesture.Rank.OK:
																																						flipRank = 2;
																																						break;
																																case GestureManager.Gesture.Rank.Good:
																																						flipRank = 5;
																																						break;
																																case GestureManager.Gesture.Rank.Perfect:
																																						flipRank = 10;
																																						break;
																															}
																															break;
																											case GestureManager.Gesture.Type.Combo:
																															combobonus += g.points;
																															combocount++;
																															break;
																										}
																									}
																									if (numtosses > 0) { tossRank /= numtosses; }
																									if (numstirs > 0) { stirRank /= numstirs; }
																									if (combocount > 0) { combobonus /= combocount; }
																									// Only tosses and stirs count toward the
																									// five-gesture minimum; fewer cost 0.1 raw points.
																									int numgestures 				= numtosses + numstirs;
																									// For example, Good and Perfect tosses average 20,
																									// three OK stirs average 2, and with no flip or
																									// combo the total is 22.
																									presentationScore 				= tossRank + stirRank + flipRank + combobonus;
																									if (numgestures < 5) { presentationScore -= 0.1f; }
																									if (debug) { Debug.Log("gesture score = " + presentationScore); }
																									gestureScore					= presentationScore;
																									Evaluator.instance.setGestureScore(gestureScore);
																								}

		private			void							applyColorBonus						()													{
																									List<Ingredient.Color> colors 					= new List<Ingredient.Color>();
																									foreach (Ingredient i in stats.Keys)
																									{ if (i.color != Ingredient.Color.None && !colors.Contains(i.color)) { colors.Add(i.color); } }

																									int numcolors					= colors.Count;
																									colorBonus						= 0;
																									// Counts distinct non-None colors: 0 colors, 3
																									// colors or more than 10 give no bonus, while 5 give
																									// +20.
																									switch (numcolors)
																									{
																										case 1: colorBonus			= -20; break;
																										case 2: colorBonus			= -10; break;
																										case 4: colorBonus			=  10; break;
																										case 5: colorBonus			=  20; break;
																										case 6:
																										case 7: colorBonus			=  25; break;
																										case 8:
																										case 9:
																										case 10: colorBonus			=  30; break;
																									}
																									if (debug) { Debug.Log("num colors = " + numcolors + ", bonus = " + colorBonus); }
																									presentationScore				+= colorBonus;
																									Evaluator.instance.setColorBonus(colorBonus);
																								}

		private			void							applyBurnPenalty					()													{
																								int burnpenalty						= 0;
																								Statistics burnedIngredient			= null;
																								// Five points come off per burned ingredient, and
																								// the evaluator is told the last burned one found.
																								foreach (Statistics s in stats.Values)
																								{
																									if (s.isBurned())
																									{
																										burnpenalty += -5;
																										burnPenalty = true;
																										burnedIngredient = s;
																									}
																								}
																								if (burnPenalty) { Evaluator.instance.setBurnPenalty(burnedIngredient.ingredient.title); }
																								if (debug) { Debug.Log("burn penalty = " + burnpenalty); }
																								presentationScore					+= burnpenalty;
																							}

		private			void							applyOverTossPenalty				()													{
																								// For example, 3 removals cost 6 raw points.
																								int overtoss						= -2 * totalRemoved;
																								if (debug) { Debug.Log("overtoss penalty = " + overtoss); }
																								presentationScore					+= overtoss;
																								Evaluator.instance.setOverTossPenalty(overtoss);
																							}

		private			void							applyDishBonus						()													{
																								if (dish != null)
																								{
																									// A tenth of the dish rating is added, and the dish
																									// is named to the evaluator only above 0.2. With no
																									// dish, dishScore keeps its earlier value.
																									dishScore					= dish.dishRating / 10f;
																									if (dish.dishRating > 0.2f) { Evaluator.instance.setDishBonus(dish.title); }
																								}
																							}

		private			void							finalizePresentationScore			()													{
																								float outcome					= 0f;
																								     // Piecewise map of raw points: 0 to 24 becomes 0 to
																								     // 0.7, 24 to 44 becomes 0.7 to 0.85, 44 to 75
																								     // becomes 0.85 to 0.95, and anything above is 0.95.
																								     // A raw 34 maps to 0.775.
																								     if (presentationScore < 0f) { outcome = 0f; }
																								else if (presentationScore <= 24f) { outcome = (presentationScore / 24f) * 0.7f; }
																								else if (presentationScore <= 44f) { outcome = ((presentationScore - 24f) / 20f)*0.15f + 0.7f; }
																								else if (presentationScore <= 75f) { outcome = ((presentationScore - 44f) / 31f)*0.10f + 0.85f; }
																								else { outcome = 0.95f; }
																								// Dish and combo extras sit outside the map, so the
																								// result can pass 0.95; two combos add 0.1.
																								presentationScore				= outcome + dishScore + (((float)combocount)/20f);
																							}

		private			void							calculateOriginalityScore			()													{
																								List<Ingredient.Group> groups = new List<Ingredient.Group>();
																								List<Ingredient.Texture> texture = new List<Ingredient.Texture>();
																								// Holds the first ingredient seen for each new
																								// texture, used for the evaluator message.
																								List<Ingredient> texturedIngredients = new List<Ingredient>();
																								// This is only logged and does not affect the score.
																								List<string> uniqueIngredients = new List<string>();
																								foreach (Ingredient i in stats.Keys)
																								{
																									Ingredient.Group g = i.group;
																									Ingredient.Texture t = i.texture;
																									// None values are left out of the distinct group and
																									// texture counts.
																									if (g != Ingredient.Group.None && !groups.Contains(g)) { groups.Add(g); }
																									if (t != Ingredient.Texture.None && !texture.Contains(t))
																									{ texture.Add(t); texturedIngredients.Add(i); }
																									if (!uniqueIngredients.Contains(i.name))
																									{
																										uniqueIngredients.Add(i.name);
																										if (debug) { Debug.Log("ingredient = " + i.name + ", number = " + uniqueIngredients.Count); }
																									}
																								}
																								int numgroups					= groups.Count;
																								int numtextures					= texture.Count;
																								groupBonus						= 0;
																								// The group bonus applies to 3, 4 or 5 distinct
																								// groups; other counts give 0.
																								switch (numgroups)
																								{
																									case 3: groupBonus			= 5; break;
																									case 4: groupBonus			= 10; break;
																									case 5: groupBonus			= 15; break;
																									default:break;
																								}
																								originalityScore				+= groupBonus;
																								Evaluator.instance.setGroupBonus(groupBonus);
																								textureBonus					= 0;
																								// A single texture costs 5, and 3 to 5 textures earn
																								// 5 to 15. 0, 2 or more than 5 give 0.
																								switch(numtextures)
																								{
																									case 1: textureBonus		= -5; break;
																									case 3: textureBonus		= 5; break;
																									case 4: textureBonus		= 10; break;
																									case 5: textureBonus		= 15; break;
																									default:break;
																								}
																								originalityScore				+= textureBonus;
																								// The texture message names two ingredients, so it
																								// is sent only with two or more textures.
																								if (texturedIngredients.Count > 1)
																								{
																									string tex1					= string.Empty + texturedIngredients[0].texture;
																									string tex2					= string.Empty + texturedIngredients[1].texture;
																									string tit1					= texturedIngredients[0].title;
																									string tit2					= texturedIngredients[1].title;
																									Evaluator.instance.setTextureBonus(tex1,tit1,tex2,tit2,textureBonus);
																								}
																if (debug) { Debug.Log("num groups = " + numgroups + ", num tex = " + numtextures + ", originality = " + originalityScore); }
																								List<string> recipeIngNames		= new List<string>();
																								foreach (string s in recipe.ingredients) { recipeIngNames.Add(s); }
																								List<string> optional			= new List<string>();
																								// An ingredient is optional when it is used, is not
																								// named in the recipe and is not in the Oil
																								// subgroup; each title counts once.
																								foreach (Ingredient ing in stats.Keys)
																								{ if (!recipeIngNames.Contains(ing.nomenclature) && ing.subgroup != Ingredient.Group.Oil && !optional.Contains(ing.title)) { optional.Add(ing.title); } }
																								optionals						= optional.Count;
																								if (optionals > 0)
																								{
																									// The bonus levels off at five or six optionals, and
																									// seven or more fall back to 50.
																									switch (optionals)
																									{
																										case 1: originalityScore	+= 33f; break;
																										case 2: originalityScore	+= 50f; break;
																										case 3: originalityScore	+= 65f; break;
																										case 4: originalityScore	+= 72f; break;
																										case 5: originalityScore	+= 80f; break;
																										case 6: originalityScore	+= 80f; break;
																										default:originalityScore	+= 50f; break;
																									}
																									Evaluator.instance.setOptionals(optionals, optional[0]);
																									if (debug) { Debug.Log("optionals = " + optionals + ", originality = " + originalityScore); }
																								}
																								else { Evaluator.instance.setOptionals(optionals, string.Empty); }
																								// Converts points to a fraction: 10 for groups, 5
																								// for textures and 50 for two optionals give 0.65.
																								originalityScore				/= 100f;
																							}

		private			void							applyRarityOffset					()													{
																								float aggregaterarity			= 0f;
																								Ingredient raritymatch			= null;
																								foreach (Ingredient role in stats.Keys)
																								{
																									// Strict comparison keeps the first of equally rare
																									// ingredients for the evaluator message.
																									if (raritymatch == null || raritymatch.rarity < role.rarity)
																									{
																										raritymatch = role;
																									}
																									aggregaterarity += role.rarity;
																								}
																								// Same tiers as the quality bonus, applied to summed
																								// rarity and added after the division by 100, so a
																								// sum of 3 adds 0.08.
																								if (aggregaterarity > 10f) { aggregaterarity = 0.15f; }
																								else if (aggregaterarity > 5f) { aggregaterarity = 0.1f; }
																								else if (aggregaterarity > 1f) { aggregaterarity = 0.08f; }
																								else if (aggregaterarity > 0.5f) { aggregaterarity = 0.06f; }
																								else if (aggregaterarity > 0.3f) { aggregaterarity = 0.03f; }
																								else if (aggregaterarity > 0f) { aggregaterarity = 0.01f; }
																								originalityScore				+= aggregaterarity;
																								if (raritymatch != null) { Evaluator.instance.setRarityBonus(raritymatch.rarity, raritymatch.title); }
																								if (debug) { Debug.Log("rarity aggregate = " + aggregaterarity + ", originality = " + originalityScore); }
																							}

		private			void							calculateAggregateScore				()													{
																								// Analytics receives the scores before level scaling
																								// and flooring.
																								AnalyticsManager.instance.score(flavorScore, presentationScore, originalityScore);
																								float mult = (float)Levels.instance.scoreCurve(Model.instance.player);
																								flavorScore	*= mult;
																								presentationScore *= mult;
																								originalityScore *= mult;
																								// The aggregate averages the scaled scores before
																								// flooring. For example, 0.8, 0.5 and 0.65 at
																								// multiplier 1 average 0.65, while presentation is
																								// then raised to 0.6.
																								aggregateScore = (flavorScore + presentationScore + originalityScore)/3f;
																								if (flavorScore 	<0.6f) { flavorScore 		= 0.6f; }
																								if (presentationScore 	<0.6f) { presentationScore 	= 0.6f; }
																								if (originalityScore 	<0.6f) { originalityScore 	= 0.6f; }
																								if (aggregateScore 	<0.6f) { aggregateScore 	= 0.6f; }
																								// Above level 3, each floored score under 0.77
																								// triggers the matching setAdvanced call.
																								if (Model.instance.player.Level() > 3)
																								{
																									if (flavorScore < 0.77f) { Evaluator.instance.setAdvancedFlavor(); }
																									if (presentationScore < 0.77f) { Evaluator.instance.setAdvancedPresentation(); }
																									if (originalityScore < 0.77f) { Evaluator.instance.setAdvancedOriginality(); }
																								}
																								float aggbonus = 0f;
																								// The aggregate bonus passed here is always 0.
																								Evaluator.instance.setAggregateBonus(aggbonus);
																								AnalyticsManager.instance.complete(recipe.title, aggregateScore, Model.instance.player.Level());
																							}

		//////////////////////////////////////////////////////////////////////////////

		private static	string							_getScoreString						(float score)										{
																									// Truncates to a whole percent, and the tens digit
																									// picks the letter: 90 and above gives A, below 60
																									// gives F.
																									int percent 						= (int)(score*100f);
																									string result						= string.Empty;
																									switch(percent/10)
																									{
																										case 10: result					= "A"; break;
																										case 9: result					= "A"; break;
																										case 8: result					= "B"; break;
																										case 7: result					= "C"; break;
																										case 6: result					= "D"; break;
																										default:result					= "F"; break;
																									}
																									int tenths 							= percent%10;
																									string post 						= string.Empty;
																									// A units digit of 8 or 9 adds +, and 0 to 2 adds -;
																									// 0.82 gives "82% ( B- )" and 0.88 gives "88% ( B+
																									// )".
																									if (tenths > 7) { post 				= "+"; }
																									else if (tenths < 3) { post 		= "-"; }
																									// 100% or more always reads A++, and below 60 the
																									// sign is dropped, so 1.2 gives "120% ( A++ )" and
																									// negatives give a plain F.
																									if (percent >= 100)
																									{
																										result							= "A";
																										post							= "++";
																									}
																									else if (percent < 60)
																									{
																										post							= string.Empty;
																									}
																									return string.Empty + percent + "% ( " + result + post + " )";
																								}
	}
}
