using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried
{
	/// <summary>
	/// The home menu: the two play modes, the awards, more games and the options dialog.
	/// </summary>
	public class Home : MonoBehaviour
	{
		public Option option;

		void Start()
		{
			Singleton<AnalyticsManager>.instance.ScreenView("Home");
			Model.instance.currentScene = Model.Scenes.Home;
			Singleton<SKUManager>.instance.fetchSKUs();
		}

		public void ProChef()
		{
			Model.instance.playMode = Model.PlayMode.ProChef;
			load("Recipe", Model.Scenes.Recipe);
		}

		public void HomeCooking()
		{
			Model.instance.playMode = Model.PlayMode.HomeCooking;
			Model.instance.recipe = null;
			load("Market", Model.Scenes.Market);
		}

		public void Awards()
		{
			load("Awards", Model.Scenes.Awards);
		}

		public void More()
		{
			load("More", Model.Scenes.More);
		}

		public void Options()
		{
			option.DialogOpen();
			// Paints the dialog's toggles from the model.
			Model.instance.modified();
		}

		private void load(string level, Model.Scenes scene)
		{
			Application.LoadLevel(level);
			SoundManager.instance.SceneChange(scene);
		}
	}
}
