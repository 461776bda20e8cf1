using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Unibill;
using Unibill.Impl;

namespace jargon.stirfried.application.iap
{
	public class IAPManager
	{
		public interface Listener
		{
			void onPurchaseSuccess(string productid,string receipt);
			
			void onPurchaseCancel(string productid);
			
			void onPurchaseFail(string productid,string error);
		};
		public interface RestoreListener
		{
			void onTransactionsRestored(bool success);
		};
		
		private static readonly bool debug = false;
		private static int useamazon = -1;  //-1 not set -- 0 GooglePlay -- 1 Amazon
		
		private static UnibillState unibillstate;

		public static void SetupIAP(List<SKU> skus)
		{
			ConfigSKUS(skus);
			InitializeIAP ();
		}
		
		public static string getLocalizedPrice(SKU sku)
		{
			if(sku == null)
				return null;
			PurchasableItem item = Unibiller.GetPurchasableItemById(sku.productid.ToLower());
			if( item != null)
				return item.localizedPriceString;
			return null;
		}
		
		public static void Purchase(SKU sku,Listener _listener)
		{
			if(sku == null) {
				if(_listener != null) _listener.onPurchaseFail(string.Empty,"no item");
				return;
			}
			listener = _listener;
			PurchasableItem item = Unibiller.GetPurchasableItemById(sku.productid.ToLower());
			if(item != null && unibillstate != UnibillState.CRITICAL_ERROR) {
                #if UNITY_ANDROID
				string sig = "**********";
				Unibiller.initiatePurchase(item,sig);
                #elif UNITY_IOS
                Unibiller.initiatePurchase(item);
                #endif
			}
			else {
				if(listener != null)listener.onPurchaseFail(sku.productid,"no item");
			}
		}

		public static bool hasPurchased(SKU sku)
		{
			if(sku == null) return false;
			return Unibiller.GetPurchaseCount(sku.productid.ToLower()) > 0;
		}
		
		public static void restoreTransactions(RestoreListener restorelistener)
		{
			IAPManager.restorelistener = restorelistener;
			Unibiller.restoreTransactions();
		}
		
		public static bool ready()
		{
			return unibillstate != UnibillState.CRITICAL_ERROR;
		}

		public static bool AmazonAppStore() {
			return useamazon == 1;
		}

		private static void ConfigSKUS(List<SKU> skus)
		{
#if UNITY_ANDROID
            //determine whether user downloaded from Amazon AppStore
            if (useamazon < 0)
            {
                AndroidJavaObject amide = new AndroidJavaObject("com.jargon.unity.appstoredetect.AmazonStoreDetect");
                if (amide != null)
                {
                    bool amazoninstaller = amide.CallStatic<bool>("isAmazonStore");
                    bool amazonclasses = amide.CallStatic<bool>("hasAmazonClasses");
                    if (debug) Debug.Log("IAPManager amazoninstaller = " + amazoninstaller + " amazonclasses = " + amazonclasses);
                    bool useandroid = !amazoninstaller && !amazonclasses;
                    useamazon = useandroid ? 0 : 1;
                }
            }
#endif

            JargonUniConfig.useamazon = (useamazon == 1);
			JargonUniConfig.skus.Clear();
			foreach(SKU sku in skus){
                if (sku.price > 0f)
                {
                    var unibillsku = new Dictionary<string, object>();
                    unibillsku.Add("@purchaseType", "NonConsumable");
                    unibillsku.Add("@id", sku.productid.ToLower());
                    unibillsku.Add("name", sku.title);
                    unibillsku.Add("description", sku.description);
                    unibillsku.Add("platforms", new Dictionary<string, object>());
                    JargonUniConfig.skus.Add(unibillsku);
                }
            }

			JargonUniConfig.googlepublickey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		}
		
		private static void InitializeIAP()
		{
            if(JargonUniConfig.skus.Count==0) return;
            if (hasinitialised)
            {
                Unibiller.RefreshStore();
                return;
            }
			hasinitialised = true;
			Unibiller.onBillerReady += onBillerReady;
			Unibiller.onTransactionsRestored += onTransactionsRestored;
			Unibiller.onPurchaseCancelled += onPurchaseCancelled;
			Unibiller.onPurchaseFailed += onPurchaseFailed;
			Unibiller.onPurchaseCompleteEvent += onPurchaseCompleteEvent;
			Unibiller.onDownloadProgressedEvent += onDownloadProgressedEvent;
			Unibiller.onDownloadFailedEvent += onDownloadFailedEvent;
			Unibiller.onDownloadCompletedEvent += onDownloadCompletedEvent;
			Unibiller.ForceInitialise();
		}
		
		private static bool hasinitialised = false;
		private static void onBillerReady(UnibillState state)
		{
			if (debug) Debug.Log ("onBillerReady:" + state);
			unibillstate = state;
		}
		
		private static void onTransactionsRestored(bool success)
		{
			if (debug) Debug.Log ("Transactions restored.");
			if(restorelistener != null) restorelistener.onTransactionsRestored(success);
		}
		
		private static Listener listener;
		private static RestoreListener restorelistener;
		
		private static void onPurchaseCompleteEvent(PurchaseEvent e)
		{
			if (debug) Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
			if (debug) Debug.Log ("Receipt: " + e.Receipt);
			if (debug) Debug.Log(string.Format ("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount (e.PurchasedItem)));
            jargon.unity.x.Singleton<AnalyticsManager>.instance.purchase(e.PurchasedItem.Id,(float)e.PurchasedItem.priceInLocalCurrency);
			if(listener != null) listener.onPurchaseSuccess(e.PurchasedItem.Id,e.Receipt);
		}
		
		private static void onPurchaseCancelled(PurchasableItem item)
		{
			if (debug) Debug.Log("Purchase cancelled: " + item.Id);
			if(listener != null) listener.onPurchaseCancel(item.Id);
		}
		
		private static void onPurchaseFailed(PurchasableItem item)
		{
			if (debug) Debug.Log("Purchase failed: " + item.Id);
			if(listener != null) listener.onPurchaseFail(item.Id,"unknown");
		}
		
		private static void onDownloadProgressedEvent(PurchasableItem item, int percent)
		{
			if (debug) Debug.Log(item.Id + " has downloaded " + percent + "%");
		}
		
		private static void onDownloadFailedEvent(PurchasableItem item, string error)
		{
			if (debug) Debug.Log(item.Id + " download failed with error: " + error);
		}
		
		private static void onDownloadCompletedEvent(PurchasableItem item, DirectoryInfo location)
		{
			if (debug) Debug.Log(item.Id + " has completed download at " + location);
		}
	}

}
