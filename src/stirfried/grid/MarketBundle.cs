/*
 * Shows the merchant for the current stall and slides the parallax layer to match. Both are redone
 * whenever the model's stall differs from the one shown.
 */
using UnityEngine;

namespace jargon.stirfried.grid {
public class MarketBundle : MonoBehaviour {

    public GameObject[] merchantObj;
    public GameObject parallax;

    private Market.Stalls currentStall;

    void Start () {_Start();}

    public void onModification(Model model) {_onModification(model);}

    private void _Start()
    {
        currentStall = Market.Stalls.Vegetable;
        setupStall();
    }

    private void _onModification(Model model)
    {
        if (model.currentMarketStall != currentStall)
        {
            currentStall = model.currentMarketStall;
            setupStall();
        }
    }

    private void setupStall()
    {
        setMerchantSprite();

        Vector3 v = parallax.transform.localPosition;
        // Each stall shifts the layer 0.8 further left from 2.25. For example, Vegetable (0) sits
        // at 2.25 and Accessories (5) at -1.75.
        v.x = 2.25f - (0.8f * ((int)currentStall));
        parallax.transform.localPosition = v;
    }

    private void setMerchantSprite()
    {
        for (int i = 0; i < merchantObj.Length; i++)
        {
            GameObject gob = merchantObj[i];
            // merchantObj is expected in Stalls order, one object per stall.
            gob.SetActive(i == (int) currentStall);
        }
    }
}
}
