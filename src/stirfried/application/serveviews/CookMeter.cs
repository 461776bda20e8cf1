/*
 * Moves a marker along x by 1.75 units per rating unit and labels it with the ingredient name.
 */
using UnityEngine;

namespace jargon.stirfried.application.serveviews
{
	public class CookMeter : MonoBehaviour
	{
		public GameObject marker;
		public TextMesh text;

		public void setCookRating(string ingredient, float value){
			float xval = value *1.75f;
			Vector3 vec = marker.transform.localPosition;
			vec.x = xval;
			marker.transform.localPosition = vec;
			
			string ingr = ingredient;
			if(ingr != null && ingr.Length > 12)
			{
				// Names longer than 12 characters keep their first 11 and get "...".
				ingr = ingr.Substring(0,11);
				ingr += "...";
			}
			text.text = ingr;
		}
	}

}//namespace
