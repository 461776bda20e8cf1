/*
 * Holds the game's shared state in one static instance: the pantry, the cooking lists, the current
 * scene, the player and the option flags. save and load first go through ModelSerializer's XML
 * file and fall back to a binary file at PATHDAT only when that call returns false. modified()
 * forwards the model to whichever Broadcaster was last set.
 */
using jargon.unity;
using jargon.unity.x;
using jargon.stirfried;
using jargon.stirfried.application;
using jargon.stirfried.grid;

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

using UnityEngine;

namespace jargon.stirfried {
	public class Model {

		/// <summary>
		/// Computed once at type initialisation from Unity's persistent data folder, and used by
		/// the binary save, load and delete paths.
		/// </summary>
		public readonly static string PATHDAT = Application.persistentDataPath + "/stirfrieddata.dat";

		/// <summary>
		/// Created when the type initialises, so every caller of Model.instance shares the same
		/// state.
		/// </summary>
		public static Model instance = new Model(); // model data

		public enum Scenes { Landing, Home, Recipe, Market, Pantry, Cook, Serve, Awards, More, Ad };
		public enum PlayMode { HomeCooking, ProChef };

		public PlayMode playMode = PlayMode.ProChef;
		public readonly List<SKU> pantry = new List<SKU>();
		public readonly List<Ingredient> cooking = new List<Ingredient>();
		public readonly Dictionary<string,Ingredient> preppedIngredients = new Dictionary<string,Ingredient>();
		public readonly Dictionary<SKU,UnityEngine.Object> preppedBundles = new Dictionary<SKU,UnityEngine.Object>();
		public readonly Dictionary<string,UnityEngine.Object> cookingBundles = new Dictionary<string,UnityEngine.Object>();
		public readonly List<CookingIngredient> cookingIngredients = new List<CookingIngredient>();

		public readonly Heat heat = new Heat();
		public Scenes currentScene;
		public Scenes previousScene;
		public Market.Markets currentMarket;
		public Market.Stalls currentMarketStall;
		public UnityEngine.Object preppedDish;
		public string hintText;
		public RecipeData recipe;
		public Score score;
		public ScorePractice scorepractice;
		public Player player = new Player();

		public int recipelevel = 1;

		// option settings persisted
		public bool soundOn = true;
		public bool musicOn = true;
		public bool wokeffects = true;
		public bool firstplay = true;

		public SKU focusedsku, pendingsku;
		public bool visitedmarkets;
		public float cookingPausedTime;

		private Broadcaster broadcaster;
		private float cookingPausedAtTime;
		private bool cookingPaused;

		/// <summary>
		/// Written into each binary file and compared on load, where a file carrying any other
		/// version string is deleted rather than read.
		/// </summary>
		private readonly string persistentVersion = "V0.10";

		public class Heat {
			public GameObject sink;
			public float temperature = 1f;
		}

		public class CookingIngredient {
			public UnityEngine.Object ingredientObj;
			public UnityEngine.Material ingredientMaterial;
		}

		public void onCookingPaused(bool _cookingPaused) {
			_onCookingPause(_cookingPaused);
		}

		public bool isCookingPaused() {
			return cookingPaused;
		}

		public void setBroadcaster(Broadcaster _broadcaster) {
			_setBroadcaster(_broadcaster);
		}

		public void modified() {
			_modified();
		}

		public void load() {
			_load();
		}

		public void save() {
			_save();
		}

		public interface Broadcaster {
			void onModified(Model _model);
		}

		/// <summary>
		/// BinaryFormatter requires the Serializable attribute, and this class holds only the
		/// subset of Model kept in the binary file.
		/// </summary>
		[Serializable()]
		private class StirFriedData {
			public string version;
			public Player player;
			public List<SKU> pantry;
			public bool soundOn;
			public bool musicOn;
			public bool wokeffects;
			public bool firstplay;
		}

		// ===========================================================================================

		private void _setBroadcaster(Model.Broadcaster _broadcaster) {
			this.broadcaster = _broadcaster;
		}

		/// <summary>
		/// Pausing records Time.time. Resuming replaces cookingPausedTime with the time since that
		/// mark, so pausing at 12.0 and resuming at 15.5 gives 3.5. The value is overwritten on
		/// each resume, not summed.
		/// </summary>
		private void _onCookingPause(bool _cookingPaused) {
			if (_cookingPaused) {
				cookingPausedAtTime = Time.time;
			} else {
				cookingPausedTime = Time.time - cookingPausedAtTime;
			}
			this.cookingPaused = _cookingPaused;
		}

		private void _modified() {
			// The field is read once into a local, so the null check and the call use the same
			// listener. With none set, nothing happens.
			Broadcaster _broadcaster = this.broadcaster;
			if (_broadcaster != null) {
				_broadcaster.onModified(this);
			}
		}

		private void _save() {
			try {

				// ModelSerializer.save returns true only after model.xml is written and hashed. On
				// any failure it returns false and the binary format below is written instead.
				if (ModelSerializer.save(this)) {
					// xml storage format by default
					return;
				}

				DBG.w("<SAVING LEGACY STIRFRIED.DAT FILE>");
				BinaryFormatter binaryformatter = new BinaryFormatter();
				FileStream file = File.Create(Model.PATHDAT);
				StirFriedData data = new StirFriedData();
				data.version = persistentVersion;
				data.pantry = this.pantry;
				data.soundOn = this.soundOn;
				data.musicOn = this.musicOn;
				data.wokeffects = this.wokeffects;
				data.player = this.player;
				data.firstplay = this.firstplay;
				try { binaryformatter.Serialize(file, data); } finally { file.Close(); }

			} catch (System.Exception e) {
				Debug.Log(e);
			}
		}

		private void _load() {
			try {

				// Returns false when model.xml is missing or could not be read, and in that case
				// the binary file is tried.
				if (ModelSerializer.load(this)) {
					// xml storage format by default
					return;
				}

				DBG.w("<LOADING LEGACY STIRFRIED.DAT FILE>");
				// A failed XML load may already have changed some fields. Clearing here means the
				// pantry holds only what the binary file supplies, and it stays empty when that
				// file does not exist.
				this.pantry.Clear();
				if (File.Exists(Model.PATHDAT)) {
					BinaryFormatter binaryformatter = new BinaryFormatter();
					FileStream file = File.Open(Model.PATHDAT, FileMode.Open);
					StirFriedData data;
					try { data = ((StirFriedData)binaryformatter.Deserialize(file)); } finally { file.Close(); }
					if (this.persistentVersion.Equals(data.version)) {
						List<SKU> _pantry = data.pantry;
						if (_pantry != null) {
							this.pantry.AddRange(_pantry);
						}
						if (data.player != null) {
							this.player = data.player;
						}
						this.soundOn = data.soundOn;
						this.musicOn = data.musicOn;
						this.wokeffects = data.wokeffects;
						this.firstplay = data.firstplay;
					} else {
						deletefile();
					}
				}

			} catch (System.Exception e) {
				Debug.Log(e);
				// Any read or cast failure removes the binary file, so later loads pass straight
				// over it.
				deletefile();
			}
		}

		private void deletefile() {
			try {
				// Both deletions share one try, so if the first throws, the second is skipped.
				// File.Delete does not throw for a file that does not exist.
				File.Delete(Model.PATHDAT);
				File.Delete(Application.persistentDataPath + "/recipecaptures");
			} catch (System.Exception e) {
				Debug.Log("failed to delete file: " + e);
			}
		}
	}

}
