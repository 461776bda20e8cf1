/*
 * Holds a display object under this transform, scaled by a stored factor, and switches this
 * transform between its starting scale and a focus scale. While billboard is on, it turns to face
 * the ring camera after every frame's updates.
 */
using UnityEngine;

namespace jargon.stirfried.ring
{
	public class Avatar : MonoBehaviour
	{
		private GameObject child;
		private Vector3 normal;
		private Vector3 hilite;
		private float scale;
		private bool billboard = true;

		void Start()
		{
			_Start();
		}

		void LateUpdate()
		{
			_LateUpdate();
		}

		public void setBillboard( bool _billboard)
		{
			_setBillboard(_billboard);
		}

		public void setScale( float scale)
		{
			_setScale(scale);
		}

		public void setFocusScale( float scale)
		{
			_setFocusScale(scale);
		}

		public void setNormal()
		{
			_setNormal();
		}

		public void setHilite()
		{
			_setHilite();
		}

		public void setObject(Object o)
		{
			_setObject(o);
		}


		private void _Start()
		{
			normal = this.transform.localScale;
			hilite = normal;
		}


		private void _LateUpdate()
		{
			if (billboard && Ring.staticRingCamera != null)
			{
				this.transform.LookAt(Ring.staticRingCamera.transform);
			}
		}

		private void _setNormal()
		{
			this.transform.localScale = normal;
		}

		private void _setHilite()
		{
			this.transform.localScale = hilite;
		}

		private void _setBillboard( bool _billboard)
		{
			billboard = _billboard;
		}

		private void _setScale( float _scale)
		{
			scale = _scale;
		}
		
		/// <summary>
		/// Multiplies the scale captured in Start, so a starting scale of (1,1,1) with 1.2 gives a
		/// hilite of (1.2,1.2,1.2).
		/// </summary>
		private void _setFocusScale( float scale)
		{
			float x = normal.x * scale;
			float y = normal.y * scale;
			float z = normal.z * scale;

			hilite = new Vector3(x,y,z);
		}


		/// <summary>
		/// Destroys any previous child first, and a null object leaves no child. The clone's own
		/// scale is multiplied by the factor stored at this moment, so a later setScale does not
		/// change it. Its world rotation is reset to identity.
		/// </summary>
		private void _setObject(Object o)
		{
			if (child != null)
			{
				Destroy(child);
				child = null;
			}

			try
			{
				if (o != null)
				{
					child = Instantiate(o) as GameObject;
					child.transform.parent = this.transform;
					child.transform.localPosition = Vector3.zero;
					Vector3 scale = child.transform.localScale;
					scale.x *= this.scale;
					scale.y *= this.scale;
					scale.z *= this.scale;
					child.transform.localScale = scale;
					child.transform.rotation = Quaternion.identity;
				}
			}
			catch (System.Exception e)
			{
				Debug.Log(e);
			}
		}
	}
}
