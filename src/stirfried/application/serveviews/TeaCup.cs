/*
 * Plays pour and drink animations on a tea cup. A fill is refused while the cup is drinking, and a
 * tap drinks only from a filled cup that is not busy. Each animation clears the busy flags after
 * 3.3 seconds.
 */
using UnityEngine;

namespace jargon.stirfried.application.serveviews
{
	public class TeaCup : MonoBehaviour
	{
		public Animation anim;
		
		private bool drinking;
		private bool pouring;
		private bool filled;
		
		public bool fill(){
			if(drinking){return false;}
			pouring = true;
			filled = true;
			anim.Play ("Teacup");
			Invoke("reset", 3.3f);
			return true;
		}
		
		void OnMouseDown()
		{
			if(!filled){return;}
			if(drinking || pouring){return;}
			drinking = true;
			// Drinking empties the cup, so it must be filled again before the next drink.
			filled = false;
			anim.Play ("Drink");
			Invoke("reset", 3.3f);
		}
		
		private void reset(){
			drinking = false;
			pouring = false;
		}
	}
}
