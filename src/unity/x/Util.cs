/*
 * Static string and JSON helpers, where each public method forwards to a private twin. The JSON
 * getters throw ArgumentException for a null object or name and return the given default when the
 * field is absent. The string helpers return null for null input; otherwise they turn line breaks
 * into <br> or spaces into %20, or convert between text and UTF-8 Base64.
 */
using System;
using System.Text;

namespace jargon.unity.x
{
	public class Util
	{
		private Util()
		{
			
		}

		public static string safeHTML (string s)
		{
			return _safeHTML (s);
		}

		public static string safeURL (string u)
		{
			return _safeURL (u);
		}

		public static string encode64 (string s)
		{
			return _encode64 (s);
		}

		public static string decode64 (string s)
		{
			return _decode64 (s);
		}

		public static bool getFieldBool (JSONObject jsonobject, string name, bool def)
		{
			return _getFieldBool (jsonobject, name, def);
		}

		public static int getFieldInt (JSONObject jsonobject, string name, int def)
		{
			return _getFieldInt (jsonobject, name, def);
		}

		public static long getFieldLong (JSONObject jsonobject, string name, long def)
		{
			return _getFieldLong (jsonobject, name, def);
		}

		public static float getFieldFloat (JSONObject jsonobject, string name, float def)
		{
			return _getFieldFloat (jsonobject, name, def);
		}

		public static string getFieldString (JSONObject jsonobject, string name, string def)
		{
			return _getFieldString (jsonobject, name, def);
		}

		public static string classname (Type type)
		{
			return _classname (type);
		}



		//--------------------
		private static bool _getFieldBool (JSONObject jsonobject, string name, bool def)
		{
			if (jsonobject == null || name == null)
			{
				// A null object or name fails at once with a parameterless ArgumentException
				// instead of returning the default.
				throw new ArgumentException ();
			}
			
			bool v = def;
			
			if (jsonobject.HasField (name))
			{
				v = jsonobject.GetField (name).b;
			}
			
			return v;
		}
		
		private static int _getFieldInt (JSONObject jsonobject, string name, int def)
		{
			if (jsonobject == null || name == null)
			{
				throw new ArgumentException ();
			}

			int v = def;
			
			if (jsonobject.HasField (name))
			{
				// The cast drops any fraction, so a stored 2.9 gives 2; the long getter does the
				// same.
				v = (int)jsonobject.GetField (name).n;
			}

			return v;
		}
		
		private static long _getFieldLong (JSONObject jsonobject, string name, long def)
		{
			if (jsonobject == null || name == null)
			{
				throw new ArgumentException ();
			}
			
			long v = def;
			
			if (jsonobject.HasField (name))
			{
				v = (long)jsonobject.GetField (name).n;
			}
			
			return v;
		}
		
		private static float _getFieldFloat (JSONObject jsonobject, string name, float def)
		{
			if (jsonobject == null || name == null)
			{
				throw new ArgumentException ();
			}
			
			float v = def;
			
			if (jsonobject.HasField (name))
			{
				v = jsonobject.GetField (name).n;
			}
			
			return v;
		}

		private static string _getFieldString (JSONObject jsonobject, string name, string def)
		{
			if (jsonobject == null || name == null)
			{
				throw new ArgumentException ();
			}
			
			string v = def;
			
			if (jsonobject.HasField (name))
			{
				v = jsonobject.GetField (name).str;
			}
			
			return v;
		}

		private static string _safeHTML (string s)
		{
			string t = null;
			
			if (s != null)
			{
				t = s;
				// Carriage returns are removed first so that a CRLF pair becomes a single break:
				// "a\r\nb" gives "a<br>b", and a lone \r just disappears.
				t = t.Replace ("\r", string.Empty);
				t = t.Replace ("\n", "<br>");
			}
			
			return t;
		}

		private static string _safeURL (string u)
		{
			string t = null;
			
			if (u != null)
			{
				t = u;
				// Only spaces are rewritten: "a b" becomes "a%20b", and every other character
				// passes through.
				t = t.Replace (" ", "%20");
			}
			
			return t;
		}
		
		private static string _encode64 (string s)
		{
			string t = null;
			
			if (s != null)
			{
				// Encoding as UTF-8 before Base64 lets any Unicode text round-trip through
				// decode64; "hi" encodes to "aGk=".
				byte[] bytes = Encoding.UTF8.GetBytes (s);
				t = Convert.ToBase64String (bytes);
			}
			
			return t;
		}
		
		private static string _decode64 (string s)
		{
			string t = null;
			
			if (s != null)
			{
				// Convert.FromBase64String throws FormatException on malformed input, and that
				// exception reaches the caller.
				byte[] bytes = Convert.FromBase64String (s);
				t = Encoding.UTF8.GetString (bytes);
			}
			
			return t;
		}

		private static string _classname (Type type)
		{
			if (type == null)
			{
				throw new ArgumentException ();
			}
			// Joining with string.Empty turns a null FullName into "", and the + that separates
			// nested types becomes a dot, so N.Outer+Inner yields N.Outer.Inner.
			return (string.Empty + type.FullName).Replace ("+", ".");
		}
	}
}
