/*
 * Passes this object's physics trigger enter and exit events to one listener as focus and unfocus,
 * sending itself rather than the other collider. With no listener set, the events are dropped. Nub
 * registers itself as the listener in its Start.
 */
using UnityEngine;

namespace jargon.stirfried.grid {
	public class Trigger : MonoBehaviour {
		private Trigger.Listener listener;

		/*
	 	* lifecycle
	 	* */

		void OnTriggerEnter(Collider other) {
			_OnTriggerEnter(collider);
		}

		void OnTriggerExit(Collider other) {
			_OnTriggerExit(collider);
		}

		/*
	 	* public interfaces
	 	* */

		public void setListener(Trigger.Listener _listener) {
			_setListener(_listener);
		}

		public interface Listener {
			void onFocused(Trigger _trigger);
			void onUnFocused(Trigger _trigger);
		}

		/*
	 	* private methods
	 	*/

		private void _OnTriggerEnter(Collider other) {
			Trigger.Listener l = this.listener;
			if (l != null) {
				l.onFocused(this);
			}
		}

		private void _OnTriggerExit(Collider other) {
			Trigger.Listener l = this.listener;
			if (l != null) {
				l.onUnFocused(this);
			}
		}

		private void _setListener(Trigger.Listener _listener) {
			this.listener = _listener;
		}
	}
}
