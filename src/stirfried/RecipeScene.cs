/*
 * Shows one recipe per page and lets the player browse, accept or delete recipes. Start waits,
 * with Update polling, until SKUs are fetched, then opens the recipe manager with this scene as
 * its listener; onRecipeLoaded turns the loaded prefab into recipedata and fills the page. A page
 * turn moves index, clears the page and fetches the new recipe 0.2 seconds later, while level 10
 * reads the player's custom recipes directly. Accepting puts recipedata on the model and loads the
 * Market scene; clearPage nulls recipedata, so nothing can be accepted while a page loads.
 */
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.application.iap;

namespace jargon.stirfried
{

	/// <summary>
	/// Recipe Scene.
	/// 
	/// Part of the calls sequence
	/// 
	/// 	Start -> OnOpened -> onRecipeLoaded -> OnAvatarLoaded
	/// 
	/// </summary>

	public class RecipeScene : MonoBehaviour, RecipeManager.Listener
	{

		public TextMesh title;
		public TextMesh ingredientList;
		public TextMesh profileList;
		public TextMesh customtext;
		public TextMesh pageNumber;
		public GameObject completedLabel;
		public Transform avatarFPO;
		public GameObject spinner;
		public GameObject deletebtn;
		public GameObject[] forks;
		public Dialog deleteconfirm;
		public GameObject tutorial;
		public GameObject avatarSil;
		public Animator pageturn;

		/// <summary>
		/// Current recipe level; 10 selects the player's custom recipes instead of the recipe
		/// manager's list.
		/// </summary>
		private int level = 1;
		/// <summary>
		/// Zero-based page index into the current level's recipes; it stays -1 until Start sets it
		/// to 0.
		/// </summary>
		private int index = -1;

		private RecipeData recipedata;
		private GameObject recipeobj;
		private GameObject avatar;

		private GameObject scorearea;

		/// <summary>
		/// Screen x where a touch began on the Foreground collider, or -1 when no swipe is being
		/// tracked.
		/// </summary>
		private float touchx = -1;
		/// <summary>
		/// Set while SKUs are still unfetched; Update polls and opens the recipe manager once they
		/// arrive.
		/// </summary>
		private bool fetching;
		/// <summary>
		/// Nothing here sets this, so page turns stop at the first and last page instead of
		/// wrapping.
		/// </summary>
		private bool looping;


		// entry points

		void Start()
		{
			_Start();
		}

		void Update()
		{
			_Update();
		}

		void OnDestroy()
		{
			_OnDestroy();
		}

		public void OnOpened()
		{
			getRecipe();
		}

		public void onRecipeLoaded(Object o, SKU sku)
		{
			_OnRecipeLoaded(o,sku);
		}

		public void OnAvatarLoaded(Object o, SKU sku)
		{
			_OnAvatarLoaded(o,sku);
		}


		// entry points

		public void RecipeNext()
		{
			_Next();
		}


		public void RecipePrev()
		{
			_Prev();
		}


		public void RecipeAccept()
		{
			_Next();
		}

		public void RecipeDelete()
		{
			deleteconfirm.DialogOpen();
		}

		public void RecipeDeleteConfirm()
		{
			_RecipeDeleteConfirm();
		}

		public void RecipeTurn()
		{
			pageTurn(true);
		}

		public void onModification( Model model)
		{
			_onModification(model);
		}



		private void _Start()
		{
			AnalyticsManager.instance.ScreenView("Recipe");

			if ( Model.instance.firstplay )
			{
				tutorial.SetActive(true);
			}
			Model.instance.currentScene = Model.Scenes.Recipe;
			level = Model.instance.recipelevel;
			// The forks share one parent, the score area, which stays hidden unless the recipe has
			// matching achievements.
			scorearea = forks[0].transform.parent.gameObject;

			spinner.SetActive(true);
			
			clearPage();
			
			index = 0;

			// The recipe manager is opened only after SKUs are fetched; otherwise Update completes
			// this step later.
			if (!SKUManager.instance.hasFetched())
			{
				fetching = true;
			}
			else
			{
				RecipeManager.instance.Open(this,this);
			}
		}


