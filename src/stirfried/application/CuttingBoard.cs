/*
 * Slides the cutting board in after the intro animation and out again the first time a Model
 * modification shows no prepped bundles left. Both moves use one summon_board clip, played forward
 * or reversed.
 */
using UnityEngine;

namespace jargon.stirfried.application
{
	public class CuttingBoard : MonoBehaviour
	{
		// used to determine when to dismiss the board
        private bool closeOnModify=true;

		public void Summon()
		{
			playAnimation(false);
		}
		
		public void Dismiss()
		{
			playAnimation(true);
		}
	
		public void animIntroFinished()
		{
			Summon();	
		}
		
		public void animServeStart()
		{
			
		}
		
		public void onModification(Model _model)
		{
			_onModification(_model);
		}
		
		private void playAnimation(bool reverse)
		{
			// Reversing sets the speed to -1 and starts from the clip's end, so it plays back to
			// the start.
			animation["summon_board"].speed = reverse? -1 : 1;
			animation["summon_board"].time = reverse? 
				animation["summon_board"].length : 0;
			
			animation.Play("summon_board", PlayMode.StopAll);
		}

		private void _onModification(Model model)
		{
			if(closeOnModify && model.preppedBundles.Count == 0)
			{
				closeOnModify = false;
				
				Dismiss();
			}
		}
	}
}
