/*
 * Animation-event targets that play the scene intro or serve clip on this object's Animation. When
 * the intro ends, they broadcast animIntroFinished to the scene object without requiring a
 * receiver.
 */
using UnityEngine;

namespace jargon.stirfried.application
{
	public class CookIntroAnim : MonoBehaviour
	{
		public GameObject scene;

		public void animReadyStart()
		{
			Animation comp = GetComponent<Animation>();
			
			if(comp!=null)
			{
				comp.Play("scene_intro");
			}		
		}
		
		public void animServeStart()
		{
			Animation comp = GetComponent<Animation>();
			
			if(comp!=null)
			{
				comp.Play("cook_serve");
			}	
		}
		
		public void animFinish()
		{
			if(scene!=null)
				scene.BroadcastMessage("animIntroFinished", null, 
					SendMessageOptions.DontRequireReceiver);
		}
		
	}
}
