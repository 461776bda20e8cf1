/*
 * Reads a server reply's JSON into a Response. A parse failure is logged and the partly filled
 * object is still returned, keeping every field read before the failure.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried
{
	public class Response
	{

		public string useragent;
		public string timestamp;
		public int errorcode;
		public string errormsg;

		public static Response parse( string json)
		{
			Response r = new Response();
			try
			{
				JSONObject content = new JSONObject(json,-2,false,false);
				r.useragent = content.GetField("useragent").str;
				r.timestamp = content.GetField("timestamp").str;
				r.errorcode = (int)content.GetField("errorcode").n;
				r.errormsg = (content.HasField("errormsg")) ? content.GetField("errormsg").str : null;
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
			return r;
		}
	}
}
