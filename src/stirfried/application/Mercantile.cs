/*
 * Mercantile is a record read field by field from a JSON object, and two records are equal when
 * their ids match. MercantileManager keeps the last created instance as a static singleton. At
 * Start it clears the shared list and requests up to 99 mercantiles from GameClient. The callback
 * passes the JSON to OnMercs, which parses it and sets fetched only if parsing did not throw.
 * Callers poll hasFetched before asking for a market's verbiage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace jargon.stirfried.application
{
	public class Mercantile
	{
		public long id;
		public string marketid;
		public string title;
		public string description;
		public string verbiage;
		public float price;
		public string type;
		public string subtype;
		public int version;
		public string item;
		public string avatar;
		public string status;
		public string meta;
		
		public static Mercantile parse(JSONObject jsonskuobject){
			return _parse (jsonskuobject);
		}
		
		public override string ToString ()
		{
			return "Mercantile<" + id + "," + marketid + "," + title + ",V" + version + ">";
		}

		public override bool Equals (object o)
		{
			bool ret = false;
			Mercantile m = (Mercantile)o;
			if(m != null) {
				ret = (m.id == id);
			}
			return ret;
		}
		public override int GetHashCode ()
		{
			return id.GetHashCode ();
		}
		
		private static Mercantile _parse(JSONObject jsonskuobject) {
			Mercantile ret = new Mercantile();
			try {
				// Numeric fields are read as JSON numbers and cast, so id and version lose any
				// fraction.
				ret.id = (long)jsonskuobject.GetField("id").n;
				ret.marketid = jsonskuobject.GetField("marketid").str;
				ret.title = jsonskuobject.GetField("title").str;
				ret.description = jsonskuobject.GetField("description").str;
				ret.verbiage = jsonskuobject.GetField("verbiage").str;
				ret.price = jsonskuobject.GetField("price").n;
				ret.type = jsonskuobject.GetField("type").str;
				ret.subtype = jsonskuobject.GetField("subtype").str;
				ret.version = (int)jsonskuobject.GetField("version").n;
				ret.item = jsonskuobject.GetField("item").str;
				ret.avatar = jsonskuobject.GetField("avatar").str;
				ret.status = jsonskuobject.GetField("status").str;
				// Meta is the only field checked for absence; it stays null when missing.
				JSONObject jsonmeta = jsonskuobject.GetField("meta");
				if(jsonmeta != null) {
					ret.meta = jsonmeta.str;
				}
			}
			finally {
			}
			return ret;
		}
	}
	
	public class MercantileManager : MonoBehaviour
	{
		public static MercantileManager instance;
		
		/// <summary>
		/// Static, so the list is shared by every manager instance and survives scene reloads until
		/// the next fetch clears it.
		/// </summary>
		private static readonly List<Mercantile> allMercs = new List<Mercantile>();
		
		private bool fetched = false;

		void Awake ()
		{
			instance = this;
		}
		
		void Start ()
		{
			_fetch();
		}
		
		public bool hasFetched()
		{
			return fetched;
		}
		
		public string verbiage(string merchantid)
		{
			return _verbiage(merchantid);
		}
		
		private void _fetch()
		{
			fetched = false;
			allMercs.Clear();
			GameClient.Selection selection = new GameClient.Selection();
			GameClient.Qualifiers qualifiers = new GameClient.Qualifiers();
			
			selection.start = 0;
			selection.count = 99;
			
			GameClient.instance.fetchMercantiles(this,new MercantileCallback(this),selection,qualifiers);
		}
		private string _verbiage(string merchantid)
		{
			if(merchantid == null) {
				return null;
			}
			string ret = null;
			foreach(Mercantile m in allMercs) {
				// Matches market ids case-insensitively and returns the first match, or null when
				// none matches.
				if(m.marketid.ToLower().Equals(merchantid.ToLower())) {
					ret = m.verbiage;
					break;
				}
			}
			return ret;
		}
		
		private void _parse(string json)
		{
			try {
				Response response = Response.parse(json);
				// A nonzero error code throws, and OnMercs catches it, so fetched stays false and
				// the list keeps whatever it held.
				if(response.errorcode!=0) {
					throw new System.Exception(response.errormsg);
				}
				JSONObject jsonresponse = new JSONObject(json);
				JSONObject jsonmercsresponse = jsonresponse.GetField("mercantiles");
				allMercs.Clear();
				List<Mercantile> mercs = new List<Mercantile>();
				// The records sit under "mercantiles" nested inside the top-level "mercantiles"
				// object.
				JSONObject jsonmercs = jsonmercsresponse.GetField("mercantiles");
				foreach(JSONObject jmerc in jsonmercs.list) {
					Mercantile m = Mercantile.parse(jmerc);
					jargon.unity.x.DBG.v(""+m);
					mercs.Add(m);
				}
				allMercs.AddRange(mercs);
			}
			finally{
			}
		}
		
		private void OnMercs(string json)
		{
			try {
				_parse(json);
				// Set only after a parse that did not throw, so waiting objects never read a
				// half-built list.
				fetched = true;
			}
			catch(System.Exception e) {
				jargon.unity.x.DBG.m(e);
			}
		}

		private class MercantileCallback : GameClient.Callback
		{
			private readonly MercantileManager manager;
			public MercantileCallback(MercantileManager _manager)
			{
				manager = _manager;
			}
			public void onCompleted(GameClient gameClient, string json)
			{
				manager.OnMercs(json);
			}
			/// <summary>
			/// A failed request leaves fetched false, so objects polling hasFetched keep waiting.
			/// </summary>
			public void onFailed(GameClient gameClient)
			{
			}
		}
	}
}
