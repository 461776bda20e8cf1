/*
 * Shows a social-network friend list for one friend category in pages, and shares to the friend
 * the player taps. FBFriend builds each friend from a string-keyed dictionary. FBFriendDialog
 * fills a fixed set of entry slots per page and changes page on horizontal swipes. A tap on an
 * FBFriendDialogEntry calls selectFriend, which sets the share's target user, passes the share and
 * listener to FBManager, and closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace jargon.stirfried.facebook
{

	public class FBFriend
	{
		
		public readonly string friendname;
		public readonly string friendid;
		public readonly string friendpictureurl;
		
		/// <summary>
		/// Reads id, name and the nested picture url. A missing key, or a value that is not a
		/// string, leaves the field null because of the as casts.
		/// </summary>
		public FBFriend(Dictionary<string,object> dict)
		{
			object outobj;
			if (dict.TryGetValue("id", out outobj)) {
				friendid = outobj as string;
			}
			if (dict.TryGetValue("name", out outobj)) {
				friendname = outobj as string;
			}
			if (dict.TryGetValue("picture", out outobj)) {
				Dictionary<string,object> pict = outobj as Dictionary<string,object>;
				object poutobj;
				if (pict.TryGetValue("url", out poutobj)) {
					friendpictureurl = poutobj as string;
				}
			}
		}
		
	}

	public class FBFriendDialog : Dialog
	{
		
		public FBFriendDialogEntry[] entries;
		
		public FBManager.FriendCategory category;
		public FBShare share;
		
		public GameObject nofriends;
		
		public FBManager.FBShareListener listener;
		
		private int pages = 1;
		private int page;
		private int itemsperpage;
		
		private float prevmx;
		
		private List<FBFriend> friends;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="jargon.stirfried.facebook.FBFriendDialog"/> class.
		/// </summary>
		public FBFriendDialog() {}
		
		public override void DialogOpen()
		{
			base.DialogOpen();
			setupFriends();
		}
		
		public void selectFriend(FBFriend friend)
		{
			share.shareuser = friend.friendid;
			FBManager.instance.Share(share, listener);
			DialogClose();
		}
		
		/*
		 * Implementation 
		 */
		
		private void Update()
		{
			_Update();
		}
		
		private void setupFriends()
		{
			// The list is fetched again on each open, and the view returns to the first page.
			friends = FBManager.instance.getFriends(category);
			nofriends.SetActive(friends.Count == 0);
			
			itemsperpage = entries.Length;
			// Ceiling division: 7 friends with 3 entries gives (7 + 2) / 3 = 3 pages, and 0
			// friends gives 0 pages.
			pages = (friends.Count + itemsperpage - 1) / itemsperpage;
			page = 0;
			bind();
		}
		
		private void _Update()
		{
			// Input is ignored while DUI is inactive.
			if (!DUI.activeSelf) return;
			// Only the first touch counts, and a swipe is measured from where it began to where it
			// ended. Moving the finger left by more than 40 units goes back a page, moving it
			// right goes forward, and shorter moves do nothing.
			if (Input.touchCount > 0) {
				var t = Input.GetTouch(0);
				switch (t.phase) {
				case TouchPhase.Began :
					prevmx = t.position.x;
					break;
				case TouchPhase.Ended :
					float dx = prevmx - t.position.x;
					if (dx > 40) {
						_PrevPage();
					} else if (dx < -40) {
						_NextPage();
					}
					break;
				default:
					break;
				}
			}
		}

		private void _PrevPage()
		{
			// Wraps around: going back from page 0 of 3 lands on page 2. With one page or none,
			// nothing changes.
			if (pages <= 1) return;
			page--;
			if (page < 0) page = pages - 1;
			bind();
		}
		
		private void _NextPage()
		{
			if (pages <= 1) return;
			page++;
			if (page >= pages) page = 0;
			bind();
		}
		
		private void bind()
		{
			// Slot i on page p shows friend p * itemsperpage + i, and slots past the end are
			// hidden. For example, page 2 with 7 friends and 3 slots shows friend 6 and hides two
			// slots.
			for (int i = 0; i < itemsperpage; i++) {
				int j = (page * itemsperpage) + i;
				if (j < friends.Count) {
					entries[i].setFriend(friends[j], this);
					entries[i].gameObject.SetActive(true);
				} else {
					entries[i].gameObject.SetActive(false);
				}
			}
		}
		
	}

	public class FBFriendDialogEntry : MonoBehaviour
	{
		public GameObject friendavatar;
		public TextMesh friendname;
		
		private FBFriend friend;
		
		private FBFriendDialog dialog;
		
		private Vector3 normalscalevector;
		private Vector3 hilitescalevector;
		private bool hilited;
		
		/// <summary>
		/// The entry grows by 5 percent on each axis while pressed.
		/// </summary>
		private float sx = 1.05f;
		private float sy = 1.05f;
		private float sz = 1.05f;
		
		public void setFriend(FBFriend _friend, FBFriendDialog _dialog)
		{
			dialog = _dialog;
			
			friend = _friend;
			friendname.text = friend.friendname;
			if (friend.friendpictureurl != null) {
				StartCoroutine(fetchPicture(friend.friendpictureurl));
			}
		}
		
		private void Start()
		{
			_Start();
		}
		
		private void OnMouseDown()
		{
			_OnMouseDown();
		}
		
		private void OnMouseUp()
		{
			_OnMouseUp();
		}
		
		private void OnMouseExit()
		{
			_OnMouseExit();
		}
		
		private IEnumerator fetchPicture(string url)
		{
			WWW www = new WWW(url);
			// The texture is applied only after the download finishes, and only while the entry
			// still shows the friend it was fetched for.
			yield return www;
			if (url == friend.friendpictureurl && friendavatar.renderer != null && friendavatar.renderer.material != null) {
				friendavatar.renderer.material.mainTexture = www.texture;
			}
		}
		
		private void _Start()
		{
			// The scale is captured once at Start, so a scale set before Start becomes the normal
			// size.
			normalscalevector = transform.localScale;
			hilitescalevector = new Vector3(normalscalevector.x * sx, normalscalevector.y * sy, normalscalevector.z * sz);
		}
		
		private void _OnMouseDown()
		{
			transform.localScale = hilitescalevector;
			hilited = true;
		}
		
		private void _OnMouseUp()
		{
			// A selection happens only if the press began on this entry and the pointer has not
			// left it, because exiting clears hilited.
			if (hilited) {
				_invoke();
			}
			transform.localScale = normalscalevector;
			hilited = false;
		}
		
		private void _OnMouseExit()
		{
			transform.localScale = normalscalevector;
			hilited = false;
		}
		
		private void _invoke()
		{
			if (dialog != null && friend != null) dialog.selectFriend(friend);
		}
		
	}
}
