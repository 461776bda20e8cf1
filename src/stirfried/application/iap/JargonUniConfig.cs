using System.Collections.Generic;

namespace jargon.stirfried.application.iap
{
	/// <summary>
	/// The billing configuration IAPManager fills before it starts the store: which store to use,
	/// the products on sale and the Google Play public key.
	/// </summary>
	public static class JargonUniConfig
	{
		public static bool useamazon;
		public static readonly List<Dictionary<string, object>> skus = new List<Dictionary<string, object>>();
		public static string googlepublickey;
	}
}
