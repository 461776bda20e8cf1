/*
 * Word-wraps a TextMesh to a width by adding one word at a time. When the rendered bounds grow
 * wider than the width, it rebuilds the text as the previous lines plus a newline and that word.
 */
using UnityEngine;

namespace jargon.unity.x
{
	public class TextMeshFormatter
	{
		private TextMeshFormatter()
		{

		}

		public static void format(TextMesh mesh, string text, float width)
		{
			if (mesh == null || text == null)
			{
				return;
			}

			string saveTextMesh = string.Empty;
			
			mesh.text = string.Empty;
			
			string[] splits = text.Split(' ');
			
			foreach (string s in splits)
			{
				mesh.text = mesh.text + s + ' ';
				
				if (mesh.renderer.bounds.size.x > width)
				{
					mesh.text = "" + saveTextMesh.TrimEnd() + System.Environment.NewLine + s + ' ';
				}
				
				saveTextMesh = mesh.text;
			}
		}
	}
}
