/*
 * Pins this object to the rotation and position it had at Start, restoring both in Update and
 * again in LateUpdate so that changes made elsewhere during a frame are undone.
 */
using UnityEngine;

namespace jargon.stirfried.ring
{
	public class Focus : MonoBehaviour
	{
		
		private readonly Fixed fix = new Fixed();
		
		void Start()
		{
			_Start();
		}
		
		void Update()
		{
			_Update();
		}
		
		void LateUpdate()
		{
			_LateUpdate();
		}
		
		private void _Start()
		{
			fix.rotation = this.transform.rotation;
			fix.position = this.transform.position;
		}
		
		private void _Update()
		{
			this.transform.rotation = fix.rotation;
			this.transform.position = fix.position;
		}
		
		private void _LateUpdate()
		{
			this.transform.rotation = fix.rotation;
			this.transform.position = fix.position;
		}
		
		
		private class Fixed {
			public Quaternion rotation;
			public Vector3 position;
		}
	}
}
