/*
 * Shows a fraction by scaling a bar along x or y. The value is clamped to 0..1 first, so 1.4 fills
 * the bar and -0.2 empties it.
 */
using UnityEngine;

namespace jargon.stirfried.application
{
	public class ProgressBar : MonoBehaviour
	{
		public GameObject fullbar;
		public bool horizontal = true;
	
		public void setProgress(float value){
			Vector3 vec = fullbar.transform.localScale;
			if(value < 0){value = 0;}
			else if(value > 1){value =1;}
			if(horizontal)
				vec.x = value;
			else
				vec.y = value;
			fullbar.transform.localScale = vec;
		}

	}
}
