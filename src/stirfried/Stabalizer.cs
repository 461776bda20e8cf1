/*
 * Holds a rigidbody still after a gentle collision and frees its rotation after a harder one; the
 * state set by the last collision is applied on every physics step.
 */
using UnityEngine;
using jargon.stirfried.application;

namespace jargon.stirfried {
	public class Stabalizer : MonoBehaviour
	{
		private const float THRESHOLD = 0.7f;
		/// <summary>
		/// Starts at -1, so nothing changes before the first collision; 1 holds the body still and
		/// 0 releases its rotation.
		/// </summary>
		private int stabalize = -1;
		
		void Start() {
			Debug.Log("Stabalizer.Start: " + gameObject.name );
		}
		
		void OnCollisionEnter( Collision collision ) {
			_onCollisionEnter( collision );
		}
		
		void FixedUpdate() {
			_FixedUpdate();
		}
		
		private void _FixedUpdate() {
			if( stabalize == 1 ) {
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.freezeRotation = true;
			} else if( stabalize == 0 ) {
				rigidbody.freezeRotation = false;
			}
		}
		
		private void _onCollisionEnter( Collision collision ) {
			// A relative speed of 0.5 sets stabalize to 1; a speed of 0.9 sets it to 0.
			bool trigger = collision.relativeVelocity.magnitude < THRESHOLD;
			stabalize = trigger ? 1 : 0;
		}
	}
}
