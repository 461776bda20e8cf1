/*
 * Runs the cook scene. Start clears the prepped ingredients, binds the grid, hides the basic wok
 * and sets three waiting flags. Short Invoke delays then start two chains. One picks a utensil and
 * then a wok, loading each through Inventory callbacks. The other makes copies of every prepped
 * bundle. Each chain clears its flag when it finishes, and Update starts the ready animation once
 * no flag is left. Focusing a grid unit places that SKU's copies in the wok. Escape or Prev pauses
 * time behind a confirm dialog whose Yes loads Home and whose Cancel resumes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using jargon.stirfried;
using jargon.stirfried.grid;
using jargon.stirfried.application;
using jargon.unity.x;

namespace jargon.stirfried
{

public class Cook : MonoBehaviour, Grid.Listener
{

    public Grid grid;
    /// <summary>
    /// Applied to Time.fixedDeltaTime while this component is enabled; the scene's previous value
    /// is kept in restoreFixedDeltaTime and put back in OnDisable.
    /// </summary>
    public float fixedDeltaTime = 0.01f;
    /// <summary>
    /// One copy of every ingredient is made per dummy, and addIngredient moves copy i to
    /// dummies[i], so each copy array is exactly dummies.Length long.
    /// </summary>
    public GameObject[] dummies;
    /// <summary>
    /// Reassigned to each new oil instance, so it only refers to the latest one; the full set is
    /// tracked in oils.
    /// </summary>
    public GameObject oilanim;
    public GameObject basicWok;
    public GameObject wokHolder;
    public Utensil basicUtensil;
    public GameObject utensilHolder;
    public Dialog areYouSureDialog;
    private float restoreFixedDeltaTime;
    /// <summary>
    /// Maps each prepped SKU to its instantiated copies; filled by cacheIngredient and read when
    /// the matching grid unit is focused.
    /// </summary>
    private readonly Dictionary<SKU,GameObject[]> obs = new Dictionary<SKU,GameObject[]>();
    /// <summary>
    /// Queue of live oil effects; each hideOil call hides and removes the oldest one.
    /// </summary>
    private readonly List<GameObject> oils = new List<GameObject>();
    private Utensil currentUtensil;

    /// <summary>
    /// While any of the three waiting flags is true, _Update returns early; startedanim makes the
    /// ready coroutine start only once.
    /// </summary>
    public bool waitingforwok = false;
    public bool waitingforutensil = false;
    public bool waitingforingredients = false;
    public bool startedanim = false;
    
	void OnEnable ()
    {
        this._OnEnable ();
	}
	
	void Start ()
    {
        this._Start();
	}

    void Update()
    {
        this._Update();
    }

	void OnDisable ()
    {
        this._OnDisable();
	}

    public void Prev()
    {
        this._Prev();
    }

    public void OnFocused(Grid _grid,BindingUnit _unit)
    {
        this._OnFocused(_grid,_unit);
    }

    public void OnUnFocused(Grid _grid,BindingUnit _unit)
    {
        this._OnUnFocused(_grid,_unit);
    }

    public void AreYouSureYes ()
    {
        this._AreYouSureYes();
    }
    
    public void AreYouSureCancel ()
    {
        this._AreYouSureCancel();
    }

        /* ============================== */

    private void _OnEnable ()
    {
        // OnEnable runs before Start, so the custom physics step is in place for the whole scene,
        // and the saved value lets _OnDisable restore it.
        restoreFixedDeltaTime = Time.fixedDeltaTime;
        Time.fixedDeltaTime = fixedDeltaTime;
    }

    private void _Start ()
    {
        Singleton<AnalyticsManager>.instance.ScreenView("Cook");
        // The static flag keeps Cooking triggers from adding anything until the first ingredient
        // is focused.
        Cooking.cookenabled = false;

        Model.instance.currentScene = Model.Scenes.Cook;

        // Cleared so cacheIngredient can rebuild it from this scene's bundles.
        Model.instance.preppedIngredients.Clear();
        this.grid.SetListener(this);
        foreach(Nub nub in this.grid.nubs)
        {
            if (nub.avatar != null)
            {
                nub.avatar.numchildren = 3;
            }
        }

        basicWok.SetActive(false);

        waitingforwok = true;
        waitingforutensil = true;
        waitingforingredients = true;
        startedanim = false;

        // setupUtensil (0.1 s) runs before stock (0.15 s); both delays use scaled time, so a
        // paused timeScale would hold them back.
        Invoke ("stock",.15f);
        Invoke ("setupUtensil",.1f);
		SoundManager.instance.playSoundEffect (SoundManager.SoundEffect.StoveLightSound);

        Model.instance.save();
    }

    private void _Update()
    {

        // Once per press of the key; Update still runs while timeScale is 0.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this._Prev();
            return;
        }

        // Any flag still set skips the rest of the frame; the animation waits for utensil, wok and
        // ingredients together.
        if (waitingforutensil)
        {
            return;
        }

        if (waitingforwok)
        {
            return;
        }
        
        if (waitingforingredients)
        {
            return;
        }
        
        if (!startedanim)
        {
            // Set before StartCoroutine so later frames do not start a second coroutine.
            startedanim = true;
            StartCoroutine(this.coCookReady());
        }
    }

    private void _Prev ()
    {
        // A timeScale of 0 freezes scaled-time work such as pending Invokes; both dialog handlers
        // set it back to 1.
        Time.timeScale = 0f;
        areYouSureDialog.DUI.SetActive(true);
    }

    private void _OnDisable ()
    {
        Time.fixedDeltaTime = restoreFixedDeltaTime;
    }

    private void _OnFocused(Grid _grid,BindingUnit _unit)
    {
        GameObject[] gos = null;
        // Scans the SKUs by ID because the unit is matched on getID, not by reference; break stops
        // after the first match.
        foreach (SKU sku in this.obs.Keys)
        {
            if(sku.getID().Equals(_unit.getID())&&this.obs.TryGetValue(sku,out gos))
            {
                // Enables Cooking's triggers, disables the unit so it cannot be focused again,
                // places the copies, and drops the bundle from preppedBundles.
                Cooking.cookenabled = true;
                _grid.disable(_unit.getID());
                this.addIngredient(gos, sku);
                Model.instance.preppedBundles.Remove(sku);
                Model.instance.modified();
                break;
            }
        }
    }

    private void _OnUnFocused(Grid _grid,BindingUnit _unit)
    {
    }

        /* ============================== */

    private void stock()
    {
        bind();
    }

    private void bind()
    {
        bindGrid();
        try
        {
            // An exception here stops the remaining bundles, but waitingforingredients is still
            // cleared after the catch.
            foreach(var bundle in Model.instance.preppedBundles.Keys)
            {
                UnityEngine.Object o = null;
                if(Model.instance.preppedBundles.TryGetValue(bundle,out o))
                {
                    cacheIngredient(o,bundle);
                }
            }
        }
        catch (Exception x)
        {
            Debug.Log (x);
        }
        // Cleared whether caching succeeded or not, so a failed bind does not block the ready
        // animation.
        waitingforingredients = false;
    }

    private IEnumerator coCookReady()
    {
        // Waits one frame before looking up the object named "Scene".
        yield return null;
        GameObject Iron_Scene = GameObject.Find("Scene");
        if (Iron_Scene != null)
        {
            // BroadcastMessage calls these methods by name on Scene and all its children.
            Iron_Scene.BroadcastMessage("animReadyStart");
            Iron_Scene.BroadcastMessage("PlaySteamEffect");
        }
    }

    private void bindGrid()
    {
        this.grid.setObjects(Model.instance.preppedBundles);
    }

    private void cacheIngredient(UnityEngine.Object o,SKU sku)
    {
        List<GameObject> list = new List<GameObject>();
        try
        {
            // Makes dummies.Length copies; if one instantiation throws, only the copies made so
            // far are stored.
            for (int i = 0; i < this.dummies.Length; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(o) as GameObject;
                go.transform.parent = null;
                Ingredient I = go.GetComponent<Ingredient>();
                if (I != null)
                {
                    // The portion stays hidden until addIngredient shows it on focus.
                    if (I.portion != null)
                    {
                        I.portion.SetActive(false);
                    }
                    // A particulate ingredient keeps its whole object hidden, because
                    // addIngredient later instantiates it as the oil effect; for other ingredients
                    // the whole is destroyed unless it is the portion itself.
                    if (I.particulate())
                    {
                        if (I.whole != null)
                        {
                            I.whole.SetActive(false);
                        }
                    }
                    else
                    {
                        if (I.whole != null && I.whole != I.portion)
                        {
                            UnityEngine.Object.Destroy(I.whole);
                        }
                    }
                }
                // Added even when there is no Ingredient component, so the array still lines up
                // with dummies.
                list.Add(go);
            }
        }
        catch (Exception x)
        {
            Debug.Log (x);
        }
        // Dictionary.Add throws on a SKU that is already cached.
        this.obs.Add(sku,list.ToArray());
        
        // Runs once the last bundle is cached. With 3 bundles, the third call sees 3 == 3 and
        // registers the first copy's Ingredient for each bundle under its title.
        if(this.obs.Keys.Count == Model.instance.preppedBundles.Count)
        {
            foreach(SKU bundle in this.obs.Keys)
            {
                GameObject[] gos = null;
                if(this.obs.TryGetValue(bundle,out gos))
                {
                    Ingredient I = gos[0].GetComponent<Ingredient>();
                    if(I != null)
                    {
                        Model.instance.preppedIngredients.Add(bundle.title,I);
                    }
                }
            }
        }
    }

    private void addIngredient(GameObject[] gos,SKU sku)
    {
        try
        {
            // Only the first particulate copy spawns a visible oil effect, but every particulate
            // copy joins Model.cooking. With 3 dummies and an oil, that is 1 effect and 3 cooking
            // entries.
            bool foundOil = false;
            for (int i = 0; i < gos.Length; i++)
            {
                GameObject go = gos[i];
                // Copy i goes to dummy i; this relies on gos being built from the same dummies
                // array.
                go.transform.position = dummies[i].transform.position;
                Ingredient I = go.GetComponent<Ingredient>();
                if (I != null)
                {
                    if(I.particulate())
                    {
                        if (!foundOil && (UnityEngine.Object)I.whole != null)
                        {
                            oilanim = UnityEngine.Object.Instantiate(I.whole) as GameObject;
                            oilanim.SetActive(true);
                            oils.Add(oilanim);
                            // Rice Wine also plays the flame animation 0.8 s after it is added.
                            if (I.nomenclature.Equals("Rice Wine"))
                            {
                                Invoke("playFlameAnim", 0.8f);
                            }
                            // Each oil schedules its own hideOil after 3 s, and each call removes
                            // the oldest oil, so effects disappear in the order they were added.
                            Invoke("hideOil", 3);
                        }
                        foundOil = true;
                        Model.instance.cooking.Add(I);
                    }
                    else
                    {
                        // Non-particulate copies show their portion with rawMaterial on the first
                        // child Renderer and move to the Default layer so they render normally.
                        if (I.portion != null)
                        {
                            Renderer r = I.portion.GetComponentInChildren<Renderer>();
                            if (r != null)
                            {
                                r.material = I.rawMaterial;
                            }
                            I.portion.SetActive(true);
                            I.portion.layer = LayerMask.NameToLayer("Default");
                        }
                    }
                }
            }
            if(foundOil)
            {
                // modified is called only when particulate copies were added to cooking here.
                Model.instance.modified();
            }
        }
        catch (Exception x)
        {
            Debug.Log (x);
        }
    }
    void playFlameAnim()
    {
        GameObject Iron_Scene = GameObject.Find("Scene");
        if (Iron_Scene != null)
        {
            Iron_Scene.BroadcastMessage("PlayFlameAnim");
        }
    }

    void hideOil()
    {
        // Guards against an empty queue when more hideOil calls arrive than oils remain.
        if (oils.Count > 0)
        {
            GameObject go = oils[0];

            go.SetActive(false);
            oils.RemoveAt(0);
        }
    }

    private void playFlameSound()
    {
        SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.FlameUp);
    }
    
    private void setupUtensil()
    {
        const string content = "utensil";
        SKU best = null;
        int bestraking = 0;
        foreach (SKU sku in Model.instance.pantry)
        {
            // meta is a comma-separated tag list, and a SKU qualifies only with an exact "utensil"
            // tag.
            List<string> metatags = new List<string>(sku.meta.Split (','));
            if(metatags.Contains(content))
            {
                foreach(string s in metatags)
                {
                    if(s.StartsWith("rank."))
                    {
                        // The rank is the second dot-separated part: "rank.2.5" splits to
                        // ["rank","2","5"] and yields 2. Only a strictly higher rank replaces the
                        // best, so ties keep the earlier SKU and ranks of 0 or less are never
                        // chosen.
                        string[] depart = s.Split('.');
                        int rank = (int)(System.Convert.ToDouble(depart[1]));
                        if(rank>bestraking)
                        {
                            bestraking = rank;
                            best = sku;
                        }
                    }
                }
            }
        }
        // With no ranked utensil, onUtensil(null) runs right away and selects the basic utensil.
        if (best != null)
        {
            UtensilCallback callback = new UtensilCallback(this);
            // Inventory reports back through UtensilCallback; a failure also lands in
            // onUtensil(null).
            Singleton<Inventory>.instance.cache(this,callback,best.item,best.version);
        }
        else
        {
            this.onUtensil(null);
        }
    }

    private void onUtensil (UnityEngine.Object o)
    {
        if (o == null) // basic
        {
            currentUtensil = basicUtensil;
        }
        else
        {
            GameObject go = UnityEngine.Object.Instantiate(o) as GameObject;
            Utensil t = go.GetComponent<Utensil>();
            if (t != null)
            {
                // A loaded utensil is parented under utensilHolder; a prefab without a Utensil
                // component falls back to the basic one.
                t.transform.parent = this.utensilHolder.transform;
                currentUtensil = t;
            }
            else
            {
                currentUtensil = basicUtensil;
            }
        }
        // The Timeline in the scene, if any, is given the chosen utensil's GameObject.
        Timeline timeline = UnityEngine.Object.FindObjectOfType<Timeline>();
        if (timeline != null)
        {
            timeline.utensil = currentUtensil.gameObject;
        }
        // The wok is set up only after currentUtensil is chosen, because each wok gets that
        // utensil assigned.
        waitingforutensil = false;
        this.setupWok();
    }

    private void setupWok ()
    {
        bool found = false;
        // The first pantry SKU with an exact "wok" tag is loaded; found breaks out of both loops.
        foreach (SKU sku in Model.instance.pantry)
        {
            string[] metatags = sku.meta.Split (',');
            foreach (string tag in metatags)
            {
                if (tag.Equals("wok"))
                {
                    WokCallback callback = new WokCallback(this);
                    Singleton<Inventory>.instance.cache(this,callback,sku.item,sku.version);
                    found = true;
                    break;
                }
            }
            if (found) break;
        }
        // With no wok SKU, the basic wok is shown at once and given the current utensil.
        if (!found)
        {
            // basic wok
            waitingforwok = false;
            basicWok.SetActive(true);
            WOK wok = basicWok.GetComponent<WOK>();
            if(wok != null)
            {
                wok.utensil = currentUtensil;
            }
        }
    }

    private void onWok (UnityEngine.Object o)
    {
        GameObject go = UnityEngine.Object.Instantiate(o) as GameObject;
        // The loaded wok is parented under wokHolder, and the basic wok stays hidden.
        go.transform.parent = this.wokHolder.transform;
        go.SetActive(true);
        WOK wok = go.GetComponent<WOK>();
        if(wok != null)
        {
            wok.utensil = currentUtensil;
        }
        basicWok.SetActive(false);
        waitingforwok = false;
    }

    private void _AreYouSureYes ()
    {
        // timeScale is global and persists across scenes, so it is reset before leaving the paused
        // scene.
        Time.timeScale = 1f;
        Application.LoadLevel("Home");
		SoundManager.instance.SceneChange (Model.Scenes.Home);
        areYouSureDialog.DUI.SetActive(false);
    }
    
    private void _AreYouSureCancel ()
    {
        Time.timeScale = 1f;
        areYouSureDialog.DUI.SetActive(false);
    }

        /* ============================== */

    private class UtensilCallback : Inventory.Callback
    {
        private readonly Cook cook;
        public UtensilCallback(Cook _cook) { this.cook = _cook; }
        public void onCompleted (Inventory _inventory,UnityEngine.Object o)
        {
            cook.onUtensil(o);
        }
        public void onFailed (Inventory _inventory)
        {
            cook.onUtensil(null);
        }
    }

    private class WokCallback : Inventory.Callback
    {
        private readonly Cook cook;
        public WokCallback(Cook _cook) { this.cook = _cook; }
        public void onCompleted (Inventory _inventory,UnityEngine.Object o)
        {
            cook.onWok(o);
        }
        /// <summary>
        /// Offline, a failure falls back to the basic wok.
        /// </summary>
        public void onFailed (Inventory _inventory)
        {
            // When online, a failed wok load leaves waitingforwok set and moves to the
            // NetworkError scene.
            if(!Singleton<Configuration>.instance.offline)
            {
                Application.LoadLevel("NetworkError");
            }
            else
            {
                cook.waitingforwok = false;
                cook.basicWok.SetActive(true);
                cook.basicWok.GetComponent<WOK>().utensil = cook.currentUtensil;
            }
        }
    }

    /// <summary>
    /// Passes a loaded ingredient and its SKU to cacheIngredient; any failure, online or offline,
    /// loads NetworkError.
    /// </summary>
    private class IngredientCallback : Inventory.Callback
    {
        private readonly Cook cook;
        private readonly SKU sku;
        public IngredientCallback(Cook _cook,SKU _sku) { this.cook = _cook; this.sku = _sku; }
        public void onCompleted (Inventory _inventory,UnityEngine.Object o)
        {
            cook.cacheIngredient(o,sku);
        }
        public void onFailed (Inventory _inventory)
        {
            Application.LoadLevel("NetworkError");
        }
    }
}
}
