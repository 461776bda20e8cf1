/*
 * Shows tutorial pages one at a time, starting from the first each time the object is enabled and
 * hiding the whole object after the last page.
 */
using UnityEngine;

namespace jargon.stirfried.application.tutorial {
	public class Tutorial : MonoBehaviour {
		public GameObject[] pages;

		private int page = 0;
		
		private void OnEnable() {
			_OnEnable();
		}
		
		public void TutorialNext() {
			_TutorialNext();
		}
		
		private void _OnEnable() {
			page = 0;
			setPage();
		}
		
		private void _TutorialNext() {
			page++;
			if( page >= pages.Length ) {
				// Reset before hiding so the next enable starts at page 0.
				page = 0;
				gameObject.SetActive(false);
			} else {
				setPage();
			}
		}
		
		private void setPage() {
			for(int i=0;i<pages.Length;i++) {
				pages[i].SetActive( i == page );
			}
		}
	}
}
