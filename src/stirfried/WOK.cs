/*
 * Drives a wok rigid body that can move only along z. Reset sets up its physics, and Start moves
 * the flame and steam effects under the wok and starts the controller. FixedUpdate then replaces
 * the velocity with a z speed from that controller every 0.05 seconds and clamps z to minz..maxz.
 * Mouse presses go to the utensil with the wok's z, and once the model has a prepared dish the
 * body turns kinematic.
 */
using UnityEngine;
using jargon.unity.x;
using jargon.stirfried;
using jargon.stirfried.application;

namespace jargon.stirfried
{
	[RequireComponent (typeof(Rigidbody))]
	public class WOK : MonoBehaviour
	{
		private const float	FAST = 7.5f;
		private const float	SLOW = 2.5f;

		private readonly WokController wokController = new WokController();

		public bool motionEnabled = true;

		public float multiplier = 2.5f;
		public float minz = -2.5f;
		public float maxz = 6f;
		
		public Utensil utensil;	
		
		public Animator oil;
		
		private Vector3 move = new Vector3(0f,0f,0f);
		private Vector3 fwdv;

		private float tick;

		private Rigidbody wokbody;

		public void onModification(Model _model) {
			_onModification(_model);
		}

		void Reset()
		{
			_Reset();
		}
		
		void Start ()
		{
			_Start();
		}
		
		void FixedUpdate()
		{
			_FixedUpdate();
		}

		void OnMouseDown()
		{
			_OnMouseDown();
		}

		void OnMouseUp()
		{
			_OnMouseUp();
		}

		private void _Reset()
		{
			rigidbody.mass = 25f;
			rigidbody.drag = 1f;
			rigidbody.angularDrag = 0.05f;
			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;
			rigidbody.interpolation = RigidbodyInterpolation.None;
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
			// Only z movement stays free, since x and y positions and every rotation are frozen,
			// so the forces in update can move the wok along z and nothing else.
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}

		private void _Start()
		{
			GameObject parenttorch = GameObject.Find ("FlareUpScript");
			if (parenttorch != null)
			{
				FlameAnim flameanim = parenttorch.GetComponent<FlameAnim> ();
				if (flameanim != null)
				{
					flameanim.flame.transform.parent = gameObject.transform;
				}
			}
			                    
			GameObject parentsteam = GameObject.Find ("Steam_System");
			if (parentsteam != null)
			{
				parentsteam.transform.parent = gameObject.transform;
				
				// Steam is active only when the model's wokeffects flag is set; the oil animator
				// is stopped on the same condition below.
				parentsteam.SetActive (Model.instance.wokeffects);
			}

			wokbody = rigidbody;

			wokController.Start();

			if (!Model.instance.wokeffects)
			{
				oil.StopPlayback();
				oil.enabled = false;
			}
		}

		private void _onModification(Model model) {

			if (model.preppedDish != null)
			{				
				Rigidbody b = gameObject.GetComponent<Rigidbody>();
				// Kinematic bodies ignore forces, so after a dish is prepared the AddForce calls
				// in update no longer move the wok.
				b.isKinematic = true;
				b.interpolation = RigidbodyInterpolation.Interpolate;
			}
		}
		
		private void animfinished()
		{
		}

		private void _FixedUpdate()
		{
			if (motionEnabled == false)
			{
				return;
			}

			// Limits steering to one step per 0.05 s of game time rather than one per physics
			// step.
			if (Time.time > tick)
			{
				move.y = wokController.tick();

				update();

                Vector3 position = wokbody.position;

				if (position.z > maxz)
				{
					wokbody.position = new Vector3(position.x, position.y, maxz);
				}
				
				if (position.z < minz)
				{
					wokbody.position = new Vector3(position.x, position.y, minz);
				}

				tick = Time.time + 0.05f;
			}

		}

		private void update()
		{
			fwdv = Vector3.zero;
			fwdv.z = move.y;

			// Cancelling the current velocity first makes the next VelocityChange set the speed
			// outright: if move.y is 1.5, the wok moves at exactly 1.5 units/s along z.
			wokbody.AddForce(-wokbody.velocity, ForceMode.VelocityChange);

			wokbody.AddForce(fwdv, ForceMode.VelocityChange);
		}

		private void _OnMouseDown()
		{
			if (utensil != null)
			{
				utensil.setDown(true, transform.position.z);
			}
		}

		private void _OnMouseUp()
		{
			if (utensil != null)
			{
				utensil.setDown(false, transform.position.z);
			}
		}
	}
}
