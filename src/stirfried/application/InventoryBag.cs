/*
 * Opens the pantry inventory dialog when this object's collider is clicked.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.application
{
	public class InventoryBag : MonoBehaviour
	{
		public PantryInventory inventory;

		void OnMouseDown()
		{
			inventory.DialogOpen();
		}
	}
}
