/*
 * Shows a merchant's speech bubble with the verbiage MercantileManager holds for merchantid. Until
 * the mercantiles are fetched, Update polls every frame, and it refreshes the bubble once fetching
 * completes.
 */
using UnityEngine;
using Unibill;
using Unibill.Impl;
using jargon.unity.x;

namespace jargon.stirfried.application
{
	public class MerchantCharacter : MonoBehaviour
	{
		public GameObject speechBubble;
		public TextMesh text;
		public string merchantid;
		
		private bool hasfetched = false;
		
		void OnEnable ()
		{
			updateBubble();
		}
		void Update ()
		{
			_Update();
		}

		private void _Update()
		{
			if(!hasfetched) {
				hasfetched = MercantileManager.instance.hasFetched();
				if(hasfetched) {
					updateBubble();
				}
			}
		}

		private void updateBubble()
		{
			// The bubble is hidden first, so it stays hidden while data is not fetched or the
			// merchant has no verbiage.
			speechBubble.SetActive(false);
			
			hasfetched = MercantileManager.instance.hasFetched();
			if(!hasfetched) return;
			
			string verbiage = MercantileManager.instance.verbiage(merchantid);
			if(verbiage != null) {
				speechBubble.SetActive(true);
				TextMeshFormatter.format(text,verbiage,4.0f);
			}
		}
	}
}
