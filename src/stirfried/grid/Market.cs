/*
 * Runs the market scene: it lists the SKUs of the current market and stall in a grid, lets the
 * player pick one, and adds it to the pantry either directly or after an in-app purchase. Picking
 * a cell stores the SKU as the model's pending SKU and shows the acquisition UI; Add, Buy and
 * Cancel then settle it. The grid is rebuilt when the SKU list first becomes available, when the
 * stall is switched, and when the model reports a different market. Purchase callbacks act only
 * while the spinner shown by Buy is still active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.application;
using jargon.stirfried.application.iap;

namespace jargon.stirfried.grid {
public class Market : MonoBehaviour
, IAPManager.Listener, Grid.Listener {

    public enum Markets { Hollywood, Shanghai, Bangkok, NewDelhi, Alexandria, NewYork }
    public enum Stalls { Vegetable, Protein, Root, Grain, Seasoning, Accessories }


    public Acquisition acquisition;
    public Dialog recipedlg;
    public MarketMapDialog mapdlg;
    public Grid grid;

    public GameObject purchaseSpinner;
    public GameObject purchaseFail;

    /// <summary>
    /// Static, so the tutorial opens at most once per run of the app, even if the scene is loaded
    /// again.
    /// </summary>
    public static bool tutorialseen = false;
    public GameObject tutorial;

    private GameObject avatargameobject;

    /// <summary>
    /// Market the grid was last built for; onModification compares against it to detect a switch.
    /// </summary>
    private Markets currentMarket;

    private GameObject[] merchantSprites;
    private GameObject[][] allMerchantSprites;

    private readonly List<SKU> skus = new List<SKU>();

    /// <summary>
    /// True while Start is waiting for SKUManager. Update polls it and builds the grid once the
    /// fetch finishes.
    /// </summary>
    private bool fetching;

    void Start () {_Start();}

    void Update () {_Update();}


    public void OnFocused(Grid grid, BindingUnit unit)
    {
        _OnFocused(grid, unit);
    }
    public void OnUnFocused(Grid grid, BindingUnit unit)
    {
        _OnUnFocused(grid, unit);
    }

    public void MarketPrev()
    {
        _Prev();
    }
    public void MarketNext()
    {
        _Next();
    }

    public void AcquisitionAdd()
    {
        _AcquisitionAdd();
    }
    public void AcquisitionBuy()
    {
        _AcquisitionBuy();
    }
    public void AcquisitionCancel()
    {
        _AcquisitionCancel();
    }
    public void AcquisitionFailCancel()
    {
        purchaseFail.SetActive(false);
    }

    public void SwitchLeft()
    {
        _SwitchLeft();
    }
    public void SwitchRight()
    {
        _SwitchRight();
    }

    public void MarketShowRecipe()
    {
        recipedlg.DialogOpen();
    }
    public void MarketShowMap()
    {
        mapdlg.ShowMap();
    }

    public void onModification(Model model) {_onModification(model);}

    public void onPurchaseSuccess(string productid, string receipt) {_onPurchaseSuccess(productid, receipt);}
    public void onPurchaseFail(string productid, string error) {_onPurchaseFail(productid, error);}
    public void onPurchaseCancel(string productid) {_onPurchaseCancel(productid);}

    private void _Start()
    {
        Singleton<AnalyticsManager>.instance.ScreenView("Market");

        // Every visit starts at the vegetable stall, and this is saved to the model.
        Model.instance.currentMarketStall = Stalls.Vegetable;
        Model.instance.save();

        if (Model.instance.firstplay && !tutorialseen) {
            tutorial.SetActive(true);
            tutorialseen = true;
        }

        Model.instance.currentScene = Model.Scenes.Market;

        grid.SetListener(this);
        foreach (Nub nub in grid.nubs) {
            // Market cells hold one copy per SKU.
            if (nub.avatar != null) {nub.avatar.numchildren = 1;}
        }

        if (Singleton<SKUManager>.instance.hasFetched())
        {
            // Deferred by 0.1 s through Invoke, which looks the method up by its name string, so
            // renaming _ResetGrid silently breaks this call.
            Invoke("_ResetGrid", 0.1f);
        }
        else
        {
            fetching = true;
        }

        currentMarket = Model.instance.currentMarket;
        // The map opens once: the first time the player's level reaches the level Shanghai
        // requires. PlayerPrefs keeps the flag across runs.
        if (Model.instance.player.Level() >= Levels.instance.requiredLevel(Markets.Shanghai)
            && PlayerPrefs.GetInt("visitedmarkets") != 1
        ) {
            PlayerPrefs.SetInt("visitedmarkets", 1);
            MarketShowMap();
        }
    }
    private void _Update ()
    {
        // Escape leaves for Home, the same as MarketPrev.
        if (Input.GetKeyDown(KeyCode.Escape)) {_Prev();}

        if (fetching && Singleton<SKUManager>.instance.hasFetched()) {
            fetching = false;
            _ResetGrid();
        }
    }


    private void _OnFocused(Grid grid, BindingUnit _unit)
    {
        // Matches the focused unit by ID against the SKUs bound in the grid; a unit with no match
        // is ignored.
        foreach (SKU sku in skus) {
            if (sku.getID().Equals(_unit.getID())) {
                acquisition.AUI.SetActive(true);
                Model.instance.pendingsku = sku;
                Model.instance.modified();
                break;
            }
        }
    }
    private void _OnUnFocused(Grid grid, BindingUnit _unit)
    {
    }


    private void _Prev()
    {
        Application.LoadLevel("Home");
        SoundManager.instance.SceneChange(Model.Scenes.Home);
    }
    private void _Next()
    {
        Application.LoadLevel("Pantry");
        SoundManager.instance.SceneChange(Model.Scenes.Pantry);
    }


    private void _AcquisitionAdd()
    {
        // Adds pendingsku to the pantry. An existing entry with the same ID gains one, while a new
        // SKU enters with quantity 1.
        acquisition.AUI.SetActive(false);

        Singleton<AnalyticsManager>.instance.acquire(Model.instance.pendingsku);

        Destroy(avatargameobject);
        avatargameobject = null;

        if (Model.instance.pantry.Contains(Model.instance.pendingsku))
        {
            foreach (SKU it in Model.instance.pantry)
            {
                if (it.getID().Equals(Model.instance.pendingsku.getID()))
                {
                    it.quant++;
                    // Clamps the quantity to at least 1. For example, a stored quantity of -3
                    // becomes -2 and then 1.
                    if (it.quant < 1) {it.quant = 1;}
                    break;
                }
            }
        }
        else
        {
            // The pending SKU object itself is stored in the pantry.
            Model.instance.pendingsku.quant = 1;
            Model.instance.pantry.Add(Model.instance.pendingsku);
        }

        // Clearing the pending SKU and calling modified makes the change visible through the
        // model.
        Model.instance.pendingsku = null;
        Model.instance.modified();
    }
    private void _AcquisitionBuy()
    {
        // The spinner doubles as the pending-purchase flag that the callbacks below check.
        purchaseSpinner.SetActive(true);
        IAPManager.Purchase(Model.instance.pendingsku, this);
    }
    private void _onPurchaseSuccess(string productid, string receipt)
    {
        // A callback arriving after the spinner was hidden, such as a second answer for the same
        // purchase, is ignored.
        if (!purchaseSpinner.activeSelf) {return;}
        purchaseSpinner.SetActive(false);
        // A successful purchase goes through the same path as a free add.
        _AcquisitionAdd();
    }
    private void _onPurchaseFail(string productid, string error)
    {
        if (!purchaseSpinner.activeSelf) {return;}
        purchaseSpinner.SetActive(false);
        purchaseFail.SetActive(true);
    }
    private void _onPurchaseCancel(string productid)
    {
        if (!purchaseSpinner.activeSelf) {return;}
        purchaseSpinner.SetActive(false);
    }
    private void _AcquisitionCancel ()
    {
        acquisition.AUI.SetActive(false);
        Destroy(avatargameobject);
        avatargameobject = null;
        Model.instance.pendingsku = null;
        Model.instance.modified();
    }


    private void _SwitchLeft()
    {
        // The stall changes in the model at once; the grid follows 0.1 s later through Invoke.
        changeStall(false);
        Invoke("_ResetGrid", 0.1f);
    }
    private void _SwitchRight()
    {
        changeStall(true);
        Invoke("_ResetGrid", 0.1f);
    }


    private void _ResetGrid()
    {
        // The grid is emptied first, so a failure while querying leaves an empty grid and a logged
        // exception.
        grid.Reset();

        try {
            skus.Clear();
            // The query keys come from the stall (type and subtype) and the market (like). For
            // example, Shanghai's Protein stall asks for ingredient, protein, asian.
            skus.AddRange(Singleton<SKUManager>.instance.allSKUs(getSKUType(), getSKUSubtype(), getSKULike()));

            List<BindingUnit> units = new List<BindingUnit>();
            foreach (SKU sku in skus) {
                // Each SKU is given its avatar as its URL before being bound as a unit.
                sku.setURL(sku.avatar);
                units.Add(sku);
            }

            grid.bind(units);
        }
        catch (Exception e)
        {Debug.Log(e);}
    }
    private SKU skuFromUnit(BindingUnit _unit)
    {
        SKU sku = null;

        try {
            foreach (SKU item in skus) {
                if (item.productid.Equals(_unit.getID())) {
                    sku = item;
                    break;
                }
            }
        }
        catch (Exception e)
        {Debug.Log(e);}

        return sku;
    }

    /// <summary>
    /// Accessories holds utensils; every other stall holds ingredients.
    /// </summary>
    private string getSKUType() {
        if (Model.instance.currentMarketStall == Stalls.Accessories) {
            return "utensil";
        } else {
            return "ingredient";
        }
    }
    private string getSKULike() {
        switch (Model.instance.currentMarket) {
        case Markets.Hollywood: return "basic";
        case Markets.Shanghai: return "asian";
        case Markets.NewYork: return "premium";
        case Markets.NewDelhi: return "indian";
        case Markets.Bangkok: return "thai";
        case Markets.Alexandria: return "egypt";
        default: return "basic";
        }
    }
    /// <summary>
    /// Accessories has no subtype, so its query passes an empty string.
    /// </summary>
    private string getSKUSubtype() {
        switch (Model.instance.currentMarketStall) {
        case Stalls.Vegetable: return "vegetable";
        case Stalls.Protein: return "protein";
        case Stalls.Root: return "root";
        case Stalls.Grain: return "grain";
        case Stalls.Seasoning: return "seasoning";
        case Stalls.Accessories: return string.Empty;
        default: return string.Empty;
        }
    }

    private void changeStall(bool next)
    {
        // Steps around the ring Vegetable, Protein, Root, Grain, Seasoning, Accessories, wrapping
        // at both ends. For example, stepping left from Vegetable gives Accessories.
        switch (Model.instance.currentMarketStall) {
        case Stalls.Vegetable: Model.instance.currentMarketStall = (next) ? Stalls.Protein : Stalls.Accessories; break;
        case Stalls.Protein: Model.instance.currentMarketStall = (next) ? Stalls.Root : Stalls.Vegetable; break;
        case Stalls.Root: Model.instance.currentMarketStall = (next) ? Stalls.Grain : Stalls.Protein; break;
        case Stalls.Grain: Model.instance.currentMarketStall = (next) ? Stalls.Seasoning : Stalls.Root; break;
        case Stalls.Seasoning: Model.instance.currentMarketStall = (next) ? Stalls.Accessories : Stalls.Grain; break;
        case Stalls.Accessories: Model.instance.currentMarketStall = (next) ? Stalls.Vegetable : Stalls.Seasoning; break;
        }
        Model.instance.modified();
    }

    private void _onModification(Model model)
    {
        // Only a market change rebuilds the grid here; stall changes rebuild through SwitchLeft
        // and SwitchRight.
        if (model.currentMarket != currentMarket) {
            currentMarket = model.currentMarket;
            _ResetGrid();
        }
    }
}
}
