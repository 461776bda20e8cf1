/*
 * A preparation slot that holds at most one SKU. prep marks the slot occupied at once, shows the
 * spinner and asks the Inventory singleton to cache the SKU's item, with PrepCallback sending the
 * result back. On success, onPrepped records the asset in the model's prepped, cooking and
 * ingredient maps, plays a prep sound, and finishPrep places copies in the holder. unprep clears
 * the slot and destroys the holder's children.
 */
using System;
using UnityEngine;
using jargon.stirfried.application;
using jargon.unity.x;

namespace jargon.stirfried.grid {
	public class PrepSlot : MonoBehaviour {
		public Spinner spinner;
		public Transform holder;

		private SKU occupiedsku;

		/*
		 * public interface
		 * */
		public void prep(SKU sku) {
			_prep(sku);
		}

		public void unprep(SKU sku) {
			_unprep(sku);
		}

		public bool occupied() {
			return occupiedsku != null;
		}

		public SKU occupier() {
			return occupiedsku;
		}

		/*
		 * private methods
		 * */
		private void _prep(SKU sku) {
			// The slot counts as occupied before the asset arrives, so Pantry sees it as taken
			// while loading; an exception during the request resets it.
			this.occupiedsku = sku;
			spinner.gameObject.SetActive(true);
			
			try {
				PrepCallback callback = new PrepCallback (this, sku);
				Inventory ivty = Singleton<Inventory>.instance;
				ivty.cache (this, callback, sku.item, sku.getVersion());
				Singleton<AnalyticsManager>.instance.prepare(sku);
			} catch (Exception e) {
				occupiedsku = null;
				spinner.gameObject.SetActive(false);
				Debug.Log (e);
			}
		}

		private void _unprep(SKU sku) {
			// A null occupant also matches, so unprep on an empty slot still clears the holder.
			if (occupiedsku == null || sku.productid.Equals(occupiedsku.productid)) {
				occupiedsku = null;
			
				// Destroy is deferred, so childCount and the indices stay stable during this loop.
				for (int i = 0; i < holder.childCount; i++) {
					Destroy (holder.GetChild(i).gameObject);
				}
			}
		}

		/*
		 * inner classes
		 * */
		private class PrepCallback : Inventory.Callback {
			/// <summary>
			/// Each cache request gets its own callback that holds the slot and the SKU, so the
			/// result reaches the right slot with the SKU it was for.
			/// </summary>
			private readonly PrepSlot slot;
			private readonly SKU sku;

 			public PrepCallback(PrepSlot _slot, SKU _sku) {
				slot = _slot;
			sku = _sku;
			}

			public void onCompleted(Inventory _inventory, UnityEngine.Object o) {
				slot.onPrepped(o, sku);
			}
			
			public void onFailed(Inventory _inventory) {
				slot.onPrepFailed(sku);
			}
		}

		private void onPrepped(UnityEngine.Object o, SKU sku) {
			try {
				// An inactive temporary instance is used only to read its Ingredient for the sound
				// and map keys; it is destroyed at the end.
				GameObject g = Instantiate(o) as GameObject;
				g.SetActive (false);
				Ingredient ingredient = g.GetComponent<Ingredient>();
				if (ingredient != null){
					SoundManager.SoundEffect soundeffect;
					// Sounds are checked in order: grind, then particulate, then an "Egg"
					// nomenclature, and chop otherwise.
					if (ingredient.grind()) {
						soundeffect = SoundManager.SoundEffect.GrindSound;
					} else if (ingredient.particulate()) {
						soundeffect = SoundManager.SoundEffect.PourSound;
					} else if (ingredient.nomenclature.Equals ("Egg")) {
						soundeffect = SoundManager.SoundEffect.CrackSound;
					} else {
						soundeffect = SoundManager.SoundEffect.ChopSound;
					}

					SoundManager.instance.playSoundEffect(soundeffect);

					// These checks stop repeated preps, such as stock restoring a slot, from
					// adding second entries. An object without an Ingredient is never recorded but
					// is still placed.
					if (!Model.instance.preppedBundles.ContainsKey(sku)) {
						Model.instance.preppedBundles.Add (sku, o);
					}

					if (!Model.instance.cookingBundles.ContainsKey(ingredient.title)) {
						Model.instance.cookingBundles.Add(ingredient.title, o);
					}

					if (!Model.instance.preppedIngredients.ContainsKey(ingredient.title)) {
						Model.instance.preppedIngredients.Add(ingredient.title, ingredient);
					}
				}
				
				spinner.gameObject.SetActive(false);
				finishPrep (o, sku);
				Destroy (g);
			} catch (UnityException e) {
				// Both handlers hide the spinner and log; the slot stays occupied.
				spinner.gameObject.SetActive(false);
				Debug.Log (e);
			} catch (Exception e) {
				spinner.gameObject.SetActive(false);
				Debug.Log (e);
			}
		}

