/*
 * Runs the wok cooking scene. Model modifications add or drop per-ingredient Statistics, while
 * Update forwards clicks on layer 8 colliders, requests random stir or toss gestures in ProChef
 * mode and updates the stats each frame. A flip, forced or detected through GestureManager,
 * schedules _onNextScene, which stores cooking bundles in the Model and then either shows a paged
 * grid of dish SKUs or goes straight to scoring. Choosing a dish or stocking the plate calls
 * goNext, which scores the stats and loads the Ad or Serve level. The flipped and nextsceneinvoked
 * flags keep the transition from running twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jargon.stirfried.application
{
	public class ApplicationCook : MonoBehaviour, jargon.stirfried.grid.Grid.Listener
	{
		private static readonly bool debug = false;
		
		/// GameObjects
		public HintWindow hintwindow;
		public Timeline timeline;
		public GameObject oilanim;
		public GameObject tutorial;
		public Animator knobanim;
		public jargon.stirfried.grid.Grid dishgrid;
		public GameObject selectPlateView;
		public GameObject dishgridNextBtn;
		public GameObject dishgridPrevBtn;
		
		// Score
		private Score score;
		
		
		/// <summary>
		/// Next Time.time at which requestGestures is checked, so the check runs at most once a
		/// second.
		/// </summary>
		private float tick;
		/// <summary>
		/// Set once preppedIngredients is first non-empty, so hintwindow.startCooking runs only
		/// once per cooking round.
		/// </summary>
		private bool ingredientsCached=false;
		private bool gestureStart=false;
		/// <summary>
		/// Time.time of the last gesture request; together with timeBetweenGestures it decides when
		/// the next random gesture is due.
		/// </summary>
		private float timeSinceGesture;
		private float timeBetweenGestures=4f;
		private GestureManager.Gesture.Type lastgesture;
		/// <summary>
		/// Holds one Statistics per ingredient now in the wok, kept in step with Model.cooking by
		/// _onModification and handed to the scorer in goNext.
		/// </summary>
		private readonly Dictionary<Ingredient, Statistics> stats = 
			new Dictionary<Ingredient, Statistics>();
		private bool cookingPaused;
		private bool tutorialshowing;
		private bool flipped;
		private bool dishselection;
		private bool nextsceneinvoked;
		
		// Sound
		private AudioSource[] sources;
		
		// DishGrid
		private readonly List<BindingUnit> dishes = new List<BindingUnit>();
		/// <summary>
		/// Page count and page size for the dish grid; itemsperpage is replaced by the grid's nub
		/// count when dishes are shown.
		/// </summary>
		private int pages = 1;
		private int itemsperpage = 12;
		private int page;
		
		private void Start()
		{
			_Start();
		}
		
		private void Update()
		{
			_Update();
		}
		
		public void OnFocused(jargon.stirfried.grid.Grid _grid, BindingUnit _unit)
		{
			_OnFocused(_grid, _unit);
		}
		
		public void OnUnFocused(jargon.stirfried.grid.Grid _grid, BindingUnit _unit)
		{
			
		}
		
		public void onModification(Model _model)
		{
			_onModification(_model);
		}
		
		/// entry point from button component
		public void ForceFlip()
		{
			_ForceFlip();
		}
		
		/// entry point from animation events
		public void animIntroFinished()
		{
			_animIntroFinished();
		}
		
		public void Stock_plate()
		{
			_Stock_plate();
		}
		
		public void DishGridNext()
		{
			_DishGridNext();
		}
		
		public void DishGridPrev()
		{
			_DishGridPrev();
		}
			
		private void _Start()
		{
			knobanim.enabled=false;
			selectPlateView.SetActive(false);
			
			// Each AudioSource on this object is one sizzle layer that updateSounds switches on or
			// off.
			sources = GetComponents<AudioSource>();
			
			stats.Clear();
			ingredientsCached = false;
			gestureStart = false;
			GestureManager.instance.init(timeline);
			
			// score exists only in ProChef mode, so every use of it below sits behind the same
			// mode check.
			if(Model.instance.playMode == Model.PlayMode.ProChef)
			{
				score = new Score(Model.instance.recipe);
				Model.instance.score = score;
			}
			
			Model.instance.cookingIngredients.Clear();
			Model.instance.preppedDish = null;
			
			dishselection = false;
			dishgrid.gameObject.SetActive(false);
		}
		
		private void _Update()
		{
			if(cookingPaused)
				return;
			
			// The tutorial closes by deactivating itself, and oil is added on the first frame
			// after that happens.
			if(tutorialshowing && !tutorial.activeSelf)
			{
				tutorialshowing = false;
				addOil();	
			}
			
			if(Input.GetMouseButtonDown(0))
			{
				Camera[] cameras = Camera.allCameras;
				
				foreach(Camera camera in cameras)
				{
					Ray ray = camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					// Only colliders on layer 8 are hit. Each camera casts its own ray, so one
					// click can reach several colliders.
					int layermask = 1<<8;
					
					if(Physics.Raycast(ray, out hit, Mathf.Infinity, layermask))
					{
						hit.collider.SendMessage("OnMouseDown", 
							SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			
			if(!dishselection)
			{
				if(gestureStart && Time.time > tick)
				{
					tick = Time.time + 1f;
					requestGestures();
				}
			
				// nextsceneinvoked stops a flip seen again on later frames from scheduling another
				// transition.
				if(GestureManager.instance.hasFlipped() && !nextsceneinvoked)
				{
					knobanim.enabled = true;
					nextsceneinvoked = true;
					Invoke("_onNextScene", 1f);
				}
				else
				{
					updateStats();
				}
			}
		}
		
		private void _OnFocused(jargon.stirfried.grid.Grid _grid, BindingUnit _unit)
		{
			foreach(jargon.stirfried.grid.Nub child in _grid.nubs)
			{
				BindingUnit childunit = child.getBinding();
				
				// Only the nub bound to the focused unit counts. Its avatar's object becomes the
				// prepped dish, and its Dish, if any, feeds the ProChef score.
				if(childunit != null && childunit.Equals(_unit))
				{
					selectPlateView.SetActive(false);
					
					Model.instance.preppedDish = child.avatar.getObject();
					
					if(Model.instance.playMode == Model.PlayMode.ProChef)
					{
						Dish dish = child.avatar.getDish();
						
						if(dish!=null)
						{
							score.setDish(dish);
						}
					}
					
					goNext();
					break;
				}
			}
		}
			
		private void _animIntroFinished()
		{
			if(Model.instance.firstplay)
			{
				tutorial.SetActive(true);
				tutorialshowing = true;
			}
			else
			{
				addOil();	
			}
		}
		
		private void addOil()
		{
			GameObject scene = GameObject.Find("Scene");
				
			if(scene!=null)
				scene.BroadcastMessage("WokAddOil");
			
			oilanim.SetActive(true);
			// Running the modification handler here picks up ingredients already in the Model when
			// the oil goes in.
			_onModification(Model.instance);
			// Invoke finds the method by its name, so renaming hideOil or _onNextScene silently
			// stops these delayed calls.
			Invoke("hideOil",3);
		}
		
		private void hideOil()
		{
			oilanim.SetActive(false);	
		}
		
		private void updateStats()
		{
			foreach(Statistics stat in stats.Values)
			{
				stat.update();
			}
		}
		
		private void _onModification(Model _model)
		{
			bool pro = _model.playMode == Model.PlayMode.ProChef;
			
			if(!ingredientsCached && _model.preppedIngredients.Count > 0)
			{
				if(debug)
					Debug.Log("ApplicationCook - start cooking");
					
				ingredientsCached = true;
				
				if(pro)
				{
					hintwindow.startCooking(_model.preppedIngredients);
				}
			}
			
			foreach(Ingredient ingredient in _model.cooking)
			{
				if(!stats.ContainsKey(ingredient))
				{
					// In ProChef, the first non-particulate ingredient starts gestures. Backdating
					// timeSinceGesture by half the interval makes the first request arrive after 2
					// seconds with the default of 4.
					if(pro && !gestureStart && !ingredient.particulate())
					{
						gestureStart = true;
						timeSinceGesture = Time.time - timeBetweenGestures/2f;
					}
					
					stats.Add(ingredient, new Statistics(ingredient));
					
					if(pro)
					score.addIngredient();
				
					hintwindow.addIngredient(ingredient);
					
					if(debug)
					Debug.Log("ADD STATS FOR " + ingredient);
				}
			}
			
			// Removals are collected first because stats cannot change while its keys are being
			// enumerated.
			List<Ingredient> killlist = new List<Ingredient>();
			
			foreach(Ingredient ingredient in stats.Keys)
			{
				if(!_model.cooking.Contains(ingredient))
				{
					killlist.Add(ingredient);
				}
			}
			
			foreach(Ingredient ingredient in killlist)
			{
				stats.Remove(ingredient);
				
				if(pro)
				score.removeIngredient();
				
				if(debug)
				Debug.Log("RMV STATS FOR " + ingredient);
				
				// When the wok empties and no prepped bundles remain, the flip is forced;
				// _ForceFlip ignores repeat calls.
				if(stats.Count == 0 && _model.preppedBundles.Count == 0)
				{
					_ForceFlip();
				}
			}
			
			updateSounds();
		}

		private void _ForceFlip()
		{
			if(flipped)
				return;
			
			flipped = true;
			
			// If the timeline is waiting on a flip, a Perfect flip is completed through
			// GestureManager instead of changing scene directly.
			if(timeline.flipRequested())
			{
				GestureManager.Gesture gesture = new GestureManager.Gesture();
				
				gesture.type = GestureManager.Gesture.Type.Flip;
				gesture.rank = GestureManager.Gesture.Rank.Perfect;
				
				GestureManager.instance.completeGesture(gesture);
			}
			else if(!nextsceneinvoked)
			{
				knobanim.enabled = true;
				nextsceneinvoked = true;
				Invoke("_onNextScene", 1f);
			}
		}

		private void _onNextScene()
		{
			knobanim.enabled = false;
			gestureStart = false;
			ingredientsCached = false;
			
			soundOff();
			
			// precooking of bundles
			Model.instance.cookingIngredients.Clear();
			
			// Only non-particulate ingredients with a bundle stored under their title are passed
			// on. The material comes from the first Renderer under the portion, when there is one.
			foreach(Ingredient ingredient in Model.instance.cooking)
			{
				if(!ingredient.particulate())
				{
					UnityEngine.Object obj;
					
					if(Model.instance.cookingBundles.TryGetValue(ingredient.title, out obj))
					{
						Model.CookingIngredient cook = new Model.CookingIngredient();
						cook.ingredientObj = obj;
						
						if(ingredient.portion!=null) {
							Renderer model = ingredient.portion.GetComponentInChildren<Renderer>();
						
							if(model!=null)
								cook.ingredientMaterial = model.material;
						}
						
						Model.instance.cookingIngredients.Add(cook);
					}
				}
			}
			
			// service plate time
			dishes.Clear();
			
			foreach(SKU sku in Model.instance.pantry)
			{
				// A SKU counts as a dish when one comma-separated meta entry is exactly "dish".
				string[] meta = sku.meta.Split(new char[]{','});
				
				foreach( string meta_str in meta)
				{
					if(meta_str.Equals("dish"))
					{
						sku.setURL(sku.item);
						dishes.Add(sku);
						break;
					}
				}
			}
			
			
			if( dishes.Count > 0)
			{
				itemsperpage = dishgrid.nubs.Length;
				
				// Ceiling division: 13 dishes on 12 nubs give 13/12+1 = 2 pages. 24 dishes give 3,
				// minus one for the zero remainder, so 2.
				pages = dishes.Count / itemsperpage + 1;
				if(dishes.Count % itemsperpage == 0) pages--;
				page = 0;
				
				dishgridNextBtn.SetActive( pages > 1 );
				dishgridPrevBtn.SetActive( pages > 1 );
				
				dishselection = true;
				timeline.gameObject.SetActive(false);
				selectPlateView.SetActive(true);
			
				dishgrid.gameObject.SetActive(true);
				dishgrid.SetListener(this);
				
				bind();
				
				GameObject scene = GameObject.Find("Scene");
				
				if(scene!=null)
					scene.BroadcastMessage("animServeStart");
			}
			else
			{
				// With no dish SKUs, plate choice is skipped and scoring runs at once.
				goNext();
			}
		}

		private void goNext()
		{
			bool pro = Model.instance.playMode == Model.PlayMode.ProChef;
			
			if(pro)
			{	
				score.setFinalStats(stats);
				score.score();
				Application.LoadLevel("Ad");
				SoundManager.instance.SceneChange(Model.Scenes.Ad);
			}
			else
			{
				ScorePractice scorepractice = new ScorePractice();
				scorepractice.setFinalStats(stats);
				scorepractice.score();
				Model.instance.scorepractice = scorepractice;
				
				Application.LoadLevel("Serve");
				SoundManager.instance.SceneChange(Model.Scenes.Serve);
			}
			
		}
		
		private void requestGestures()
		{
			if(stats.Count < 1)
				return;
			
			if(Time.time - timeSinceGesture > timeBetweenGestures)
			{
				float pick = UnityEngine.Random.value;
				
				if(pick >= 0.5f)
				{
					lastgesture = GestureManager.Gesture.Type.Stir;
				}
				else
				{
					lastgesture = GestureManager.Gesture.Type.Toss;
				}
				
				timeSinceGesture = Time.time;
				// The gap before the next request is random, within one second either side of
				// 1/LevelDifficulty. For example, a difficulty of 0.5 gives 2, so the gap falls
				// between 1 and 3 seconds.
				float level = 1f/Model.instance.player.LevelDifficulty();
				timeBetweenGestures = UnityEngine.Random.Range(level-1, level+1);
				GestureManager.instance.requestGesture(lastgesture);
			}
		}
		
		private void updateSounds()
		{
			if(!Model.instance.soundOn)
			{
				return;
			}
			
		    // Counts the ingredients whose particulate() is false. Every three of them enable one
		    // more source, so 7 give 7/3 = 2 and enable sources 0 and 1.
		    int particles = 0;
			
			foreach(Ingredient ingredient in Model.instance.cooking)
			{
				if(!ingredient.particulate())
				{
					particles++;
				}
			}
			
		    for(int i=0; i<sources.Length; i++)
		    {
		        AudioSource src = sources[i];
				
			    src.enabled =( particles/3 > i); 
			}
		}
		
		private void soundOff()
		{
			if(!Model.instance.soundOn)
			{
				return;
			}
			
		    for(int i=0; i<sources.Length; i++)
		    {
		        AudioSource src = sources[i];
				
			    src.enabled = false;
			}
		}
		
		/// p a g i n a t e
		private void bind()
		{
			dishgrid.Reset();
			
			List<BindingUnit> dish_page = new List<BindingUnit>();
			
			// bind a page's details
			for(int i = page*itemsperpage; i < dishes.Count; i++)
			{
				dish_page.Add(dishes[i]);
			}
			
			dishgrid.bind(dish_page);
		}
		
		private void _Stock_plate()
		{
			Model.instance.preppedDish = null;
			selectPlateView.SetActive(false);
			
			goNext();
		}
		
		private void _DishGridNext()
		{
			if( pages <= 1 )
				return;
			
			page++;
			// Paging wraps: next from the last page returns to page 0, and prev from page 0 goes
			// to pages-1.
			if(page >= pages) page = 0;
			
			bind();
		}
		
		private void _DishGridPrev()
		{
			if( pages <= 1 )
				return;
			
			page--;
			if(page < 0) page = pages-1;
			
			bind();
		}
	}	
}
