/*
 * Reskins the market scene for the current market and stall, using sprites under Market/ in
 * Resources. Per-market arrays of merchants and resource names are indexed by the Markets value.
 * setMarket resets the stall to Vegetable, hides every merchant, rebuilds the backdrop, bag rows,
 * parallax and merchant sprites, then runs setupStall. setupStall shows the merchant, header,
 * signs and parallax position for the current stall. onModification calls setMarket when the
 * model's market has changed, and otherwise calls setupStall when only the stall has changed.
 */
using System;
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.grid {
public class MarketTrappings : MonoBehaviour {

    public GameObject marketFront;
    public GameObject marketBack;

    public GameObject[] basicMerchantObj;
    public GameObject[] asianMerchantObj;
    public GameObject[] premiumMerchantObj;
    public GameObject[] indianMerchantObj;
    public GameObject[] thaiMerchantObj;
    public GameObject[] egyptMerchantObj;

    /// <summary>
    /// Resource names, one per merchant of that market. Each array must be at least as long as the
    /// matching object array.
    /// </summary>
    public string[] basicMerchantSprites;
    public string[] asianMerchantSprites;
    public string[] premiumMerchantSprites;
    public string[] indianMerchantSprites;
    public string[] thaiMerchantSprites;
    public string[] egyptMerchantSprites;

    /// <summary>
    /// Resource names indexed by Markets; a null entry leaves that object untouched.
    /// </summary>
    public string[] marketBacks;
    public string[] marketFronts;
    public string[] marketBags1;
    public string[] marketBags2;
    public string[] marketBags3;
    public string[] marketBags4;

    public GameObject bagRow1;
    public GameObject bagRow2;
    public GameObject bagRow3;
    public GameObject bagRow4;

    public GameObject signLeft;
    public Sprite[] signLeftSprites;
    public GameObject signRight;
    public Sprite[] signRightSprites;
    public Transform stallHeader;

    public GameObject parallax;
    public string[] parallaxSprites;

    private Market.Stalls currentStall;
    private Market.Markets currentMarket;

    private GameObject[] merchantObj;
    private GameObject[][] allMerchantObj;

    private string[] merchantSprites;
    private string[][] allMerchantSprites;

    void Start () {_Start();}

    public void onModification(Model model) {_onModification(model);}

    private void _Start()
    {
        // The row order matches the Markets enum: Hollywood basic, Shanghai asian, Bangkok thai,
        // NewDelhi indian, Alexandria egypt, NewYork premium.
        allMerchantObj = new GameObject[][] {
                basicMerchantObj, asianMerchantObj, thaiMerchantObj, indianMerchantObj, egyptMerchantObj, premiumMerchantObj };
        // currentMarket still holds its default, Hollywood, here; setMarket below selects the real
        // row.
        merchantObj = allMerchantObj[(int) currentMarket];

        allMerchantSprites = new string[][] {
                basicMerchantSprites, asianMerchantSprites, thaiMerchantSprites, indianMerchantSprites, egyptMerchantSprites, premiumMerchantSprites };
        merchantSprites = allMerchantSprites[(int) currentMarket];

        setMarket(Model.instance.currentMarket);
    }

    private void _onModification(Model model)
    {
        if (model.currentMarket != currentMarket)
        {
            setMarket(model.currentMarket);
            return;
        }

        if (model.currentMarketStall != currentStall)
        {
            currentStall = model.currentMarketStall;
            setupStall();
        }
    }

    private void setMarket(Market.Markets market)
    {
        currentMarket = market;
        // Writes the market and stall back into the model without calling modified.
        Model.instance.currentMarket = market;
        currentStall = Market.Stalls.Vegetable;
        Model.instance.currentMarketStall = currentStall;

        foreach (GameObject[] array in allMerchantObj)
        {
            foreach (GameObject gob in array)
            {
                // Every merchant of every market is hidden; setupStall then reactivates one.
                gob.SetActive(false);
            }
        }

        merchantObj = allMerchantObj[(int) currentMarket];
        merchantSprites = allMerchantSprites[(int) currentMarket];

        resetObj(marketBack, marketBacks[(int)currentMarket]);
        resetObj(marketFront, marketFronts[(int)currentMarket]);
        resetObj(parallax, parallaxSprites[(int)currentMarket]);
        resetObj(bagRow1, marketBags1[(int)currentMarket]);
        resetObj(bagRow2, marketBags2[(int)currentMarket]);
        resetObj(bagRow3, marketBags3[(int)currentMarket]);
        resetObj(bagRow4, marketBags4[(int)currentMarket]);

        for (int i = 0; i < merchantObj.Length; i++) {
            // Merchant i gets sprite i of the same market.
            resetObj(merchantObj[i], merchantSprites[i]);
        }

        setupStall();
    }

    private void setupStall()
    {
        setMerchantSprite();
        setStallHeader();
        setNavigationSigns();

        Vector3 v = parallax.transform.localPosition;
        // Same offset rule as MarketBundle: 2.25 minus 0.8 per stall index.
        v.x = 2.25f - (0.8f * ((int)currentStall));
        parallax.transform.localPosition = v;
    }

    private void setMerchantSprite()
    {
        for (int i = 0; i < merchantObj.Length; i++)
        {
            GameObject gob = merchantObj[i];
            // Merchants are laid out one per stall, so only the one at the stall's index is shown.
            gob.SetActive(i == (int) currentStall);
        }
    }

    private void setNavigationSigns()
    {
        if (signLeft != null)
        {
            SpriteRenderer sr = signLeft.renderer as SpriteRenderer;
            if (sr != null
                    && signLeftSprites != null
                    && signLeftSprites.Length > (int) currentStall
            ) {
                sr.sprite = signLeftSprites[(int) currentStall];
            }
        }
        if (signRight != null)
        {
            SpriteRenderer sr = signRight.renderer as SpriteRenderer;
            if (sr != null
                    && signRightSprites != null
                    && signRightSprites.Length > (int) currentStall
            ) {
                sr.sprite = signRightSprites[(int) currentStall];
            }
        }
    }

    private void setStallHeader()
    {
        TextMesh label = stallHeader.GetComponent<TextMesh>();
        if (label != null)
        {
            string text = string.Empty;
            switch (currentStall)
            {
            case Market.Stalls.Vegetable: text = "VEGETABLES"; break;
            case Market.Stalls.Protein: text = "MEAT & PROTEIN"; break;
            case Market.Stalls.Root: text = "ROOT VEGETABLES"; break;
            case Market.Stalls.Grain: text = "GRAINS"; break;
            case Market.Stalls.Seasoning: text = "SEASONINGS"; break;
            case Market.Stalls.Accessories: text = "ACCESSORIES"; break;
            }
            label.text = text;
        }
    }

    private void resetObj(GameObject gob, string resource)
    {
        if (gob == null || resource == null) {return;}

        // Destroy takes effect at the end of the frame, so removing children while iterating the
        // transform does not disturb the loop. A child named SpeechBubble is kept.
        foreach (Transform child in gob.transform) {
            if (child.gameObject.name.Equals("SpeechBubble")) {continue;}
            Destroy(child.gameObject);
        }

        // The new child sits at the parent's origin with unit scale and draws the sprite loaded
        // from Market/ plus the name. If that sprite is not found, the renderer stays without one.
        GameObject child_ = new GameObject();
        Transform child_t = child_.transform;
        child_t.parent = gob.transform;
        child_t.localPosition = Vector3.zero;
        child_t.localScale = Vector3.one;
        child_.AddComponent("SpriteRenderer");
        SpriteRenderer sr = child_.GetComponent<SpriteRenderer>();

        if (sr != null) {
            sr.sprite = Resources.Load<Sprite>("Market/"+resource);
        }
    }
}
}