		private void finishPrep(UnityEngine.Object o, SKU sku) {
			Ingredient ingredient = null;
			// Three copies are placed. (value - 0.5) / 2 maps 0..1 to an offset of -0.25..0.25 on
			// each axis of the holder.
			int n = 3;

			for (int i = 0; i < n; i ++) {
				GameObject g = Instantiate(o) as GameObject;
				
				g.transform.parent = holder;
				g.transform.localPosition = new Vector3(
					(UnityEngine.Random.value - 0.5f)/2,
					(UnityEngine.Random.value - 0.5f)/2,
					(UnityEngine.Random.value - 0.5f)/2
				);
				g.transform.rotation = Quaternion.identity;
				g.transform.localScale = new Vector3(1,1,1);

				ingredient = g.GetComponent<Ingredient>();
				if (ingredient != null) {
					if (ingredient.portion != null) {
						ingredient.portion.SetActive(true);
						Rigidbody r = ingredient.portion.GetComponentInChildren<Rigidbody>();
						// The portion's rigidbody is frozen in position and rotation, so it stays
						// where it was placed.
						if (r != null)
							r.constraints = RigidbodyConstraints.FreezePositionX
								| RigidbodyConstraints.FreezePositionY
									| RigidbodyConstraints.FreezePositionZ
										| RigidbodyConstraints.FreezeRotation;
						// A particulate ingredient is placed once, centered and flipped 180
						// degrees about X; break skips the other two copies.
						if (ingredient.particulate()) {
							if (ingredient.whole != null 
							    &&	ingredient.whole != ingredient.portion)
								Destroy (ingredient.whole);

							g.transform.localPosition = Vector3.zero;
							ingredient.portion.transform.Rotate(new Vector3(180,0,0));
							break;
						} else {
							// Other portions get a small random tilt of up to one degree either
							// way on each axis.
							ingredient.portion.transform.Rotate(new Vector3(
								(UnityEngine.Random.value-0.5f)*2,
								(UnityEngine.Random.value-0.5f)*2,
								(UnityEngine.Random.value-0.5f)*2
							));
						}
					}
					// whole is destroyed only when it is a different object from portion, so just
					// the portion remains.
					if (ingredient.whole != null 
					    &&	ingredient.whole != ingredient.portion)
						Destroy (ingredient.whole);
				}
			}
		}
		
		private void prepDish(GameObject go) {

			go.transform.parent = holder;
			go.transform.localPosition = new Vector3(0, 0, 0);
			go.transform.rotation = Quaternion.identity;
			go.transform.localScale = new Vector3(1,1,1);
			
			go.SetActive(true);
		}

		private void onPrepFailed(SKU sku) {
			// Outside Live mode a failed load leaves the slot occupied with the spinner on, for
			// inspection.
			if (Singleton<Configuration>.instance.mode == StirFried.Mode.Live) {
				occupiedsku = null;
				spinner.gameObject.SetActive(false);
				Application.LoadLevel("NetworkError");
			}
		}
	}
}
