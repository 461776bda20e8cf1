/*
 * Opens the market map with the plane placed at the current market. When the model changes, it
 * flies the plane to the new current market and hides the map once the plane arrives.
 */
using UnityEngine;

namespace jargon.stirfried.application
{
	public class MarketMapDialog : MonoBehaviour,MarketMapPlane.PlaneListener
	{
		public MarketMapPlane airline;
		
		public void OnArrival()
		{
			gameObject.SetActive(false);
		}

		public void MarketMapClose()
		{
			gameObject.SetActive(false);
		}
		
		public void ShowMap()
		{
			airline.Prepare(Model.instance.currentMarket);
			gameObject.SetActive(true);
		}

		public void onModification (Model model)
		{
			_onModification(model);
		}
		private void _onModification(Model model)
		{
			airline.Travel(model.currentMarket,this);
		}
	}
}
