/*
 * Drives the review screen after serving. It switches between the flavor graph, the cook-score
 * chart and a message view, and takes a recipe name from the on-screen keyboard. It saves the dish
 * as a custom recipe with a screenshot, and posts or shares it on Facebook. A post uploads the
 * captured image with basic authentication and then shares the returned public URL; a share opens
 * the friend dialog. Either path logs in first when needed, setting a pending flag that the login
 * callback reads.
 */
using UnityEngine;
using jargon.stirfried.application.iap;
using jargon.stirfried.facebook;
using jargon.unity.x;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;

namespace jargon.stirfried.application.serveviews
{
	public class ReviewWindow : MonoBehaviour, FBManager.FBLoginListener, FBManager.FBShareListener
	{
		#region variables
		public FlavorGraph flavorGraph;
		public CookRatings cookChart;
		public TextMesh RecipeName;
		public CameraCapture capturer;
		public FBFriendDialog frienddialog;
		public GameObject spinner;
		public ScoreDetailView achievementView;
		public GameObject window;
		public GameObject restoreBtn;
		
		#endregion

		#region internal data
		private const string SERVAL_API_USERNAME = "YOUR_SERVAL_API_USERNAME";
		private const string SERVAL_API_PASSWORD = "YOUR_SERVAL_API_PASSWORD";
		private const string SERVAL_API_URL = "https://serval-stage.example/public-service/v1/public-storage";
		
		private TouchScreenKeyboard keyboard = null;
		private string recipename = string.Empty;
		/// <summary>
		/// Stays empty when the top taste is neutral, so a saved recipe then carries no tastes.
		/// </summary>
		private Ingredient.Taste[] tastes = new Ingredient.Taste[]{}; /** just in case */
		/// <summary>
		/// Stays empty unless at least four ingredient families were found.
		/// </summary>
		private string[] ingredients = new string[]{};
	
		/// <summary>
		/// Set when a post waits on a login. The login callback then uploads, and the upload clears
		/// the flag.
		/// </summary>
		private bool pendingpost = false;
		/// <summary>
		/// Set when a share waits on a login. The login callback clears it and opens the friend
		/// dialog.
		/// </summary>
		private bool pendingshare = false;
		#endregion

		#region unity life cycle 
		void Start(){
			setRecipeTastes();
			setRecipeIngredients();

			// The window starts restored, with the restore button hidden.
			_minimize(false);
		}
		
		/// <summary>
		/// The keyboard is polled each frame. Only on done is its text copied, trimmed and shown. On
		/// cancel the name and the label keep their old text.
		/// </summary>
		void Update(){
			/** this opens/closes every frame while the keyboard is open. Ugly, but there is no better way. */
			if(keyboard != null) {
				if(keyboard.wasCanceled) {
					keyboard = null;
				}
				else if(keyboard.done) {
					recipename = keyboard.text;
					keyboard = null;
					// Names longer than 15 characters keep their first 14 and get "...", so a
					// 20-character name shows as 17 characters.
					if(recipename != null && recipename.Length > 15) {
						recipename = recipename.Substring(0, 14);
						recipename += "...";
					}
					RecipeName.text = recipename;
				}
			}
		}
		#endregion
	
		#region Callbacks
		public void ServeReviewMinimize(){
			_minimize(true);
		}
		
		public void ServeReviewRestore(){
			_minimize(false);
		}

		private void _minimize(bool min){
			// The window and the restore button are always in opposite states.
			window.SetActive(!min);
			restoreBtn.SetActive(min);
		}

		public void ReviewFlavor(){
			_ReviewFlavor();
		}

		public void ReviewCookScore(){
			_ReviewCookScore();
		}
		
		private void _ReviewFlavor() {
			// Each view switch first closes the other two panels, so only one panel shows at a
			// time.
			cookChart.DialogClose();
			achievementView.DialogClose();
			// With no score result, the other panels close and nothing new opens.
			if(Model.instance.scorepractice != null){
				flavorGraph.setFlavorRatings(Model.instance.scorepractice.getFlavorRatings());
			}
		}

		private void _ReviewCookScore() {
			flavorGraph.DialogClose();
			achievementView.DialogClose();
			if(Model.instance.scorepractice != null){
				cookChart.setCookRatings(Model.instance.scorepractice.getCookStatistics());
			}
		}
		
		public void ServeName() {
			_ServeName();
		}
		
		public void ServePost() {
			_ServePost();
		}
		