		private void _Update()
		{
			if (Input.GetKey(KeyCode.Escape))
			{
				_Prev();
			}

			if (fetching)
			{
				if (jargon.stirfried.SKUManager.instance.hasFetched())
				{
					fetching = false;
					RecipeManager.instance.Open(this,this);
				}
				// While SKUs are being fetched, touch input is ignored.
				return;
			}

			// Swipes are ignored while the tutorial overlay is showing.
			if (tutorial.activeSelf)
			{
				return;
			}
			if (Input.touchCount > 0)
			{
				Touch t = Input.GetTouch(0);
				switch (t.phase)
				{
					case TouchPhase.Began:

						Ray ray = Camera.main.ScreenPointToRay(t.position);
						RaycastHit hit;
						// Only colliders on layer 8 can be hit.
						int mask = 1 << 8;
						if (Physics.Raycast(ray, out hit, Mathf.Infinity, mask))
						{
							GameObject o = hit.collider.gameObject;
							if (o.name.Equals("Foreground"))
							{
								touchx = t.position.x;
							}
						}
						break;

					case TouchPhase.Canceled:
						touchx = -1;
						break;
					case TouchPhase.Ended:

						if (touchx >= 0)
						{
							// A touch that starts at x=300 and ends at x=250 gives delta 50 and
							// turns forward. A touch that moves 20 pixels or less either way
							// counts as a tap and accepts the recipe.
							float delta = touchx - t.position.x;
							if (delta > 20)
							{ 
								pageTurn(true);
							}
							else
							if (delta < -20)
							{
								pageTurn(false);
							}
							else
							{
								_Next();
							}
							touchx = -1;
						}
						break;
				}
			}
		}

		private void _OnDestroy()
		{
			RecipeManager.instance.Close();
		}


		/// <summary>
		/// Clones the loaded prefab, reads its Recipe component and pairs it with the SKU's product
		/// id to form this page's recipedata.
		/// </summary>
		private void _OnRecipeLoaded(Object o, SKU sku)
		{
			spinner.SetActive(false);
			recipeobj = Instantiate(o) as GameObject;
			Recipe recipe = recipeobj.GetComponent<Recipe>();
			recipedata = new RecipeData(recipe,sku.productid);
			onRecipeData();
		}


