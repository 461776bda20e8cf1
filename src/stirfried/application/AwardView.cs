/*
 * Shows a newly won achievement with its avatar and lets the player share it on Facebook. If the
 * player is not logged in, sharing starts a login, sets a pending flag and shows a spinner; the
 * login callback then performs the share. The share callbacks rewrite the dialog text, and on
 * success or failure they also drop the avatar; every outcome hides the share button. The class
 * listens for both login and share events.
 */
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.grid;
using jargon.stirfried.sessionm;
using jargon.stirfried.facebook;

namespace jargon.stirfried.application
{

	public class AwardView : Dialog, FBManager.FBLoginListener, FBManager.FBShareListener
	{
		public TextMesh ratingsDetail;
		public TextMesh ratingsDetailHeader;
		public Transform awardAvatar;
		public GameObject fbshare;
		public GameObject spinner;
			
		#region internal data
		/// <summary>
		/// The avatar instance currently shown. setAvatar replaces or destroys it.
		/// </summary>
		private GameObject gob;
		private Achievement award;
		/// <summary>
		/// True from a login made for sharing until the share starts. It blocks repeated taps and
		/// tells the login callback to share.
		/// </summary>
		private bool pendingshare;
		#endregion

		public void Show(Achievement achievement){
			ratingsDetailHeader.text = "NEW AWARD!";
			ratingsDetail.text = achievement.title;

			setAvatar(achievement.avatar);
			// Stored so that share() can later read the achievement's avatar URL.
			award = achievement;

			fbshare.SetActive(true);
			DialogOpen();
		}

		public void AwardShare(){
			_AwardShare();
		}

		public void FBLoginComplete(){
			_FBLoginComplete();
		}
		
		public void FBFriendsComplete(){
		}
		
		public void FBShareSuccess(string shareid){
			_FBShareSuccess();
		}
		
		public void FBShareCancel(){
			_FBShareCancel();
		}
		
		public void FBShareFail(){
			_FBShareFail();
		}

		private void setAvatar(string avatar){
			// The old avatar is always destroyed first. A call with null, as the share callbacks
			// make, therefore leaves no avatar: the load either yields nothing or throws, and the
			// exception is caught.
			if(gob!=null){
				Destroy(gob);
				gob = null;
			}
			try{
				Object ob = Resources.Load(avatar);
				if(ob != null){		
					gob = Instantiate(ob) as GameObject;
					Transform trans = gob.transform;
					trans.parent = awardAvatar;
					trans.localPosition = Vector3.zero;
					// Places the loaded prefab at the anchor's origin and shrinks it to three
					// quarters of its own scale.
					trans.localScale = new Vector3(trans.localScale.x *.75f,trans.localScale.y *.75f,trans.localScale.z *.75f);
				}
			}
			catch(System.Exception e){
				Debug.Log(e);
			}
		}

	#region FB login and share

		private void _AwardShare(){
			/** watch against multiple save button clicks.*/
			if(pendingshare){
				return;
			}

			bool facebookLogin = (FBManager.instance.IsLoggedIn());
			if(!facebookLogin){
				pendingshare = true;
				spinner.SetActive(true);
				FBManager.instance.Login(this);
			}
			else{
				share();
			}
		}

		private void share(){
			// Cleared before sharing so that a later tap can start a new share.
			pendingshare = false;

				FBShare share = new FBShare();
				share.shareheader = "I won an Award in Stir-Fried!";
				share.sharecaption = ratingsDetail.text;
				share.sharelink = "http://game-site.example";
				share.shareimageurl = award.avatarURL();
				
				FBManager.instance.Share(share,this);
		}
		
		private void _FBLoginComplete(){
			spinner.SetActive(false);
			
			// A login that this dialog's share button did not start triggers no share.
			if(pendingshare){
				share();
			}
		}
		
		private void _FBShareSuccess(){
			ratingsDetailHeader.text = "POST SUCCESSFUL!";
			ratingsDetail.text = "Your award has been posted to\nyour Facebook Page.";
			setAvatar(null);
			fbshare.SetActive(false);
			
			Singleton<SessionMManager>.instance.logAction("ShareAward");
		}
		
		private void _FBShareFail(){
			ratingsDetailHeader.text = "POST FAILED!";
			ratingsDetail.text = "There was a problem posting to\nFacebook. Please try again later.";
			setAvatar(null);
			fbshare.SetActive(false);
		}
		
		private void _FBShareCancel(){
			// A cancel keeps the award text and avatar and only hides the share button.
			fbshare.SetActive(false);
		}
		#endregion

	}//class
}//namespace jargon.stirfried.application