		public void ServeShare()
		{
			_ServeShare();
		}
			
		public void _ServeName() {
			flavorGraph.DialogClose();
			cookChart.DialogClose();
			achievementView.DialogClose();
			// Opens the keyboard with the current name; Update picks up the result.
			keyboard = TouchScreenKeyboard.Open(recipename);
		}
		
		public void _ServePost() {
			// The spinner stays on through login and upload; the share callbacks turn it off.
			spinner.SetActive(true);
			
			bool facebookLogin = (FBManager.instance.IsLoggedIn());
			if(!facebookLogin){
				pendingpost = true;
				FBManager.instance.Login(this);
			}
			else{
				StartCoroutine(coPostImage());
			}
		}
		
		/// <summary>
		/// Shares the dish with one friend chosen in the friend dialog. As with a post, a login
		/// comes first when needed.
		/// </summary>
		public void _ServeShare(){
			FBShare share = new FBShare();
			share.shareheader = "Look what I made in Stir-Fried!";
			// A caption is added only when the dish has a name.
			if(recipename.Length > 0){
				share.sharecaption = "I call this creation " + recipename + ".";
			}
			share.sharelink = "http://game-site.example";
			// The dialog gets the share, this window as listener and the friend category before it
			// opens, so the login callback only has to open it.
			frienddialog.share = share;
			frienddialog.listener = this;
			frienddialog.category = FBManager.FriendCategory.All;

			if(FBManager.instance.IsLoggedIn()){
				frienddialog.DialogOpen();
			}
			else{
				pendingshare = true;
				spinner.SetActive(true);
				FBManager.instance.Login(this);
			}
		}

		public void ServeSaveRecipe(){
			saveRecipe();
		}

		public void FBLoginComplete(){
			_FBLoginComplete();
		}

		public void FBFriendsComplete(){
			_FBFriendsComplete();
		}
		
		public void FBShareSuccess(string shareid){
			_FBShareSuccess(shareid);
		}

		public void FBShareCancel(){
			_FBShareCancel();
		}

		public void FBShareFail(){
			_FBShareFail();
		}

		public void capture(){
			capturer.capture();
		}

		public string saveCapture(string filename){
			return _saveCapture(filename);
		}

		#endregion
		
		#region Helpers
		private void _FBLoginComplete(){
			// After a login for a post, the spinner stays on during the upload; otherwise it is
			// hidden here.
			if(pendingpost){
				StartCoroutine(coPostImage());
			}
			else{
				spinner.SetActive(false);
			}
			// One login can serve both a pending post and a pending share.
			if(pendingshare){
				pendingshare = false;
				frienddialog.DialogOpen();
			}
		}

		/// <summary>
		/// The friends a login brings arrive after it completes; an open friend dialog shows them.
		/// </summary>
		private void _FBFriendsComplete(){
			if(frienddialog.DUI.activeSelf){
				frienddialog.DialogOpen();
			}
		}
		
		private IEnumerator coPostImage(){
			WWWForm form = new WWWForm();
			form.AddField("data-type", "image/jpeg");
			// The image bytes come from the last capture. The form's own headers are copied into a
			// new map so that an Authorization header can sit beside them.
			form.AddBinaryData("data", capturer.getBytes());
			
			Dictionary<string, string> headers = new Dictionary<string, string>();
			foreach(string key in form.headers.Keys){
				string value = (string) form.headers[key];
				headers.Add(key, value);
			}
			// Basic authentication: the base64 of the UTF-8 text "username:password".
			headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(SERVAL_API_USERNAME+":"+SERVAL_API_PASSWORD));
			
			WWW www = new WWW(SERVAL_API_URL, form.data, headers);
			yield return www;
			
			// A transport error and a reply without a "publicstorage" field both end as a failed
			// share.
			if(www.error != null){
				_FBShareFail();
				Debug.Log("failed to post image "+www.error);
			}
			else{
				JSONObject obj = new JSONObject(www.text);
				JSONObject pub = obj.GetField("publicstorage");
				if(pub != null) {
					// The public URL of the uploaded image becomes the share image.
					string shareid = pub.GetField("url").str;
					
					FBShare share = new FBShare();
					share.shareheader = "Look what I made in Stir-Fried!";
					if(recipename.Length > 0){
						share.sharecaption = "I call this creation " + recipename + ".";
					}
					share.sharelink = "http://game-site.example";
					share.shareimageurl = shareid;
					
					FBManager.instance.Share(share,this);
				}
				else{
					_FBShareFail();
				}
			}
			// Cleared on every outcome, so the next post starts fresh.
			pendingpost = false;
		}

