/*
 * Destroys its own GameObject when end is called.
 */
using jargon.stirfried.application;
using UnityEngine;

namespace jargon.stirfried.application {
	public class GestureRanking : MonoBehaviour {
		public void end() {
			Destroy (gameObject);
		}
	}
}
