/*
 * Fills a fixed set of list row slots from either a SKU list or an achievement list. Slots past
 * the end of the list, and slots whose entry is null, are hidden, and so is every slot when the
 * list is null. SKU rows show their title and quantity at once. Their avatar is fetched through
 * the Inventory cache, and a per-row callback sets it when loading completes.
 */
using UnityEngine;
using System.Collections.Generic;
using jargon.unity.x;
using jargon.stirfried;
using jargon.stirfried.grid;

namespace jargon.stirfried.application
{
	public class InventoryList : MonoBehaviour
	{
		/// <summary>
		/// Defaults to four slots, but the serialized array decides how many rows can show, and
		/// extra list entries are dropped.
		/// </summary>
		public ListItem[] items = new ListItem[4];
		
		public void bind(List<SKU> units)
		{
			_bind (units);
		}
		
		public void SetAchievements(List<Achievement> achievements)
		{
			_SetAchievements(achievements);
		}

		public void Reset()
		{
			_Reset();
		}
		
		private void _Reset()
		{
			foreach(ListItem item in items) {
				item.setTitle(null);
				item.setQuantity(null);
				item.setAvatar(null);
				item.gameObject.SetActive(false);
			}
		}

		private void _SetAchievements(List<Achievement> achievements)
		{
			for(int i=0;i<items.Length;i++) {
				ListItem item = items[i];
				if(achievements == null || i >= achievements.Count) {
					item.gameObject.SetActive(false);
				}
				else {
					Achievement ach = achievements[i];
					if(ach != null) {
						item.gameObject.SetActive(true);
						item.setTitle(ach.title);
						if(ach.avatar != null) {
							// Achievement avatars are loaded synchronously from Resources by path.
							Object o = Resources.Load(ach.avatar);
							item.setAvatar(o);
						}
						else {
							item.setAvatar(null);
						}
					}
					else {
						item.gameObject.SetActive(false);
					}
				}
			}
		}
		
		private void _bind(List<SKU> units)
		{
			for(int i=0;i<items.Length;i++) {
				ListItem item = items[i];
				if(units == null || i >= units.Count) {
					item.gameObject.SetActive(false);
				}
				else {
					SKU unit = units[i];
					if(unit != null) {
						item.gameObject.SetActive(true);
						item.setTitle(unit.title);
						item.setQuantity("" + unit.quant);
						// Clears the avatar so a reused row does not show the previous SKU's image
						// until the cache callback arrives.
						item.setAvatar(null);
						item.setBinding(unit);
						ItemCallback ic = new ItemCallback(item);
						Singleton<Inventory>.instance.cache(this,ic,unit.getURL(),unit.getVersion());
					}
					else {
						item.gameObject.SetActive(false);
					}
				}
			}
		}

		private class ItemCallback : Inventory.Callback
		{
			private readonly ListItem item;
			
			public ItemCallback(ListItem _item)
			{
				item = _item;
			}
			
			public void onCompleted (Inventory _inventory, Object o)
			{
				item.setAvatar(o);
			}
			
			public void onFailed (Inventory _inventory)
			{
				// On failure only a log line is written, so the row keeps a null avatar.
				Debug.Log("ItemCallback.onFailed");
			}
		}
	}
}
