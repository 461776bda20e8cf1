// Stand-in for the Unibill in-app billing plug-in. It answers unpaid: no item is on sale, no
// purchase is counted, a purchase fails and a restore fails. Only a test may record a purchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Unibill.Impl;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace Unibill.Impl
{
  public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }
}

namespace Unibill
{
  public class PurchasableItem
  {
    public string Id;
    public string name;
    public string localizedPriceString;
    public decimal priceInLocalCurrency;
  }

  public class PurchaseEvent
  {
    public PurchasableItem PurchasedItem;
    public string Receipt;
  }
}

public static class Unibiller
{
  static readonly Dictionary<string, Unibill.PurchasableItem> onSale = new Dictionary<string, Unibill.PurchasableItem>();
  static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

  public static event Action<UnibillState> onBillerReady;
  public static event Action<bool> onTransactionsRestored;
  public static event Action<Unibill.PurchasableItem> onPurchaseCancelled;
  public static event Action<Unibill.PurchasableItem> onPurchaseFailed;
  public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;
  public static event Action<Unibill.PurchasableItem, int> onDownloadProgressedEvent;
  public static event Action<Unibill.PurchasableItem, string> onDownloadFailedEvent;
  public static event Action<Unibill.PurchasableItem, DirectoryInfo> onDownloadCompletedEvent;

  /// <summary>For a test only: puts an item on sale, or counts a purchase of it.</summary>
  internal static void TestSell(Unibill.PurchasableItem item) { onSale[item.Id] = item; }
  internal static void TestPurchased(string id) { purchases[id] = 1; }
  internal static void TestReset() { onSale.Clear(); purchases.Clear(); }

  public static Unibill.PurchasableItem GetPurchasableItemById(string id)
  {
    Unibill.PurchasableItem item;
    return onSale.TryGetValue(id, out item) ? item : null;
  }
  public static int GetPurchaseCount(string id) { int n; return purchases.TryGetValue(id, out n) ? n : 0; }
  public static int GetPurchaseCount(Unibill.PurchasableItem item) { return GetPurchaseCount(item.Id); }

  public static void initiatePurchase(Unibill.PurchasableItem item) { initiatePurchase(item, null); }
  public static void initiatePurchase(Unibill.PurchasableItem item, string payload)
  {
    if (onPurchaseFailed != null) onPurchaseFailed(item);
  }
  public static void restoreTransactions()
  {
    if (onTransactionsRestored != null) onTransactionsRestored(false);
  }
  public static void RefreshStore() { }
  public static void ForceInitialise()
  {
    if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
  }
}
