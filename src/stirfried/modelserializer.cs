/*
 * Copies Model into the plain ModelData shape for XmlSerializer and copies it back. save writes
 * model.xml and then stores a hash of it through DataFileHasher. load checks that hash before
 * parsing, then rebuilds the SKUs, the player and the achievements from the class names recorded
 * with them. Both methods delete the XML and return false on any failure, and Model takes that
 * false as its cue to use its binary file instead.
 */
using jargon.unity.x;
using jargon.stirfried;
using jargon.stirfried.application;

using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using System.Xml.Serialization;

namespace jargon.stirfried {
	public class ModelSerializer {

		/// <summary>
		/// Unity's persistent data folder, computed once at type initialisation.
		/// </summary>
		public static readonly string PATHXML = Application.persistentDataPath + "/model.xml";

		/// <summary>
		/// With a private constructor, the class is used only through its static methods.
		/// </summary>
		private ModelSerializer() {
		}

		public static bool save(Model model) {
			return _save(model);
		}

		public static bool load(Model model) {
			return _load(model);
		}

		private static bool _save(Model model) {
			bool ok = false;
			TextWriter writer = null;
			try {

				ModelData data = new ModelData();
				data.soundOn = model.soundOn;
				data.musicOn = model.musicOn;
				data.wokeffects = model.wokeffects;
				data.firstplay = model.firstplay;

				data.pantry = new List<ModelData.SKU>();
				foreach (SKU sku in model.pantry) {
					if (sku == null) continue;
					ModelData.SKU _sku = new ModelData.SKU();
					// The runtime type name is recorded so that _load can recreate the same SKU
					// subclass, which means the name must still resolve to that class when the
					// file is read.
					_sku.classname = Util.classname(sku.GetType());
					_sku.id = sku.id;
					_sku.quant = sku.quant;
					data.pantry.Add(_sku);
				}

				// A player element is written only when there is a player; without one, load keeps
				// the model's own player.
				if (model.player != null) {
					data.player = new ModelData.Player();
					data.player.classname = Util.classname(model.player.GetType());
					data.player.level = model.player.Level();
					data.player.leveldifficulty = model.player.LevelDifficulty();
					data.player.xp = model.player.XP();
					// A PlayerInfo element is always written. When the model has none, it carries
					// default values: a null nickname, a highscore of zero and trusted set to
					// false.
					data.player.playerinfo = new ModelData.PlayerInfo();
					if (model.player.playerinfo != null) {
						data.player.playerinfo.nickname = model.player.playerinfo.nickname;
						data.player.playerinfo.highscore = model.player.playerinfo.highscore;
						data.player.playerinfo.trusted = model.player.playerinfo.trusted;
					}

					data.player.customrecipes = new List<ModelData.RecipeData>();
					List<RecipeData> recipedatas = model.player.GetCustomRecipes();
					if (recipedatas != null) {
						foreach (RecipeData recipedata in recipedatas) {
							if (recipedata == null) continue;
							ModelData.RecipeData _recipedata = new ModelData.RecipeData();
							_recipedata.classname = Util.classname(recipedata.GetType());
							_recipedata.avatar = recipedata.avatar;
							_recipedata.comment = recipedata.comment;
							_recipedata.difficulty = recipedata.difficulty;
							_recipedata.ingredients = recipedata.ingredients;
							_recipedata.level = recipedata.level;
							_recipedata.name = recipedata.name;
							_recipedata.productid = recipedata.productid;
							if (recipedata.tasteProfile != null) {
								// Taste enum values are stored as their integers, one per entry
								// and in the same order, so the XML holds numbers rather than
								// names.
								_recipedata.tasteProfile = new int[recipedata.tasteProfile.Length];
								int i = 0;
								foreach (Ingredient.Taste _ in recipedata.tasteProfile) {
									_recipedata.tasteProfile[i++] = (int)_;
								}
							}
							_recipedata.title = recipedata.title;
							data.player.customrecipes.Add(_recipedata);
						}
					}

					data.player.completedRecipes = new List<ModelData.PassedRecipe>();
					List<Player.PassedRecipe> passedrecipes = model.player.GetCompletedRecipes();
					if (passedrecipes != null) {
						foreach (Player.PassedRecipe passedrecipe in passedrecipes) {
							if (passedrecipe == null) continue;
							ModelData.PassedRecipe _passedrecipe = new ModelData.PassedRecipe();
							_passedrecipe.classname = Util.classname(passedrecipe.GetType());
							_passedrecipe.aggregatescore = passedrecipe.aggregatescore;
							_passedrecipe.avatarurl = passedrecipe.avatarurl;
							_passedrecipe.flavorscore = passedrecipe.flavorscore;
							_passedrecipe.level = passedrecipe.level;
							_passedrecipe.originalityscore = passedrecipe.originalityscore;
							_passedrecipe.presentationscore = passedrecipe.presentationscore;
							_passedrecipe.title = passedrecipe.title;
							_passedrecipe.productid = passedrecipe.productid;
							data.player.completedRecipes.Add(_passedrecipe);
						}
					}

					data.player.completedAchievements = new List<ModelData.Achievement>();
					List<Achievement> achievements = model.player.GetCompletedAchievements();
					if (achievements != null) {
						foreach (Achievement achievement in achievements) {
							if (achievement == null) continue;
							ModelData.Achievement _achievement = new ModelData.Achievement();
							_achievement.classname = Util.classname(achievement.GetType());
							_achievement.avatar = achievement.avatar;
							_achievement.description = achievement.description;
							_achievement.id = achievement.id;
							_achievement.productid = achievement.productid;
							_achievement.title = achievement.title;
							_achievement.version = achievement.version;
							data.player.completedAchievements.Add(_achievement);
						}
					}
				}

				XmlSerializer xmlserializer = new XmlSerializer(typeof(ModelData));

				writer = new StreamWriter(PATHXML, false, Encoding.UTF8);
				xmlserializer.Serialize(writer, data);
				writer.Flush();
				// The writer is closed before hashing, so the hash covers the complete flushed
				// file. Setting the writer to null keeps the finally block from closing it a
				// second time.
				writer.Close(); writer = null;

				// ok becomes true only after the hash is stored, so a false result means either
				// the XML or its hash could not be written.
				DataFileHasher.persisthash(PATHXML);
				ok = true;

				DBG.m("<MODEL SAVED> " + PATHXML);

			} catch (Exception e) {
				// On any failure the XML file is removed so a partly written file is not loaded
				// next time. Returning false then makes Model write its binary file.
				deletefiles();
				DBG.m(e);
			} finally {
				if (writer != null) writer.Close();
			}

			return ok;
		}

