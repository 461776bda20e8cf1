/*
 * A grid cell that shows one bound item: avatar, label, loading spinner, and an optional checkmark
 * and hint animation. It listens to both its Trigger collider and its GridAvatar, and passes focus
 * and unfocus from either to one Nub.Listener. Only trigger focus also highlights the avatar. Each
 * frame it shows the checkmark for a utensil SKU the pantry holds, and the hint animation when its
 * ingredient title matches the model's hint text. Equality and hashing go by GameObject name.
 */
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried.application;

namespace jargon.stirfried.grid {
	public class Nub : MonoBehaviour, GridAvatar.Listener, Trigger.Listener {
		public static float cutoff = 10;
		public Trigger trigger;
		public Spinner spinner;
		public GridAvatar avatar;
		public Label label;
		public GameObject hintanim;
		public GameObject checkmark; //utensils
		public string ingtitle;
		public int id;
		
		/// <summary>
		/// Set through setListener. While it is null, trigger focus still changes the avatar's look
		/// but no one is notified.
		/// </summary>
		private Nub.Listener listener;
		private BindingUnit binding;
		private bool	avatarbillboard;
		/// <summary>
		/// These scales are only stored here and are applied when setAvatar runs, so they must be
		/// set before setAvatar to take effect.
		/// </summary>
		private float	avatarscale;
		private float	focusscale;
		
		private int index;

		/*
	 	* lifecycle
	 	* */
	 	
		void Start() {
			_Start();
		}

		void Update() {
			_Update();
		}

		/*
	 	* public interfaces
	 	* */
	 	
		// setters
		public void setListener(Nub.Listener _listener) {
			_setListener(_listener);
		}

		public int getIndex() {
			return _getIndex();
		}

		public void setIndex(int _index) {
			_setIndex(_index);
		}

		public void setAvatarScale(float scale) {
			_setAvatarScale(scale);
		}

		public void setFocusScale(float scale) {
			_setFocusScale(scale);
		}
		
		public void setLabel(string l) {
			_setLabel(l);
		}
		
		public void setAvatar(Object o) {
			_setAvatar(o);
		}

		public BindingUnit getBinding() {
			return _getBinding();
		}

		public void setBinding(BindingUnit _binding) {
			_setBinding(_binding);
		}

		// trigger
		public void onFocused(Trigger _trigger) {
			_onFocused(_trigger);
		}

		public void onUnFocused(Trigger _trigger) {
			_onUnFocused(_trigger);
		}

		// Avatar_Listener
		public void OnFocused(GridAvatar _avatar) {
			_OnFocused(_avatar);
		}

		public void OnUnFocused(GridAvatar _avatar) {
			_OnUnFocused(_avatar);
		}

		/*
		 * interface compare
		 * */
		public override bool Equals (object o) {
			// Two nubs are equal when they have the same type and GameObject name; index and
			// binding are ignored. GetHashCode also uses the name, so hashed collections stay
			// consistent with Equals.
			if (o == null || GetType() != o.GetType()) {
		  			return false;
				}
		  	Nub r = (Nub) o;
		  	return this.name.Equals(r.name);
		}

		public override int GetHashCode()
		{
			return name.GetHashCode();
		}

		public override string ToString()
		{
			return "Nub<"+name+","+index+">";
		}

		public interface Listener {
			void OnFocused(Nub nub);
			void OnUnFocused(Nub nub);
		}

		/*
	 	* private methods
	 	*/
	 	
		private void _Start() {
			if (this.trigger != null) {
				this.trigger.setListener(this);
			}
			if (checkmark != null)
				checkmark.SetActive(false);
		}

		private void _Update() {
			// The binding may be any BindingUnit; only an SKU binding drives the checkmark and the
			// hint.
			SKU sku = binding as SKU;

			if (checkmark != null) {
				// The checkmark is cleared every frame and shown again only for a utensil SKU that
				// the pantry contains.
				checkmark.SetActive(false);
				if (sku != null && sku.type.Equals("utensil"))
					if (Model.instance.pantry.Contains(sku))
						checkmark.SetActive(true);
			}

			if (hintanim == null)
				return;

			if (ingtitle == null)
				return;

			if (sku != null) {
				string hint = Model.instance.hintText;
				// A non-SKU binding leaves the hint animation in whatever state it had.
				hintanim.SetActive (ingtitle.Equals (hint));
			}
		}
		
		private void _setListener(Nub.Listener _listener) {
			this.listener = _listener;
		}

		private int _getIndex() {
			return this.index;
		}
		
		private void _setIndex(int _index) {
			this.index = _index;
		}

		private void _setLabel(string l) {
			if (label == null) {
				return;
			}
			
			// Labels longer than 13 characters are cut to 11 plus "...", so "Chinese Broccoli"
			// becomes "Chinese Bro...". A null label passes through unchanged.
			if (l!= null && l.Length > 13) {
				l = l.Substring(0, 11);
				l += "...";
			}
			label.GetComponent<TextMesh>().text = l;
		}
		
		private void _setAvatarScale(float scale) {
			avatarscale = scale;
		}

		private void _setFocusScale(float scale) {
			focusscale = scale;
		}
		
		private void _setAvatar(Object o)  {
			avatar.SetListener(this);
			avatar.setScale(avatarscale);   // do it before setting object
			avatar.setFocusScale(focusscale);
			avatar.setObject(o);
			
			// A null object leaves the spinner showing as a loading state.
			if (o == null) {
				spinner.gameObject.SetActive(true);
			} else {
				spinner.gameObject.SetActive(false);
			}
		}
		
		private BindingUnit _getBinding() {
			return binding;
		}

		private void _setBinding(BindingUnit _binding) {
			this.binding = _binding;
		}
		
		/// <summary>
		/// Unlike avatar focus, trigger focus also highlights the avatar, and trigger unfocus
		/// returns it to normal.
		/// </summary>
		private void _onFocused(Trigger _trigger) {
			Nub.Listener l = this.listener;
			if (l != null) {
				l.OnFocused(this);
			}

			avatar.setHilite();
		}

		private void _onUnFocused(Trigger _trigger) {
			Nub.Listener l = this.listener;
			if (l != null) {
				l.OnUnFocused(this);
			}

			avatar.setNormal();
		}
		
		private void _OnFocused(GridAvatar _avatar) {
			if (listener != null) {
				listener.OnFocused(this);
			}
		}
		
		private void _OnUnFocused(GridAvatar _avatar) {
			if (listener != null) {
				listener.OnUnFocused(this);
			}
		}
	}
}
