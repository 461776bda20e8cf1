/*
 * Updates the stall header text and the navigation signs for the current stall, and toggles the
 * header and sign backgrounds by market. onModification refreshes the backgrounds on every call,
 * but rebuilds the header and signs only when the model's stall differs from the one shown.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.grid {
public class MarketStall : MonoBehaviour {

    public GameObject signLeft;
    public GameObject signRight;
    public GameObject signLeftBG;
    public GameObject signRightBG;
    public Sprite[] signSprites;
    public Transform stallHeader;

    /// <summary>
    /// Stall currently displayed. It starts at Vegetable, matching the stall Market sets in its
    /// Start.
    /// </summary>
    private Market.Stalls currentStall;

    void Start () {_Start();}

    public void onModification(Model model) {_onModification(model);}

    private void _Start()
    {
        currentStall = Market.Stalls.Vegetable;
        setupStall();
        setSigns();
    }

    private void _onModification(Model model)
    {
        setSigns();

        if (model.currentMarketStall != currentStall)
        {
            currentStall = model.currentMarketStall;
            setupStall();
        }
    }

    private void setSigns()
    {
        // Bangkok hides the header and both sign backgrounds; every other market shows them.
        switch (Model.instance.currentMarket)
        {
        case Market.Markets.Bangkok:
            stallHeader.gameObject.SetActive(false);
            signRightBG.SetActive(false);
            signLeftBG.SetActive(false);
            break;
        default:
            stallHeader.gameObject.SetActive(true);
            signRightBG.SetActive(true);
            signLeftBG.SetActive(true);
            break;
        }
    }

    private void setupStall()
    {
        setStallHeader();
        setNavigationSigns();
    }

    private void setNavigationSigns()
    {
        if (signLeft != null)
        {
            SpriteRenderer sr = signLeft.renderer as SpriteRenderer;
            if (sr != null)
            {
                // The left sign shows the previous stall's sprite and the right sign the next one,
                // wrapping around. With six sprites, Vegetable (0) points left to 5 and
                // Accessories (5) points right to 0, so signSprites must follow the Stalls order.
                int i = ((int)currentStall) - 1;
                if (i < 0) {i = signSprites.Length-1;}

                sr.sprite = signSprites[i];
            }
        }
        if (signRight != null)
        {
            SpriteRenderer sr = signRight.renderer as SpriteRenderer;
            if (sr != null)
            {
                int i = ((int)currentStall) + 1;
                if (i >= signSprites.Length) {i = 0;}

                sr.sprite = signSprites[i];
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
            // A stall outside the switch leaves the header blank.
            label.text = text;
        }
    }
}
}
