/*
 * A loading indicator whose LateUpdate does nothing; other classes only show or hide it.
 */
using UnityEngine;

namespace jargon.stirfried.grid {
	public class Spinner : MonoBehaviour {
		void LateUpdate() {
			_LateUpdate ();
		}
		
		private void _LateUpdate() {
		}
	}
}
