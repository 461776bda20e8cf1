/*
 * Blanks the attached TextMesh at Start so the title stays empty until set.
 */
using UnityEngine;

using jargon.stirfried;

namespace jargon.stirfried.application
{
	public class ListItemTitle : MonoBehaviour
	{
		private void									Start					()				{ _Start(); }

		private void									_Start					()				{ GetComponent<TextMesh>().text = string.Empty; }
	}
}
