/*
 * Logging switches: m logs only when logging is set, v also needs verbose, and w and the exception
 * overloads always log.
 */
using System;
using UnityEngine;

namespace jargon.unity.x
{
	public class DBG
	{
		public static bool logging = false;
		public static bool verbose = false;

		private DBG()
		{

		}

		public static void m (object o)
		{
			if (logging)
			{
				Debug.Log (o);
			}
		}

		public static void v (object o)
		{
			if (logging && verbose)
			{
				Debug.Log (o);
			}
		}

		public static void w (object o)
		{
			Debug.Log (o);
		}

		public static void m (UnityException x)
		{
			Debug.Log (x);
		}

		/// <summary>
		/// Overloads are picked by static type, so an exception passed as object goes through the
		/// flagged m(object).
		/// </summary>
		public static void m (Exception x)
		{
			Debug.Log (x);
		}
	}
}