		private void saveRecipe(){
			// Time.time makes the file name differ from one save to the next.
			string fileName = "CustomRecipe"+Time.time+".jpg";
			string path = _saveCapture(fileName);

			// Uses the tastes and ingredients computed in Start together with the current name.
			RecipeData data = new RecipeData(tastes, ingredients, recipename);
			data.avatar = path;
			Model.instance.player.customrecipes.Add(data);
		}
		
		private string _saveCapture(string filename){
			// A null name returns a null path and saves nothing.
			if(filename == null){return null;}
			if(!filename.EndsWith(".jpg")){
				filename += ".jpg";
			}
			string dir = "/recipecaptures";
			capturer.save(dir,filename);
			// The returned path is the folder plus the file name, for example
			// "/recipecaptures/CustomRecipe12.5.jpg".
			return dir+"/"+filename;
		}
		
		private void setRecipeTastes(){
			FlavorRatings ratings = Model.instance.scorepractice.getFlavorRatings();
			List<KeyValuePair<Ingredient.Taste,float>> profile = ratings.profile();
			
			// Expects the profile to hold at least three entries, read in order as first, second
			// and third taste.
			KeyValuePair<Ingredient.Taste,float> tasteone = profile[0];
			KeyValuePair<Ingredient.Taste,float> tastetwo = profile[1];
			KeyValuePair<Ingredient.Taste,float> tastethree = profile[2];
			
			Ingredient.Taste taste1 = tasteone.Key;
			Ingredient.Taste taste2 = Ingredient.Taste.Neutral;
			/** safety measure in case I allow this to state that taste1 is neutral */
			if( (tastetwo.Value-tastethree.Value) > .05f){
				taste2 = tastetwo.Key;
			}
			// A neutral first taste leaves tastes unchanged.
			if(taste1 != Ingredient.Taste.Neutral)
			{
				if(taste2 != Ingredient.Taste.Neutral)
				{
					tastes = new Ingredient.Taste[]{taste1, taste2};
				}
				else
				{
					tastes = new Ingredient.Taste[]{taste1};
				}
			}
		}
		
		private void setRecipeIngredients(){
			string[] families = Model.instance.scorepractice.getIngredients();
			// The first four families are taken, and only when at least four exist.
			if(families.Length >= 4)
			{
				List<string> fams = new List<string>();
				for(int i=0; i<4; i++){
					fams.Add(families[i]);
				}
				ingredients = fams.ToArray();
			}
		}
		#endregion

		#region Facebook callbacks
		private void _FBShareSuccess(string shareid){
			spinner.SetActive(false);

			ShareStirFryAchievement shareachievement = new ShareStirFryAchievement();
			// If the share achievement was already completed, a share only logs the action and
			// shows a success message. The first share adds the achievement, plays the payoff
			// sound and puts the large spoon utensil in the pantry.
			if(Model.instance.player.GetCompletedAchievements().Contains(shareachievement)){
				Singleton<jargon.stirfried.sessionm.SessionMManager>.instance.logAction( shareachievement.sessionMAction() );
				achievementView.Show("Post Successful!", "Your finished Stir-Fry was posted to your Facebook page");
			}
			else{
				Model.instance.player.addAchievement(shareachievement);
				achievementView.Show( shareachievement.title, shareachievement.ToString());
				SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.Payoff);


					/** ok, enough hardcoded. Grant Large Flat Spoon */
				List<SKU> skus = Singleton<SKUManager>.instance.allSKUs();
				foreach(SKU sku in skus){
					// The utensil is found by product id and the loop stops at the first match;
					// with no match, nothing is granted.
					if(sku.productid.Equals("jargon.stirfried.basic.largespoon.utensil")){
						Model.instance.pantry.Add(sku);
						break;
					}
				}
			}

	
		}
		
		private void _FBShareFail(){
			spinner.SetActive(false);
			// Reached from a failed upload as well as from the share-fail callback.
			achievementView.Show("Post Failed!", "There was a problem posting to Facebook. Please try again later.");
		}
		
		private void _FBShareCancel(){
			spinner.SetActive(false);
		}
		
		#endregion

	}//ReviewWindow
}//namespace jargon.stirfried.application.serveviews
