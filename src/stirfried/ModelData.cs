using System.Collections.Generic;

namespace jargon.stirfried {
	/// <summary>
	/// Shape of model.xml. XmlSerializer maps public fields by name, so a renamed field reads back
	/// as its default from existing saves. Each classname records the runtime type that load
	/// recreates.
	/// </summary>
	public class ModelData {
		public class SKU {
			public string classname;
			public long id; // SKU index
			public int quant; // quantity of units
		}

		public class Achievement {
			public string classname;
			public long id; // achievement id
			public string productid; // achievement product id
			public string title;
			public string description;
			public string avatar;
			public int version;
		}

		public class PassedRecipe {
			public string classname;

			public string productid;
			public string title;  // title of the recipe
			public string avatarurl;
			public int level; // level of the recipe on completion
			public float flavorscore;
			public float presentationscore;
			public float originalityscore;
			public float aggregatescore;
		}

		public class RecipeData {
			public string classname;
			/// <summary>
			/// Stored as ints cast from Ingredient.Taste, so reordering that enum changes the
			/// meaning of saved profiles.
			/// </summary>
			public int[] tasteProfile; // values of Ingredient.Taste
			public string comment;
			public string productid; // product id of the recipe
			public string title; // the recipe title
			public string name;
			public string avatar;
			public string[] ingredients;
			public int level; // level number
			public float difficulty;
		}

		public class PlayerInfo {
			public string nickname;
			public int highscore;
			public bool trusted;
		}

		/// <summary>
		/// The level, xp and leveldifficulty fields come from the Player accessors, not from fields
		/// of the same name.
		/// </summary>
		public class Player {
			public string classname;
			public int level;
			public int xp;
			public float leveldifficulty;
			public List<RecipeData> customrecipes;
			public List<PassedRecipe> completedRecipes;
			public List<Achievement> completedAchievements;
			public PlayerInfo playerinfo;
		}

		public bool soundOn;
		public bool musicOn;
		public bool wokeffects;
		public bool firstplay;
		public List<SKU> pantry;
		public Player player;
	}

}
