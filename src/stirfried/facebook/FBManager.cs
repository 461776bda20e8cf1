/*
 * A persistent singleton that wraps the Facebook SDK: it starts it up, logs in, loads friend lists
 * and posts feed shares, messages, photos and stories. Login sends two Graph API queries at once,
 * one for friends and one for invitable friends. Each callback fills its own list and marks itself
 * done, and checkFriends merges the lists and notifies the login listener once both are done.
 * Share paths store share fields, may first look up a photo's source URL, then call FB.Feed. Every
 * post result goes through onShareResult to the most recently set share listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jargon.stirfried.facebook
{	
	// FBManager.cs - manages logging in and out of facebook and api calls. 

	public class FBManager: MonoBehaviour
	{
		/// <summary>
		/// FBLoginComplete fires right after authorisation whether or not login succeeded.
		/// FBFriendsComplete fires after both friend queries have answered.
		/// </summary>
		public interface FBLoginListener 
		{
			void FBLoginComplete ();
			void FBFriendsComplete ();
		}
		
		/// <summary>
		/// FBShareSuccess receives the post id when the response has an "id" field, otherwise null.
		/// </summary>
		public interface FBShareListener 
		{
			void FBShareSuccess(string shareid = null);
			void FBShareCancel();
			void FBShareFail();
		}
		
		public enum FriendCategory {All, Gamers, Invitables}
		/// <summary>
		/// Set by the first Awake; any later copy destroys its own GameObject.
		/// </summary>
		public static FBManager instance = null;
		private static readonly bool debug = false;
		
		private FBLoginListener loginlistener = null;
		/// <summary>
		/// Shared by every posting method. Each new call replaces it, so a result still pending
		/// from an earlier request is reported to the newer listener.
		/// </summary>
		private FBShareListener sharelistener = null;
		/// <summary>
		/// Friends from the "friends" query. invitablefriendlist holds "invitable_friends", and
		/// allfriendlist is both joined.
		/// </summary>
		private readonly List<FBFriend> friendlist = new List<FBFriend>();
		private readonly List<FBFriend> invitablefriendlist = new List<FBFriend>();
		private readonly List<FBFriend> allfriendlist = new List<FBFriend>();
		/// <summary>
		/// Set from the "name" field of whichever friends response is parsed last.
		/// </summary>
		private String loggedinuser = null;
		/// <summary>
		/// The two flags make checkFriends wait until both queries have answered.
		/// </summary>
		private bool friendscomplete = false;
		private bool invitablescomplete = false;
		
		/// <summary>
		/// Pending share fields. _Share sends them and then resets them to empty.
		/// </summary>
		private string shareheader = string.Empty;
		private string sharecaption = string.Empty;
		private string shareimageurl = string.Empty;
		private string shareuser = string.Empty;
		private string sharelink = string.Empty;

		// ------------------------------------------------------
		// Public
		
		public void Login(FBLoginListener listener)
		{
			_Login(listener);
		}
		
		public bool IsLoggedIn()
		{
			return FB.IsLoggedIn;
		}
		
		public void Logout()
		{
			FB.Logout();
		}
		
		public String UserName()
		{
			return loggedinuser;
		}
		
		/// <summary>
		/// Returns copies, so callers can change the result without touching the stored lists. An
		/// unknown category gives an empty list.
		/// </summary>
		public List<FBFriend> getFriends(FriendCategory category)
		{
			switch (category)
			{
			case FriendCategory.All:
				return new List<FBFriend>(allfriendlist);
			case FriendCategory.Gamers:
				return new List<FBFriend>(friendlist);
			case FriendCategory.Invitables:
				return new List<FBFriend>(invitablefriendlist);
			}
			
			return new List<FBFriend>();
		}
		
		public void Share(FBShare share, FBShareListener listener)
		{
			_Share(share, listener);
		}
		
		public void Post(string _text, FBShareListener listener)
		{
			_Post(_text, listener);
		}
		
		public void PostScreenshot(string _text, string _filename, FBShareListener listener)
		{
			_PostScreenshot(_text, _filename, listener);
		}
		
		public void PostScreenshot(string _text, byte[] bytes, FBShareListener listener)
		{
			_PostScreenshot(_text, bytes, listener);
		}
		
		public void PostStory(string storyid, byte[] bytes, FBShareListener listener)
		{
			_PostStory(storyid, bytes, listener);
		}
		
		public void PostStory(string storyid)
		{
			_PostStory(storyid);
		}
		
		public void ShareStory(FBShare share)
		{
			_ShareStory(share);
		}
		
		// ------------------------------------------------------
		// Private
		
		// Use this for initialization
		void Awake ()
		{
			_Awake ();
		}
		
		void Start () 
		{
			FB.Init (onInitComplete, onHideUnity);
		}
		
		void _Awake ()
		{
			// The first instance survives scene loads. Duplicates created by reloading a scene are
			// destroyed.
			if (instance == null) 
			{
				DontDestroyOnLoad (gameObject);
				instance = this;
			} 
			else if (instance != this) 
			{
				Destroy(gameObject);
			}
		}
		
		void _Login(FBLoginListener listener)
		{
			loginlistener = listener;
			// Requests both permissions in one comma-separated string, and onAuthorization runs
			// when the dialog finishes.
			FB.Login ("user_friends,publish_stream", onAuthorization);
		}
		
		void _Share(FBShare share, FBShareListener listener)
		{
			if (share == null)
			{
				return;
			}
			
			// Only null fields keep the stored value. A fresh FBShare has empty strings, so any
			// field not set explicitly overwrites with empty.
			if (share.shareheader != null)
			{
				shareheader = share.shareheader;
			}
			
			if (share.sharecaption != null)
			{
				sharecaption = share.sharecaption;
			}
			
			if (share.shareimageurl != null)
			{
				shareimageurl = share.shareimageurl;
			}
			
			if (share.shareuser != null)
			{
				shareuser = share.shareuser;
			}
			
			if (share.sharelink != null)
			{
				sharelink = share.sharelink;
			}
			
			// When logged out the fields stay stored and the listener is not replaced, so a later
			// share or photo lookup posts them; this listener is told the share was cancelled.
			if (FB.IsLoggedIn)
			{
				sharelistener = listener;
				_Share();
			}
			else if (listener != null)
			{
				listener.FBShareCancel();
			}
		}
		
		void _Share()
		{
			string caption = sharecaption;
			var friendtags = new Dictionary<string, string[]>();
			// Posts through the feed dialog using the stored fields. Unused parameters get empty
			// strings and no friend tags.
			FB.Feed (shareuser, sharelink, shareheader, String.Empty, caption, shareimageurl, String.Empty, String.Empty, String.Empty, String.Empty, friendtags, onShareResult);
			
			// Clearing after the call makes the next share start from blank fields.
			shareuser = String.Empty;
			shareheader = String.Empty;
			sharecaption = String.Empty;
			shareimageurl = String.Empty;
			sharelink = String.Empty;
		}
		
		// ------------------------------------------------------
		// Callbacks
		
		// App Events
		void onInitComplete ()
		{
			if (debug) 
			{
				Debug.Log ("FBManager.onInitComplete");
			}
		}
		
		void onHideUnity (bool isGameShown)
		{
			if (debug) 
			{
				Debug.Log ("FBManager.onHideUnity " + isGameShown);
			}
			// Stops game time while the SDK hides the game and restores normal speed when it
			// returns.
			Time.timeScale = isGameShown ? 1 : 0;
		}
		
		void onAuthorization (FBResult result)
		{
			if (FB.IsLoggedIn) 
			{
				if (debug) 
				{
					Debug.Log ("FBLogin user " + FB.UserId);
				}
				// Clearing lists and flags lets a repeat login rebuild the friends lists from the
				// new answers without duplicates.
				friendlist.Clear();
				invitablefriendlist.Clear();
				allfriendlist.Clear();
				invitablescomplete = false;
				friendscomplete = false;
				// Both requests go out together and may answer in either order, which is why each
				// result sets its own flag. Each is capped at 100 entries.
				FB.API ("/me?fields=name,friends.limit(100).fields(name,picture)", Facebook.HttpMethod.GET, onFriendsResult);
				FB.API ("/me?fields=name,invitable_friends.limit(100).fields(name,picture)", Facebook.HttpMethod.GET, onInvitablesResult);
			}
			else if (debug)
			{
				Debug.Log ("FBLogin cancelled");
			}
			// Called even after a cancelled login, so the listener must check IsLoggedIn itself.
			if (loginlistener != null)
			{
				loginlistener.FBLoginComplete();
			}
		}	
		
		void onFriendsResult (FBResult result)
		{
			// An error still marks the query complete, so FBFriendsComplete can fire with whatever
			// the lists hold.
			if (result.Error != null) 
			{
				if (debug) 
				{
					Debug.Log ("FB Friends result error: " + result.Error);
				}
			}
			else
			{
				if (debug)
				{
					Debug.Log ("FB Friends result: " + result.Text);
				}
				var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
				object name;
				if (dict.TryGetValue("name", out name))
				{
					loggedinuser = name as string;
				}
				
				object friends;
				if (dict.TryGetValue("friends", out friends))
				{
					var dict2 = friends as Dictionary<string,object>;
					object data;
					if (dict2.TryGetValue("data", out data))
					{
						var list = data as List<object>;
						foreach (var friend in list)
						{
							// Entries that are not JSON objects are skipped.
							var friendss = friend as Dictionary<string, object>;
							if (friendss != null)
							{
								var fbfriend = new FBFriend(friendss);
								friendlist.Add(fbfriend);
							}
						}
					}
				}
			}
			// Completion is set on both the error and success paths so checkFriends is reached
			// either way.
			friendscomplete = true;
			checkFriends();
		}
		
		void onInvitablesResult (FBResult result)
		{
			if (result.Error != null) 
			{
				if (debug) 
				{
					Debug.Log ("FB Invitables result error: " + result.Error);
				}
			}
			else
			{
				if (debug)
				{
					Debug.Log ("FB Invitables result: " + result.Text);
				}
				var dict = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
				object name;
				if (dict.TryGetValue("name", out name))
				{
					loggedinuser = name as string;
				}
				
				object friends;
				if (dict.TryGetValue("invitable_friends", out friends))
				{
					var dict2 = friends as Dictionary<string,object>;
					object data;
					if (dict2.TryGetValue("data", out data))
					{
						var list = data as List<object>;
						foreach (var friend in list)
						{
							var friendss = friend as Dictionary<string, object>;
							if (friendss != null)
							{
								var fbfriend = new FBFriend(friendss);
								invitablefriendlist.Add(fbfriend);
							}
						}
					}
				}
			}
			invitablescomplete = true;
			checkFriends();
		}
		
		void checkFriends()
		{
			if (friendscomplete && invitablescomplete)
			{
				// Friends come first, then invitables; 3 and 5 give 8 entries, with gamers
				// leading.
				allfriendlist.AddRange(friendlist);
				allfriendlist.AddRange(invitablefriendlist);
				
				if (loginlistener != null)
				{
					loginlistener.FBFriendsComplete();
				}
			}
		}
		
		void onShareResult (FBResult result)
		{
			// A null result, an SDK error or an "error" field reports failure. A "cancelled" field
			// reports cancel, and anything else is success.
			if (result == null)
			{
				if (debug)
				{
					Debug.Log ("FB share result null!");
				}
				if (sharelistener != null)
				{
					sharelistener.FBShareFail();
				}
			}
			else if (result.Error != null) 
			{
				if (debug) 
				{
					Debug.Log ("FB share result error: " + result.Error);
				}
				if (sharelistener != null)
				{
					sharelistener.FBShareFail();
				}
			}
			else
			{
				if (debug)
				{
					Debug.Log ("FB share result " + result.Text);
				}
				JSONObject j = new JSONObject(result.Text);
				JSONObject jerror = j.GetField("error");
				// error is checked before cancelled, so a response with both counts as a failure.
				JSONObject jcancelled = j.GetField("cancelled");
				if (jerror != null)
				{
					if (sharelistener != null)
					{
						sharelistener.FBShareFail();
					}
				}
				else if (jcancelled != null)
				{
					if (sharelistener != null)
					{
						sharelistener.FBShareCancel();
					}
				}
				else 
				{
					JSONObject jid = j.GetField("id");
					string shareid = null;
					if (jid != null)
					{
						shareid = jid.str;
					}
					if (sharelistener != null)
					{
						sharelistener.FBShareSuccess(shareid);
					}
				}
			}
		}
		
		void _Post(string _text, FBShareListener listener)
		{
			// When logged out nothing is sent, and the listener is neither stored nor called.
			if (FB.IsLoggedIn)
			{
				sharelistener = listener;
				var form = new WWWForm();
				form.AddField("message", _text);
				FB.API("me/feed", Facebook.HttpMethod.POST, onShareResult, form);
			}
		}
		
		void _PostScreenshot(string _text, string _filename, FBShareListener listener)
		{
			if (FB.IsLoggedIn)
			{
				sharelistener = listener;
				var form = new WWWForm();
				// File.ReadAllBytes loads the whole file and throws if it can't be read, before
				// any request goes out.
				form.AddBinaryData("image", System.IO.File.ReadAllBytes(_filename));
				form.AddField("caption", _text);
				FB.API("me/photos", Facebook.HttpMethod.POST, onShareResult, form);
			}
		}
		
		void _PostScreenshot(string _text, byte[] bytes, FBShareListener listener)
		{
			if (FB.IsLoggedIn)
			{
				sharelistener = listener;
				var form = new WWWForm();
				form.AddBinaryData("image", bytes);
				form.AddField("caption", _text);
				FB.API("me/photos", Facebook.HttpMethod.POST, onShareResult, form);
			}
		}
		
		void _PostStory(string storyid, byte[] bytes, FBShareListener listener)
		{
			if (FB.IsLoggedIn)
			{
				sharelistener = listener;
				var form = new WWWForm();
				// Uploads the image under a file name to the me/ edge named by storyid.
				form.AddBinaryData("image", bytes, "screenshot.jpg");
				FB.API("me/"+storyid, Facebook.HttpMethod.POST, onShareResult, form);
			}
		}
		
		void _PostStory(string imageid)
		{
			// Fetches the Graph object named by imageid; onPhotoResult then shares its source.
			// This path neither checks login nor replaces the share listener.
			FB.API(imageid, Facebook.HttpMethod.GET, onPhotoResult);
		}
		
		void _ShareStory(FBShare share)
		{
			// A null share fails straight to whichever share listener is currently stored.
			if (share == null)
			{
				if (sharelistener != null)
				{
					sharelistener.FBShareFail();
				}
				return;
			}
			
			if (share.shareheader != null)
			{
				shareheader = share.shareheader;
			}
			
			if (share.sharecaption != null)
			{
				sharecaption = share.sharecaption;
			}
			
			if (share.shareimageurl != null)
			{
				shareimageurl = share.shareimageurl;
			}
			
			if (share.shareuser != null)
			{
				shareuser = share.shareuser;
			}
			
			if (share.sharelink != null)
			{
				sharelink = share.sharelink;
			}
			
			// Treats shareimageurl as a Graph path. onPhotoResult replaces it with the object's
			// "source" URL before sharing.
			FB.API(share.shareimageurl, Facebook.HttpMethod.GET, onPhotoResult);
		}
		
		void onPhotoResult (FBResult result)
		{
			if (result.Error != null) 
			{
				if (debug) 
				{
					Debug.Log ("FB photo result error: " + result.Error);
				}
				if (sharelistener != null)
				{
					sharelistener.FBShareFail();
				}
			}
			else
			{
				if (debug)
				{
					Debug.Log ("FB photo result " + result.Text);
				}
				JSONObject j = new JSONObject(result.Text);
				JSONObject jerror = j.GetField("error");
				if (jerror != null)
				{
					if (sharelistener != null)
					{
						sharelistener.FBShareFail();
					}
				}
				else
				{
					JSONObject source = j.GetField("source");
					string hxc = (source != null) ? source.str : null;
					if (hxc != null)
					{
						// Unescapes JSON slashes, so "a\/b.jpg" becomes "a/b.jpg", then posts the
						// stored fields through the feed dialog.
						shareimageurl = hxc.Replace("\\/", "/");
						_Share();
					}
					else if (sharelistener != null)
					{
						// A response without a source cannot be shared and is reported as a
						// failure.
						sharelistener.FBShareFail();
					}
				}
			}
		}
	}
}
