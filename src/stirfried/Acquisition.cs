/*
 * Shows the model's pending SKU as a purchase panel. It fills the title, description and price
 * lines, then shows either the add command (free) or the buy command (paid). onModification is the
 * entry point, and text goes through a TextMesh formatter.
 */
using UnityEngine;
using jargon.stirfried.application;
using jargon.stirfried.application.iap;
using jargon.unity.x;

namespace jargon.stirfried {
	public class Acquisition : MonoBehaviour {
		public GameObject AUI;
		public Command 	add;
		public Command	buy;
		public Transform[] lines = new Transform[0];
		
		void Start () {
		}
		
		public void onModification(Model _model) {
			_onModification (_model);
		}
		
		private void _onModification(Model model) {
			if (model.pendingsku != null) {
				setText(lines[0], model.pendingsku.title);
				setText(lines[1], model.pendingsku.description);
				
				float priceval = model.pendingsku.price;
				// A SKU that has already been bought counts as free, so it shows "$0.00 (free)"
				// and the add command instead of buy.
				if (priceval > 0 && IAPManager.hasPurchased(model.pendingsku))
					priceval = 0;

				string pricestr = null;
				if (priceval > 0) {
					pricestr = IAPManager.getLocalizedPrice(model.pendingsku);
					// If there is no localized price, the raw price gets two decimals, so 1.5
					// becomes "$1.50".
					if (pricestr == null)
						pricestr = "$" + priceval.ToString("F2");
					pricestr = "Unlock: " + pricestr;
				} else {
					pricestr = "$0.00 (free)";
				}

				setText (lines[2], pricestr);

				add.gameObject.SetActive(priceval == 0);
				buy.gameObject.SetActive(priceval > 0);
			}
		}
		
		private void setText(Transform line, string text) {
			TextMesh label = line.GetComponent<TextMesh>();
			if (label != null) {
				// Turns the literal characters backslash-n in the text into real line breaks.
				string t = text.Replace ("\\n", "\n");
				TextMeshFormatter.format(label, t ,4);
			}
		}
	}
}