		private static bool _load(Model model) {
			bool ok = false;
			// A missing file returns false without deleting anything, which lets Model fall back
			// to its binary file.
			if (!File.Exists(PATHXML)) {
				DBG.w("<MODEL.XML NOT FOUND> " + PATHXML);
				return false;
			}
			FileStream reader = null;
			try {

				// The hash is checked before the file is parsed. A mismatch raises
				// AssertHashException, which is handled below by deleting the file.
				DataFileHasher.asserthash(PATHXML);

				XmlSerializer xmlserializer = new XmlSerializer(typeof(ModelData));
				reader = File.Open(PATHXML, FileMode.Open);
				ModelData data = (ModelData)(xmlserializer.Deserialize(reader));
				reader.Close(); reader = null;

				model.soundOn = data.soundOn;
				model.musicOn = data.musicOn;
				model.wokeffects = data.wokeffects;
				model.firstplay = data.firstplay;

				// Fields are written into the model as they are read. An exception later on
				// therefore leaves earlier changes in place, such as the sound flags and the
				// pantry, even though false is returned.
				model.pantry.Clear();
				if (data.pantry != null) {
					foreach (ModelData.SKU _sku in data.pantry) {
						if (_sku == null) continue;
						// With a null assembly name, Activator searches the executing assembly for
						// the stored class name. The result is cast to SKU, so an unknown name or
						// a type that is not an SKU throws, and the load fails.
						SKU sku = (SKU)Activator.CreateInstance(null, _sku.classname).Unwrap();
						sku.id = _sku.id;
						sku.quant = _sku.quant;
						model.pantry.Add(sku);
					}
				}

				if (data.player != null) {
					// The player is replaced only when the file contains one, and the playerinfo
					// values are copied onto the object the new player holds.
					model.player = (Player)Activator.CreateInstance(null, data.player.classname).Unwrap();
					model.player.setLevel(data.player.level);
					model.player.setLevelDifficulty(data.player.leveldifficulty);
					model.player.setXP(data.player.xp);
					if (data.player.playerinfo != null) {
						model.player.playerinfo.nickname = data.player.playerinfo.nickname;
						model.player.playerinfo.highscore = data.player.playerinfo.highscore;
						model.player.playerinfo.trusted = data.player.playerinfo.trusted;
					}
					List<RecipeData> recipedatas = new List<RecipeData>();
					if (data.player.customrecipes != null) {
						foreach (ModelData.RecipeData recipedata in data.player.customrecipes) {
							if (recipedata == null) continue;
							// Custom recipes accept only this exact class name. Any other name
							// throws IOException, which the general catch turns into deleting the
							// file.
							if (!"jargon.stirfried.RecipeData".Equals(recipedata.classname)) {
								throw new IOException("NOT SUPPORTED: " + recipedata.classname);
							}
							RecipeData _recipedata = new RecipeData(recipedata);
							recipedatas.Add(_recipedata);
						}
					}
					model.player.setCustomRecipes(recipedatas);
					List<Player.PassedRecipe> passedrecipes = new List<Player.PassedRecipe>();
					if (data.player.completedRecipes != null) {
						foreach (ModelData.PassedRecipe passedrecipe in data.player.completedRecipes) {
							if (passedrecipe == null) continue;
							// Completed recipes get the same fixed check and are always built as
							// Player.PassedRecipe rather than from the stored name.
							if (!"jargon.stirfried.Player.PassedRecipe".Equals(passedrecipe.classname)) {
								throw new IOException("NOT SUPPORTED: " + passedrecipe.classname);
							}
							Player.PassedRecipe _passedrecipe = new Player.PassedRecipe();
							_passedrecipe.aggregatescore = passedrecipe.aggregatescore;
							_passedrecipe.avatarurl = passedrecipe.avatarurl;
							_passedrecipe.flavorscore = passedrecipe.flavorscore;
							_passedrecipe.level = passedrecipe.level;
							_passedrecipe.originalityscore = passedrecipe.originalityscore;
							_passedrecipe.presentationscore = passedrecipe.presentationscore;
							_passedrecipe.title = passedrecipe.title;
							_passedrecipe.productid = passedrecipe.productid;
							passedrecipes.Add(_passedrecipe);
						}
					}
					model.player.setCompletedRecipes(passedrecipes);
					List<Achievement> achievements = new List<Achievement>();
					if (data.player.completedAchievements != null) {
						foreach (ModelData.Achievement achievement in data.player.completedAchievements) {
							if (achievement == null) continue;
							// Achievements, like SKUs and the player, are recreated from their
							// stored class name, so subclasses survive a save and load.
							Achievement _achievement = (Achievement)Activator.CreateInstance(null, achievement.classname).Unwrap();
							_achievement.avatar = achievement.avatar;
							_achievement.description = achievement.description;
							_achievement.id = achievement.id;
							_achievement.productid = achievement.productid;
							_achievement.title = achievement.title;
							_achievement.version = achievement.version;
							achievements.Add(_achievement);
						}
					}
					model.player.setCompletedAchievements(achievements);
				}

				ok = true;

				DBG.m("<MODEL LOADED>");

			} catch (AssertHashException) {
				// A hash mismatch is logged as a warning and the XML is deleted, and ok stays
				// false.
				DBG.w("<<WARNING: DETECTED TAMPERING WITH MODEL DATA>>");
				deletefiles();
			} catch (Exception e) {
				deletefiles();
				DBG.m(e);
			} finally {
				if (reader != null) reader.Close();
			}

			return ok;
		}

		/// <summary>
		/// Removes only the XML. Errors from the delete are logged and not rethrown, because this
		/// runs inside catch blocks.
		/// </summary>
		private static void deletefiles() {
			try {
				if (File.Exists(PATHXML)) File.Delete(PATHXML);
			} catch (Exception e) { DBG.m(e);
			}
		}
	}

}
