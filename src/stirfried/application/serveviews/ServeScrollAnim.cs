/*
 * When the scroll animation finishes, sends a serveScrollFinished message to the scene object and
 * its children; no receiver is required.
 */
using UnityEngine;

namespace jargon.stirfried.application.serveviews
{
	public class ServeScrollAnim : MonoBehaviour {
		public GameObject scene;

		public void scrollAnimFinish() {
			if(scene != null) {
				scene.BroadcastMessage("serveScrollFinished", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}//class ServeScrollAnim
}//namespace
