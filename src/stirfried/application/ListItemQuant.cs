/*
 * Blanks the attached TextMesh at Start so no quantity text shows until set.
 */
using UnityEngine;

namespace jargon.stirfried.application
{
	public class ListItemQuant : MonoBehaviour
	{
		private void									Start					()				{ _Start(); }

		private void									_Start					()				{ GetComponent<TextMesh>().text = string.Empty; }
	}
}
