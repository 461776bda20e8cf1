/*
 * On start, fills a fixed set of slots with the titles of the player's available achievements and
 * sets a progress bar from the player's level progress. Slots beyond the number of achievements
 * are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

namespace jargon.stirfried.application
{
	public class AssignmentsDialog : Dialog
	{
		public AssignmentSlot[] slots;
		public ProgressBar bar;
		public TextMesh leveltext;

		void Start(){
			// The label shows one more than Level(), so a Level() of 2 reads "Level 3 progress:".
			leveltext.text = "Level " + (Model.instance.player.Level()+1)+ " progress:";
			List<Achievement> availableAchievements = Levels.instance.GetAvailableAchievements(Model.instance.player);
			Achievement[] currentAchievements = availableAchievements.ToArray();
			for(int i=0; i<slots.Length; i++){
				AssignmentSlot slot = slots[i];
				// Achievements beyond the slot count are not shown.
				if(i<currentAchievements.Length){
					Achievement achievement = currentAchievements[i];
					slot.text.text = achievement.title;
					slot.gameObject.SetActive(true);
				}
				else{
					slot.gameObject.SetActive(false);
				}
			}
			bar.setProgress( Levels.instance.progress(Model.instance.player) );
		}
	}//class

	public class AssignmentSlot:MonoBehaviour{
		public GameObject marker;
		public TextMesh text;
	}
}//namespace
