/*
 * Shows the player's completed achievements in pages, with a "completed / total" counter. Start
 * copies the completed list and works out the page count from the list's item slots. The Next
 * button or a vertical swipe changes the page, wrapping at both ends, and rebinds the list. Escape
 * goes back to Home.
 */
using UnityEngine;
using System.Collections.Generic;
using jargon.unity.x;
using jargon.stirfried.application;

namespace jargon.stirfried {
	public class Awards : MonoBehaviour {
		public jargon.stirfried.application.InventoryList list;
		public ScoreDetailView todoView;
		public TextMesh completed;
		public GameObject nextButton;

		private int page;
		private int pages = 1;
		private int itemsperpage;
		private readonly List<Achievement> achievements = new List<Achievement>();
		private float prevmy = 0f;
		
		/*
	 * lifecycle
	 * */
		void Start() {
			_Start();
		}

		void Update() {
			_Update();
		}
		
		public void AwardsBack() {
			_Home();
		}

		public void AwardsNext() {
			_NextPage();
		}


		private void _Start() {
			Singleton<AnalyticsManager>.instance.ScreenView("Awards");
			Model.instance.currentScene = Model.Scenes.Awards;

			achievements.AddRange(Model.instance.player.GetCompletedAchievements());
			
			if (this.list != null && this.list.items != null)
				itemsperpage = list.items.Length;
			// This is a ceiling division. With 4 slots, 10 achievements give 10/4+1 = 3 pages; 8
			// give 8/4+1 = 3, and the zero remainder then drops it to 2.
			pages = achievements.Count/itemsperpage + 1;
			if (achievements.Count % itemsperpage == 0)
				pages--;
			page = 0;

			nextButton.SetActive(pages > 1);

			List<Achievement> allachievements = Levels.instance.GetAllAchievements();

			// "D3" pads to three digits, so 7 of 42 shows as "007 / 042".
			string ncomplete = achievements.Count.ToString("D3");
			string ntotal = allachievements.Count.ToString("D3");

			completed.text = "" + ncomplete + " / " + ntotal;
	
			// A zero-delay Invoke runs bind later, not inside Start.
			Invoke("bind", 0f);
		}

		private void _Home() {
			Application.LoadLevel("Home");
			SoundManager.instance.SceneChange(Model.Scenes.Home);
		}

		private void _Update() {
			if (Input.GetKey(KeyCode.Escape))
			{
				_Home();
			}

			if (Input.touchCount > 0) {
			    Touch touch = Input.GetTouch(0);
			    switch (touch.phase) {
			    case TouchPhase.Began:
					prevmy = touch.position.y;
					break;
			    case TouchPhase.Ended:
					// Start y minus end y: a swipe of more than 40 pixels downward goes to the
					// previous page, one upward goes to the next, and shorter moves do nothing.
					float delta = prevmy - touch.position.y;
					if (delta > 40) {
						_PrevPage();
					} else if (delta < -40) {
						_NextPage();
					}
					break;
			    }
			}
		}

		private void _PrevPage() {
			if (pages <= 1)
				return;

			page--;
			if (page < 0)
				page = pages-1;

			bind ();
		}

		private void _NextPage() {
			if (pages <= 1)
				return;

			page++;
			if (page >= pages)
				page = 0;
			
			bind ();
		}

		// bind
		private void bind() {
			this.list.Reset ();
			List<Achievement> alist = new List<Achievement>();
			// Starts at the page's first item, so with 4 slots page 2 starts at index 8, and every
			// later achievement is passed too.
			for (int i = page*itemsperpage; i < achievements.Count; i++) {
				Achievement s = achievements[i];
				alist.Add (s);
			}
			this.list.SetAchievements (alist);
		}
	}
}
