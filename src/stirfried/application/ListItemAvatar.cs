/*
 * Shows one avatar in a list slot: each setObject call destroys the previous instance and
 * instantiates the given prefab. A prefab carrying a MultiAvatar lends its single-type sprite to
 * this object's SpriteRenderer. Any other prefab is parented here at the local origin and scaled
 * to 75%. A null object clears the sprite, and any exception is logged rather than thrown.
 */
using System;
using UnityEngine;

using jargon.stirfried;
using jargon.stirfried.grid;

namespace jargon.stirfried.application
{
	public class ListItemAvatar : MonoBehaviour
	{
		/// <summary>
		/// Start looks this up, so if setObject runs before Start it is still null and no sprite
		/// gets assigned.
		/// </summary>
		private SpriteRenderer srenderer;

		private GameObject gob;

		//////////////////////////////////////////////////////////////////////////////

		public			void						setObject				(UnityEngine.Object o)	{ _setObject(o); }

		//////////////////////////////////////////////////////////////////////////////

		void										Start					()						{	srenderer = GetComponent<SpriteRenderer>();
																									if (srenderer != null) { srenderer.sprite = null; }
																							}

		private			void						_setObject				(UnityEngine.Object o)	{
																							if (gob != null) { GameObject.Destroy(gob); gob = null; }
																							try
																							{
																								if (o != null)
																								{
																									// If o is not a GameObject the cast yields null, the
																									// next line throws, and the catch logs the
																									// exception.
																									gob = GameObject.Instantiate(o) as GameObject;
																									MultiAvatar ma = gob.GetComponent<MultiAvatar>();
																									if (ma != null)
																									{
																										if (srenderer != null) { srenderer.sprite = ma.getSprite(MultiAvatar.TYPE_SINGLE); }
																									}
																									else
																									{
																										Transform gt	= gob.transform;
																										gt.parent		= transform;
																										gt.localPosition= Vector3.zero;
																										gt.localScale	= new Vector3(gt.localScale.x * 0.75f,
																																	 gt.localScale.y * 0.75f,
																																	 gt.localScale.z * 0.75f);
																									}
																								}
																								else if (srenderer != null) { srenderer.sprite = null; }
																							}
																							catch(Exception e) { Debug.Log(e); }
																							}
	}
}
