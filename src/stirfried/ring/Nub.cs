/*
 * Represents one item on the ring, made of an avatar, a label, a spinner and a trigger. In each
 * LateUpdate it shows the avatar only within cutoff distance of the ring camera and reports
 * activation changes to its listener. Focus events from the trigger are passed to the listener and
 * switch the avatar's scale. The avatar settings are stored first and applied together when
 * setAvatar is called.
 */
using UnityEngine;

namespace jargon.stirfried.ring
{
	public class Nub: MonoBehaviour, Trigger.Listener
	{
		public Trigger trigger;
		public Spinner spinner;
		public Avatar avatar;
		public Label label;
		public int id;
		/// <summary>
		/// Shared by all nubs: the camera distance below which avatars are shown.
		/// </summary>
		public static float cutoff = 10;
		
		private Listener listener;
		private BindingUnit binding;
		private bool avatarbillboard;
		private float avatarscale;
		private float focusscale;
		private int index;
		
		void Start()
		{
			_Start();
		}

		void LateUpdate()
		{
			_LateUpdate();
		}

		public void setListener( Listener _listener)
		{
			_setListener(_listener);
		}

		public int getIndex()
		{
			return _getIndex();
		}

		public void setIndex( int _index)
		{
			_setIndex(_index);
		}

		public void setAvatarBillboard( bool billboard)
		{
			_setAvatarBillboard(billboard);
		}
		
		public void setAvatarScale( float scale)
		{
			_setAvatarScale(scale);
		}

		public void setFocusScale( float scale)
		{
			_setFocusScale(scale);
		}

		public void setLabel( string l)
		{
			_setLabel(l);
		}

		public void setAvatar( Object o)
		{
			_setAvatar(o);
		}


		public BindingUnit getBinding()
		{
			return _getBinding();
		}
		
		public void setBinding( BindingUnit _binding)
		{
			_setBinding(_binding);
		}


		public void onFocused( Trigger _trigger)
		{
			_onFocused(_trigger);
		}

		public void onUnFocused( Trigger _trigger)
		{
			_onUnFocused(_trigger);
		}

		/// <summary>
		/// Two nubs are equal when their game object names match, so names must be unique among
		/// nubs kept in sets or dictionaries.
		/// </summary>
		public override bool Equals(object o)
		{
			if (o == null || this.GetType() != o.GetType()) 
			{
				return false;
			}
			
			Nub n = (Nub)o;
			return this.name.Equals(n.name);
		}
		
		public override int GetHashCode()
		{
			return this.name.GetHashCode();
		}
		
		public override string ToString()
		{
			return "Nub<" + this.name + "," + index + ">";
		}



		/// <summary>
		/// Registers with the trigger so that focus changes reach onFocused and onUnFocused.
		/// </summary>
		private void _Start()
		{
			trigger.setListener(this);
		}

		private void _LateUpdate()
		{
			// With cutoff 10, a nub 9.5 units from the camera is active and one at exactly 10 is
			// not.
			float n = Vector3.Distance(Ring.staticRingCamera.transform.position,this.transform.position);
			activate( n < cutoff);
		}

		private void _setListener( Listener _listener)
		{
			listener = _listener;
		}
		
		private int _getIndex()
		{
			return index;
		}
		
		private void _setIndex( int _index)
		{
			index = _index;
		}
		
		
		private void _setLabel( string l)
		{
			((Component)label).GetComponent<TextMesh>().text = l;
		}
		
		private void _setAvatarBillboard( bool billboard)
		{
			avatarbillboard = billboard;
		}

		private void _setAvatarScale( float scale)
		{
			avatarscale = scale;
		}

		private void _setFocusScale( float scale)
		{
			focusscale = scale;
		}

		/// <summary>
		/// Applies the stored billboard, scale and focus scale, so those must be set before this
		/// call. The spinner shows while no avatar object is given.
		/// </summary>
		private void _setAvatar( Object o)
		{
			avatar.setObject(o);
			avatar.setBillboard(avatarbillboard);
			avatar.setScale(avatarscale);
			avatar.setFocusScale(focusscale);

			if (o == null)
			{
				((Component)spinner).gameObject.SetActive(true);
			}
			else
			{
				((Component)spinner).gameObject.SetActive(false);
			}
		}


		private BindingUnit _getBinding()
		{
			return binding;
		}
		
		private void _setBinding( BindingUnit _binding)
		{
			binding = _binding;
		}


		private void _onFocused(Trigger _trigger)
		{
			Listener l = listener;
			if (l != null)
			{
				l.onFocused(this);
			}
			avatar.setHilite();
		}

		private void _onUnFocused( Trigger _trigger)
		{
			Listener l = listener;
			if (l != null)
			{
				l.onUnFocused(this);
			}
			avatar.setNormal();
		}

		
		/// <summary>
		/// Uses the avatar's current active state as the previous value, so onActivated or
		/// onDeactivated fires only on a change; then it sets the new state.
		/// </summary>
		private void activate( bool active)
		{	
			Listener l = listener;
			if (!((Component)avatar).gameObject.activeSelf && active)
			{
				if (l != null)
				{
					l.onActivated(this);
				}
			}
			else
			if (((Component)avatar).gameObject.activeSelf && !active)
			{
				if (l != null)
				{
					l.onDeactivated(this);
				}
			}
			
			((Component)avatar).gameObject.SetActive(active);
			
		}



		public interface Listener {
			void onActivated( Nub nub);
			void onDeactivated( Nub nub);
			void onFocused( Nub nub);
			void onUnFocused( Nub nub);
		};


	}
}
