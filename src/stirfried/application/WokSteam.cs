/*
 * Shows or hides the assigned steam object according to the model's wok-effects flag.
 */
using UnityEngine;

namespace jargon.stirfried.application
	{
		public class WokSteam : MonoBehaviour
		{
			public GameObject steam;
			public WokSteam ()
			{
			}
	
			public void
					PlaySteamEffect ()
			{
			steam.SetActive(Model.instance.wokeffects);
			}
	}
}
