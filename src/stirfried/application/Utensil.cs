/*
 * Drives the stirring tool. While it is down and the mouse is held, it follows the pointer within
 * bounds offset by the wok's depth, playing a stir sound as it moves. Each distinct object it
 * touches while a stir prompt is open adds to a count sent to GestureManager. Putting it down or
 * lifting it starts or stops the stir with GestureManager and shows or hides the object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace jargon.stirfried.application {
	public class Utensil : MonoBehaviour {
		public float zMax;
		public float zMin;
		public float xMax;
		public float xMin;
		
		public int rank = 0;
		private bool down = false;
		/// <summary>
		/// Distinct objects touched during the current stir.
		/// </summary>
		private readonly List<GameObject> stirred = new List<GameObject>();
		private float wokz;
		
		private bool stirTimelineEventAvailable = false;
		private float soundtimer = 0f;
		private Vector3 utensilPos;
		
		public void setDown(bool _down, float _wokz) {
			wokz = _wokz;
			_setDown(_down);
		}
		
		void Update() {
			_Update();
		}
		
		void OnCollisionEnter( Collision collision ) {
			_onCollisionEnter(collision);
		}
		
		public void setStirTimelineEventAvailable( bool _stirTimelineEventAvailable ) {
			stirTimelineEventAvailable = _stirTimelineEventAvailable;
		}
		
		public void resetStirredCount() {
			stirred.Clear();
		}
		
		#region Private
		private void _Update() {
			if( down && Input.GetMouseButton(0) ) {
				Vector3 pos = transform.localPosition;
				// Viewport x from 0 to 1 maps to -5.2 to 5.2, and viewport y maps to -13 to 10.4,
				// before clamping; the screen centre gives x 0 and z -1.3.
				Vector3 mp = Camera.main.ScreenToViewportPoint(Input.mousePosition);
				pos.x = mp.x*8-4;
				pos.z = mp.y*18-10;
				pos.x *= 1.3f;
				pos.z *= 1.3f;
				pos.x = Mathf.Clamp(pos.x, xMin, xMax);
				pos.z = Mathf.Clamp(pos.z, zMin+wokz, zMax+wokz);
				transform.localPosition = pos;
				
				// At most one stir sound per half second, and only after moving more than 0.3 on x
				// or z since the last one.
				if( Time.time - soundtimer > 0.5f ) {
					if (Mathf.Abs(pos.x - utensilPos.x) > 0.3f ||
						Mathf.Abs(pos.z - utensilPos.z) > 0.3f) {
						utensilPos = pos;
						SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.StirSound);
					}
						
					soundtimer = Time.time;
				}
			}
		}
		
		private void _onCollisionEnter( Collision collision ) {
			if( down && stirTimelineEventAvailable ) {
				// Touching the same object again does not raise the count, but the count is still
				// resent.
				if( !stirred.Contains( collision.gameObject ) ) {
					stirred.Add( collision.gameObject );
				}
				
				GestureManager.instance.updateStirCount( stirred.Count );
			}
		}
		
		private void _setDown(bool _down) {			
			if( down && !_down ) {
				stirred.Clear();
				GestureManager.instance.stopStir();
			} else {
				// Resets the sound reference point, except when the utensil is being lifted.
				utensilPos = transform.localPosition;
			}
			
			if( !down && _down ) {
				stirred.Clear();
				GestureManager.instance.startStir();
			}
			
			down = _down;
			// Deactivating the object also stops Update and collisions until it is put down again.
			gameObject.SetActive( down );
			
			// The first stir sound waits half a second after any change.
			soundtimer = Time.time;
		}
		#endregion
	}
}
