/*
 * A list row whose avatar, title and quantity children are set through small setters. It also
 * carries a BindingUnit for whatever data the row shows. Equality, hashing and ToString all use
 * the GameObject name.
 */
using UnityEngine;
using jargon.unity.x;

namespace jargon.stirfried.application
{
	public class ListItem : MonoBehaviour
	{
		public ListItemAvatar avatar;
		public ListItemTitle title;
		public ListItemQuant quant;
		
		private BindingUnit binding;
		
		public void setTitle(string t)
		{
			_setTitle(t);
		}	
		public void setQuantity(string q)
		{
			_setQuantity(q);
		}
		public void setAvatar(Object o)
		{
			_setAvatar(o);
		}
		public BindingUnit getBinding()
		{
			return _getBinding();
		}
		public void setBinding(BindingUnit _binding)
		{
			_setBinding(_binding);
		}

		/// <summary>
		/// Two different row objects that share a name compare equal, and GetHashCode uses the same
		/// name so hashed collections stay consistent.
		/// </summary>
		public override bool Equals (object o)
		{
			if(o == null || GetType() != o.GetType()) {
				return false;
			}
			ListItem item = (ListItem)o;
			return this.name.Equals(item.name);
		}
		public override int GetHashCode ()
		{
			return this.name.GetHashCode ();
		}
		
		public override string ToString ()
		{
			return "ListItem<" + this.name + ">";
		}
		
		private void _setTitle(string t)
		{
			string tt = t;
			// Titles over 13 characters are cut to 13 and given "...", so a 20-character title
			// shows as 16 characters.
			if(tt != null && tt.Length > 13) {
				tt = tt.Substring(0,13);
				tt += "...";
			}
			TextMesh titletext = title.GetComponent<TextMesh> ();
			titletext.text = tt;
			// The title object is activated even when the text is null.
			title.gameObject.SetActive(true);
		}
		private void _setQuantity(string q)
		{
			quant.GetComponent<TextMesh> ().text = q;
		}
		private void _setAvatar(Object o)
		{
			avatar.setObject(o);
		}
		private BindingUnit _getBinding()
		{
			return binding;
		}
		private void _setBinding(BindingUnit _binding)
		{
			binding = _binding;
		}
	}
}
