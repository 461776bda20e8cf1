/*
 * Loads the scenery bundle for the current market and places it under this object, covering the
 * screen with blackout while it loads. setMarket looks up the market's bundle SKU and asks
 * Inventory for a locally cached copy. If that fails, it retries through the network cache; a
 * second failure loads the NetworkError scene. MarketCallback routes Inventory's results back to
 * this instance, where the loaded object replaces the previous bundle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.sessionm;

namespace jargon.stirfried.grid {
public class MarketManager : MonoBehaviour {

    public GameObject marketbundle;
    public GameObject blackout;

    private Market.Markets currentMarket;

    private bool trylocal;
    private string bundleid;
    private int version;

    void Start () {_Start();}

    public void onModification(Model model) {_onModification(model);}

    private void _Start()
    {
        setMarket(Model.instance.currentMarket);
    }

    private void _onModification(Model model)
    {
        if (model.currentMarket != currentMarket)
        {
            setMarket(model.currentMarket);
        }
    }

    private void setMarket(Market.Markets market)
    {
        blackout.SetActive(true);

        currentMarket = market;

        string acvid = null;
        bundleid = null;

        // Default bundle version, used when no SKU supplies one.
        version = 2;

        switch (market) {
        case Market.Markets.Hollywood: acvid = "VisitHollywood"; break;
        case Market.Markets.Shanghai: acvid = "VisitShanghai"; break;
        case Market.Markets.Bangkok: acvid = "VisitBangkok"; break;
        case Market.Markets.NewDelhi: acvid = "VisitNewDelhi"; break;
        case Market.Markets.NewYork: acvid = "VisitNewYork"; break;
        case Market.Markets.Alexandria: acvid = "VisitAlexandria"; break;
        default: break;
        }

        // The like key is built from the enum name, for example marketBundle.Shanghai. Only the
        // first match is used.
        List<SKU> bundles = Singleton<SKUManager>.instance.allSKUs("advancement", null, "marketBundle."+market);

        if (bundles.Count > 0) {
            bundleid = bundles[0].item;
            version = bundles[0].version;
        }
        if (bundleid != null)
        {
            MarketManager.MarketCallback callback = new MarketManager.MarketCallback(this);
            // Marks the first, local attempt, so onFail knows whether a network retry is still
            // due.
            trylocal = true;
            Singleton<Inventory>.instance.cacheLocal(callback, bundleid, version);
            // The visit action is logged only when a bundle exists.
            if (acvid != null) {Singleton<SessionMManager>.instance.logAction(acvid);}
        }
        else
        {
            // Without a bundle, the blackout lifts and the previous scenery stays.
            blackout.SetActive(false);
        }
    }

    private void setMarket(UnityEngine.Object o)
    {
        // Runs when loading completes: the previous bundle is destroyed and the new object becomes
        // a child.
        blackout.SetActive(false);

        if (marketbundle != null)
        {
            Destroy(marketbundle);
        }

        marketbundle = Instantiate(o) as GameObject;
        marketbundle.transform.parent = transform;
    }

    private void onFail()
    {
        if (trylocal)
        {
            DBG.m("Local cache failed!");
            trylocal = false;
            MarketManager.MarketCallback callback = new MarketManager.MarketCallback(this);
            Singleton<Inventory>.instance.cache(this, callback, bundleid, version);
        }
        else
        {
            Application.LoadLevel("NetworkError");
        }
    }

    private class MarketCallback : Inventory.Callback
    {
        private readonly MarketManager mark;
        public MarketCallback(MarketManager _mark)
        {mark = _mark;}

        public void onCompleted(Inventory _inventory, UnityEngine.Object o)
        {mark.setMarket(o);}
        public void onFailed(Inventory _inventory)
        {mark.onFail();}
    }
}
}
