/*
 * Starts with empty text, then turns to face the ring camera in every LateUpdate.
 */
using UnityEngine;

namespace jargon.stirfried.ring
{
	public class Label : MonoBehaviour
	{

		void Start()
		{
			_Start();
		}

		void LateUpdate()
		{
			_LateUpdate();
		}

		private void _Start()
		{
			this.GetComponent<TextMesh>().text = string.Empty;
		}

		private void _LateUpdate()
		{
			this.transform.LookAt(Ring.staticRingCamera.transform);
		}

	}

}
