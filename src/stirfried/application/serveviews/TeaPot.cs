/*
 * On tap, pours into the cup if the cup accepts a fill, showing particles and playing the pot
 * animation for 3.3 seconds. Taps are ignored while pouring.
 */
using UnityEngine;

namespace jargon.stirfried.application.serveviews
{
	public class TeaPot : MonoBehaviour
	{
		public GameObject particles;
		public Animation anim;
		public TeaCup teaCup;
		
		private bool playing;
		
		void OnMouseDown()
		{
			if(playing){return;}
			
			// A refused fill, while the cup is drinking, starts nothing here.
			if(!teaCup.fill()){return;}
			
			playing = true;
			anim.Play();
			particles.SetActive(true);
			Invoke("reset", 3.3f);
		}
		
		private void reset(){
			particles.SetActive(false);
			playing = false;
		}
	}
}
