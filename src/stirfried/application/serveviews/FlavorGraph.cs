/*
 * Fills seven bars, one per taste, from a set of flavor ratings and shows the graph.
 */
using UnityEngine;

namespace jargon.stirfried.application.serveviews
{
	public class FlavorGraph : Dialog
	{
	#region variables
		public ProgressBar[] bars;
	#endregion


		#region API
		public void setFlavorRatings(FlavorRatings ratings){
			// The bar order is fixed as sweet, sour, salty, spicy, bitter, earthy, aromatic, so
			// bars needs at least seven entries.
			bars[0].setProgress(ratings.sweet);
			bars[1].setProgress(ratings.sour);
			bars[2].setProgress(ratings.salty);
			bars[3].setProgress(ratings.spicy);
			bars[4].setProgress(ratings.bitter);
			bars[5].setProgress(ratings.earthy);
			bars[6].setProgress(ratings.aromatic);
			DUI.SetActive(true);
		}

		#endregion
	}
}