		/// <summary>
		/// Fills the title, ingredients and taste profile. A completed recipe also shows its avatar
		/// and one achievement icon per fork, for achievements whose product id matches this
		/// recipe.
		/// </summary>
		private void onRecipeData()
		{
			bool completed = Model.instance.player.hasPassedRecipe(recipedata);
			completedLabel.SetActive(completed);

			string avatarurl = null;

			// Turns a literal backslash-n sequence in the stored title into a real line break.
			title.text = recipedata.title.Replace("\\n","\n");
			ShowIngredients(recipedata.ingredients);
			ShowProfile(recipedata.tasteProfile);
			
			if ( completed )
			{
				Player.PassedRecipe passedrecipe = Model.instance.player.getPassedRecipe(recipedata);
				avatarurl = passedrecipe.avatarurl;
				ShowAvatar(avatarurl);

				var achievements = new System.Collections.Generic.List<jargon.stirfried.application.Achievement>();
				var completedachievements = Model.instance.player.GetCompletedAchievements();
				foreach( var a in completedachievements)
				{
					if (recipedata.productid.Equals(a.productid))
					{
						achievements.Add(a);
					}
				}
				if (achievements.Count > 0)
				{
					scorearea.SetActive(true);
				}

				// Fork i shows achievement i. Forks past the achievement count, or whose
				// achievement has no avatar, are hidden: with 2 matches and 3 forks, fork 2 is
				// hidden.
				for ( int i = 0; i < forks.Length; ++i )
				{
					GameObject fork = forks[i];
					if (i < achievements.Count)
					{
						var achievement = achievements[i];
						if ( achievement.avatar != null)
						{
							GameObject go = null;
							// If the load or instantiate fails, the error is logged and this fork
							// is not activated.
							try
							{
								var o = Resources.Load(achievement.avatar);
								go = Instantiate(o) as GameObject;
								go.transform.parent = fork.transform;
								go.transform.localPosition = Vector3.zero;
								go.transform.localScale = new Vector3(1f,1f,1f);
								fork.SetActive(true);
							}
							catch ( System.Exception e )
							{
								jargon.unity.x.DBG.m(e);
							}
						}
						else
						{
							fork.SetActive(false);
						}
					}
					else
					{
						fork.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Places the loaded avatar at the avatarFPO anchor; clearPage destroys it on the next page
		/// change.
		/// </summary>
		private void _OnAvatarLoaded(Object o, SKU sku)
		{
			avatar = Instantiate(o) as GameObject;
			avatar.transform.parent = avatarFPO;
			avatar.transform.localPosition = Vector3.zero;
		}



		/// <summary>
		/// Moves index one page forward or back, then clears the page and fetches after 0.2 seconds
		/// while the turn animation plays. Nothing happens with fewer than two recipes, or at
		/// either end when not looping. Level 10 counts the player's custom recipes.
		/// </summary>
		private void pageTurn(bool next)
		{
			int count = (level == 10) ? Model.instance.player.customrecipes.Count : RecipeManager.instance.recipeCount();
			if (count < 2)
			{
				return;
			}
			if (next)
			{
				if (index == count-1)
				{
					if (looping)
					{
						index = 0;
					}
					else
					{
						return;
					}
				}
				else
				{
					++index;
				}
			}
			else
			{
				if (index == 0)
				{
					if (looping)
					{
						index = count-1;
					}
					else
					{
						return;
					}
				}
				else
				{
					--index;
				}
			}

			clearPage();
			
			if (next)
			{
				SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.PageTurn);
				pageturn.SetTrigger("Turn");
				// Invoke finds getRecipe by its name, so renaming that method breaks page turns.
				Invoke("getRecipe",0.2f);
			}
			else
			{
				SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.PageTurn);
				pageturn.SetTrigger("TurnBack");
				Invoke("getRecipe",0.2f);
			}
		}



		/// <summary>
		/// Level 10 pages come from the player's custom recipes; other levels ask the recipe
		/// manager for the recipe at index.
		/// </summary>
		private void getRecipe()
		{
			clearPage();
			
			setPageNumber();

			if (level == 10)
			{
				spinner.SetActive(false);
				resetCustomLevel();
			}
			else
			{
				RecipeManager.instance.FetchRecipe(index);
			}
		}



		/// <summary>
		/// Does nothing when the player has no custom recipes; otherwise index must lie within
		/// customrecipes.
		/// </summary>
		private void getCustomRecipe()
		{
			if (Model.instance.player.customrecipes.Count == 0)
			{
				return;
			}

			setPageNumber();

			recipedata = Model.instance.player.customrecipes[index];

			onRecipeData();
			deletebtn.SetActive(true);

			// Custom recipes show the avatar path stored on the recipe itself.
			ShowAvatar(recipedata.avatar);
		}





		/// <summary>
		/// Does nothing while no recipe is on the page, as after clearPage; otherwise it hands the
		/// recipe to the Market scene through the model.
		/// </summary>
		private void _Next()
		{
			if (recipedata == null)
			{
				return;
			}
			Model.instance.recipe = recipedata;
			Application.LoadLevel("Market");
			SoundManager.instance.SceneChange(Model.Scenes.Market);
		}
		
		private void _Prev()
		{
			Application.LoadLevel("Home");
	        SoundManager.instance.SceneChange(Model.Scenes.Home);
		}

		private void ShowIngredients( string[] ingredients)
		{
			
			string text = string.Empty;
			foreach ( string s in ingredients)
			{
				text += s + "\n";
			}
			ingredientList.text = text;
		}

		/// <summary>
		/// Joins the tastes on one line, so three tastes give "A, B, C".
		/// </summary>
		private void ShowProfile( Ingredient.Taste[] tastes)
		{
			string text = string.Empty;
			int i = 0;

			foreach ( Ingredient.Taste t in tastes)
			{
				text += t;
				// Every taste but the last is followed by a comma.
				if (++i < tastes.Length)
				{
					text += ", ";
				}
			}
			profileList.text = text;
		}

		/// <summary>
		/// A null path clears the anchor's texture and shows the silhouette; a path shows the
		/// anchor and starts loading the file in the background.
		/// </summary>
		private void ShowAvatar( string avatarurl)
		{
			GameObject go = avatarFPO.gameObject;
			if (avatarurl == null)
			{
				if (go.renderer != null && go.renderer.material != null)
				{
					go.renderer.material.mainTexture = null;
				}
			}
			else
			{
				StartCoroutine(fetchAvatarImage(avatarurl));
			}
			go.SetActive(avatarurl != null);
			avatarSil.SetActive(avatarurl == null);
		}

		private System.Collections.IEnumerator fetchAvatarImage( string avatarurl)
		{
			Debug.Log("fetching avatarurl = " + avatarurl);
			string url = avatarurl;
			if (!url.StartsWith(Application.persistentDataPath))
			{
				url = Application.persistentDataPath + url;
			}
			Debug.Log("fetching url = " + url);
			
			WWW www = new WWW("file://" + url);
			yield return www;
			if ( www.texture != null )
			{
				GameObject go = avatarFPO.gameObject;
				if (go.renderer != null && go.renderer.material != null)
				{
					go.renderer.material.mainTexture = www.texture;
				}
			}
		}


		/// <summary>
		/// Resets the whole page. It destroys the cloned recipe and avatar, removes the first child
		/// of each fork, hides the score area and leaves the silhouette showing.
		/// </summary>
		private void clearPage()
		{
			// A cleared page holds no recipe to accept.
			recipedata = null;
			completedLabel.SetActive(false);
			deletebtn.SetActive(false);
			Destroy(recipeobj);
			Destroy(avatar);
			title.text = string.Empty;
			ingredientList.text = string.Empty;
			profileList.text = string.Empty;
			for ( int i = 0; i < forks.Length; ++i )
			{
				GameObject fork = forks[i];
				int n = fork.transform.childCount;
				if (n > 0)
				{
					GameObject child = fork.transform.GetChild(0).gameObject;
					Destroy(child);
				}
				fork.SetActive(false);
			}
			scorearea.SetActive(false);
			ShowAvatar(null);
		}

		/// <summary>
		/// On a level change, returns to the first page: levels below 10 ask the recipe manager to
		/// reset to that level, and level 10 rebuilds from the custom recipes. The custom-recipe
		/// hint is cleared on every change.
		/// </summary>
		private void _onModification( Model model)
		{		
			customtext.text = string.Empty;
			if ( model.recipelevel != level)
			{
				index = 0;

				level = model.recipelevel;
				if (level < 10)
				{
					deletebtn.SetActive(false);
					RecipeManager.instance.ResetLevel(level);
				}
				else
				{ 
					resetCustomLevel();
				}
			}
		}


		/// <summary>
		/// With no custom recipes, shows a hint in place of the page number; otherwise shows the
		/// recipe at index together with the delete button.
		/// </summary>
		private void resetCustomLevel()
		{
			clearPage();
			if (Model.instance.player.customrecipes.Count == 0)
			{
				customtext.text = "Create your own recipes in\n\"Home Cooking\" mode, then\nfind them here!";
				pageNumber.text = string.Empty;
			}
			else
			{
				deletebtn.SetActive(true);
				getCustomRecipe();
			}
		}


		/// <summary>
		/// Deletes the recipe's avatar file, only logging a failure, removes the entry at index and
		/// clamps index to the new last entry. Deleting page 3 of 3 leaves index 1; deleting the
		/// only recipe leaves index 0 and an empty list.
		/// </summary>
		private void _RecipeDeleteConfirm()
		{
			deleteconfirm.DialogClose();	
			try
			{
				System.IO.File.Delete(Application.persistentDataPath + recipedata.avatar);
			}
			catch (System.Exception e)
			{
				Debug.Log("failed to delete file: " + e);
			}
			Model.instance.player.customrecipes.RemoveAt(index);
			if (index > 0 && index >= Model.instance.player.customrecipes.Count)
			{
				index = Model.instance.player.customrecipes.Count - 1;
			}
			resetCustomLevel();
		}


		/// <summary>
		/// Page numbers are one-based, so index 0 of 5 shows "Page 1 of 5".
		/// </summary>
		private void setPageNumber()
		{
			int count = (level == 10) ? Model.instance.player.customrecipes.Count : RecipeManager.instance.recipeCount();
			pageNumber.text = "Page " + (index+1) + " of " + count;
		}



	}
}
