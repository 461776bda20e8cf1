/*
 * Shows a header and a block of notes in a dialog, then wraps the notes to fit. ServeNext empties
 * both labels and hides the dialog.
 */
using UnityEngine;
using jargon.stirfried.grid;
using jargon.unity.x;

namespace jargon.stirfried
{
	public class ScoreDetailView : Dialog
	{
		public TextMesh ratingsDetail;
		public TextMesh ratingsDetailHeader;
		
		public void Show(string header, string notes){
			// Null or empty notes are replaced by a fixed fallback line.
			if(notes == null || notes.Length < 1){
				ratingsDetail.text = "I have nothing to add.";
			}
			else{
				ratingsDetail.text = notes;
			}
			ratingsDetailHeader.text = header;

			DUI.SetActive(true);

			// Formatting reads the text that was just set, so the fallback line is wrapped as
			// well.
			TextMeshFormatter.format( ratingsDetail, ratingsDetail.text, 4.25f);
		}

		public void FBShareClose() {
			DialogClose();
		}

		public void ServeNext() {
			close();
		}

		private void close() {
			ratingsDetail.text = string.Empty;
			ratingsDetailHeader.text = string.Empty;
			
			DUI.SetActive(false);
		}
	}
}
