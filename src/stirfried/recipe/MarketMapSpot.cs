/*
 * A clickable market spot on the map. Pressing enlarges it, and releasing selects the market if
 * unlocked, which writes it into the Model and notifies listeners. Otherwise the release opens the
 * purchase dialog with this market's SKU, or the no-recipe dialog when the market has no required
 * level. The SKU comes from SKUManager, and Update polls until that manager has fetched. The
 * selected spot stays enlarged and ignores pointer input.
 */
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.grid;

namespace jargon.stirfried.recipe
{
	public class MarketMapSpot : MonoBehaviour
	{
		public Market.Markets market;
		public MarketLockedDialog lockdialog;
		public Dialog norecipedialog;
		public GameObject lockicon;
		
		public float scale = 1.05f;
		
		private Vector3 normalscalevector;
		private Vector3 hilitescalevector;
		
		private bool hilited;
		private bool selected;
		
		private SKU sku;
		private bool marketavailable;
		private bool fetching;
		
		private void Start ()
		{
			_Start ();
		}	
		void Update ()
		{
			_Update();
		}
		void OnMouseDown()
		{
			_OnMouseDown();
		}
		void OnMouseUp()
		{
			_OnMouseUp();
		}
		void OnMouseExit()
		{
			_OnMouseExit();
		}
		
		public void onModification(Model model)
		{
			_onModification(model);
		}
		
		private void _Start()
		{
			normalscalevector = transform.localScale;
			// For example, a normal scale of 1 becomes 1.05 when highlighted.
			hilitescalevector = new Vector3(normalscalevector.x * scale,normalscalevector.y * scale,normalscalevector.z * scale);
			selected = (Model.instance.currentMarket == market);
			transform.localScale = selected ? hilitescalevector : normalscalevector;
			hilited = false;
			setSKU();
		}
		
		private void _Update()
		{
			if(fetching) {
				if(Singleton<SKUManager>.instance.hasFetched()) {
					fetching = false;
					setSKU();
				}
				return;
			}
		}
		
		private void _OnMouseDown()
		{
			if(selected) return;
			transform.localScale = hilitescalevector;
			hilited = true;
		}
		private void _OnMouseUp()
		{
			if(selected) return;
			if(hilited) {
				// unlocked() also refreshes marketavailable, so the else-if below reads a value
				// computed just now.
				if(unlocked()) {
					_invoke();
					selected = true;
				}
				else if(marketavailable){
					lockdialog.Show(sku,market);
				}
				else {
					norecipedialog.DialogOpen();
				}
			}
			// Leaves the spot enlarged only if it became selected on this release.
			transform.localScale = selected ? hilitescalevector : normalscalevector;
			hilited = false;
		}
		private void _OnMouseExit() 
		{
			if(selected) return;
			transform.localScale = normalscalevector;
			hilited = false;
		}
		
		private void _invoke()
		{
			if(Model.instance.currentMarket == market) {
				return;
			}
		    Model.instance.currentMarket = market;
			// Changing market resets the stall to Vegetable before listeners are notified.
			Model.instance.currentMarketStall = Market.Stalls.Vegetable;
			Model.instance.modified();
		}
		
		private void _onModification(Model model)
		{
			selected = (model.currentMarket == market);
			transform.localScale = selected ? hilitescalevector : normalscalevector;
			lockicon.SetActive(!unlocked());
		}
		
		private bool unlocked()
		{
			int playerlevel = Model.instance.player.Level();
			int requiredlevel = jargon.stirfried.application.Levels.instance.requiredLevel(market);
			// A negative required level marks a market that cannot be unlocked at all.
			marketavailable = requiredlevel >= 0;
			bool levellocked = playerlevel < requiredlevel;
			// For example, a level 3 player at a market requiring level 5 stays locked unless its
			// SKU was bought. With no SKU, IAPManager.hasPurchased returns false.
			return marketavailable && (!levellocked || jargon.stirfried.application.iap.IAPManager.hasPurchased(sku));
		}
		
		private void setSKU()
		{
			if(!Singleton<SKUManager>.instance.hasFetched()) {
				fetching = true;
				return;
			}
			else {
				// Only the first matching SKU is used. The filter includes "market." plus the enum
				// name, and if nothing matches, sku stays null.
				System.Collections.Generic.List<SKU> lockedmarkets = Singleton<SKUManager>.instance.allSKUs("advancement",null,"market." + market);
				if(lockedmarkets.Count > 0) {
					sku = lockedmarkets[0];
				}
				lockicon.SetActive(!unlocked());
			}
		}
	}
}
