using UnityEngine;
using System.Collections.Generic;

namespace jargon.stirfried.application.serveviews
{
	public class CookRatings : Dialog
	{
		public CookMeter[] meters;

		/// <summary>
		/// Meters fill in the order of the kept statistics, so there must be at least as many
		/// meters as kept entries.
		/// </summary>
		public void setCookRatings(Statistics[] stats){
			int index = 0;
			List<string> names = new List<string>();
			for(int i =0; i<stats.Length; i++){
				
				Statistics stat = stats[i];
				/** disregard the leavy ones (noodles?, oils?) To streamline interface, and if they're actually engaged, it just taints the entire meter. */
				if(stat.idealCookTime() == 0f){
					continue;
				}
				/** for some reason duplicate ingredients sneak in. In this case, they'll just get overlapped anyway. */
				if(names.Contains(stat.ingredienttitle)){
					continue;
				}
				names.Add(stat.ingredienttitle);

				// Overcooked maps to 1 minus the score and undercooked to the score minus 1, so
				// the marker's side shows over or under. A score of 0.8 gives 0.2 or -0.2.
				float val = stat.cookScore();
				if(stat.timeInWok() > stat.idealCookTime()){
					val = 1f-val;
				}
				else{
					val--;
				}
				meters[index].setCookRating(stat.ingredienttitle, val);
				meters[index].gameObject.SetActive(true);
				index++;
			}
			// Hides the meters left unused.
			for(int j=index; j<meters.Length; j++){
				meters[j].gameObject.SetActive(false);
			}
			DUI.SetActive(true);
		}

	}
}
