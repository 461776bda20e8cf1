/*
 * Shows a dialog that offers to unlock a market by buying a SKU, and starts that purchase through
 * IAPManager with itself as the listener. The spinner's active state works as the "purchase
 * pending" flag. Each purchase callback does nothing while the spinner is off, and turns it off
 * otherwise. On success it makes the stored market current and notifies the model before closing.
 * On failure it opens the separate failure dialog.
 */
using UnityEngine;
using jargon.stirfried.application.iap;
using jargon.stirfried.grid;

namespace jargon.stirfried
{
	public class MarketLockedDialog : Dialog, IAPManager.Listener
	{
		public TextMesh pricetext;
		public GameObject spinner;
		public Dialog purchaseFailed;
		
		private SKU sku;
		private Market.Markets market;

		public void Show(SKU _sku,Market.Markets _market)
		{
			// With a null SKU, the previous sku, market and price text are kept, but the dialog
			// still opens.
			if(_sku != null) {
				market = _market;
				sku = _sku;
				string price = IAPManager.getLocalizedPrice(sku);
				if( price == null) {
					// Fallback when the store has no localized price: a price of 1.5 shows as
					// "$1.50".
					price = "$" + sku.price.ToString("F2");
				}
				pricetext.text = price;
			}
			spinner.SetActive(false);
			DialogOpen();
		}
		
		public void MarketUnlock()
		{
			//unlock market
			spinner.SetActive(true);
			IAPManager.Purchase(sku,this);
		}

		#region IAPManager.Listener implementation
		public void onPurchaseSuccess(string productid, string receipt)
		{
			_onPurchaseSuccess(productid,receipt);
		}
		public void onPurchaseFail(string productid, string error)
		{
			_onPurchaseFail(productid,error);
		}
		public void onPurchaseCancel(string productid)
		{
			_onPurchaseCancel(productid);
		}
		#endregion
		
		private void _onPurchaseSuccess(string productid, string receipt)
		{
			// Ignores results that arrive when no purchase from this dialog is pending, for
			// example a second callback for the same purchase.
			if(!spinner.activeSelf) return;
			spinner.SetActive(false);
			Model.instance.currentMarket = market;
			Model.instance.modified();
			DialogClose();
		}
		private void _onPurchaseFail(string productid, string error)
		{
			if(!spinner.activeSelf) return;
			spinner.SetActive(false);
			purchaseFailed.DialogOpen();
		}
		private void _onPurchaseCancel(string productid)
		{
			if(!spinner.activeSelf) return;
			spinner.SetActive(false);
		}
	}
}
