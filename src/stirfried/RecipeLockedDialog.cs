/*
 * Runs the paywall dialog for a locked recipe level. Show stores the SKU and level and displays
 * the price. AcquisitionBuy starts the purchase. The IAPManager callbacks hide the spinner. On
 * success they also unlock the stored level in the Model and close the dialog.
 */
using UnityEngine;
using jargon.stirfried.application.iap;

namespace jargon.stirfried
{
  public class RecipeLockedDialog : Dialog, IAPManager.Listener 
  {
    public TextMesh pricetext;
    public GameObject spinner;
    public Dialog purchaseFailed;

    private SKU sku;
    private int level;

    public void Show(SKU _sku, int _level)
    {
      // With a null SKU, the earlier sku, level and price text are kept, and the dialog still
      // opens.
      if (_sku != null)
      {
        level = _level;
        sku = _sku;

        string pricestr = IAPManager.getLocalizedPrice(sku);
        if (pricestr == null)
        {
          // This is the fallback when the store gives no localized price: a sku.price of 1.5 shows
          // as $1.50.
          pricestr = "$" + sku.price.ToString("F2");
        }
        pricetext.text = pricestr;
      }
      spinner.SetActive(false);
      DialogOpen();
    }

    public void AcquisitionBuy()
    {
      spinner.SetActive(true);
      IAPManager.Purchase(sku, this);
    }

    public void onPurchaseSuccess(string productid, string receipt)
    {
      _onPurchaseSuccess(productid, receipt);
    }

    public void onPurchaseFail(string productid, string error)
    {
      _onPurchaseFail(productid, error);
    }

    public void onPurchaseCancel(string productid)
    {
      _onPurchaseCancel(productid);
    }

    void _onPurchaseSuccess(string productid, string receipt)
    {
      spinner.SetActive(false);
      Model.instance.recipelevel = level;
      Model.instance.modified();
      DialogClose();
    }

    void _onPurchaseFail(string productid, string error)
    {
      spinner.SetActive(false);
      purchaseFailed.DialogOpen();
    }

    void _onPurchaseCancel(string productid)
    {
      spinner.SetActive(false);
    }
  }
}
