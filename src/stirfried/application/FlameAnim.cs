/*
 * Shows and plays the flame object's particle system, then plays the FlameUp sound 0.8 seconds
 * later. Nothing happens when the flame has no ParticleSystem.
 */
using UnityEngine;
using jargon.stirfried;

namespace jargon.stirfried.application
{
	public class FlameAnim : MonoBehaviour 
	{
		public GameObject flame;
		
		public void PlayFlameAnim()
		{
			playFlameAnim();
		}
		
		// ----------------------------------------------
		// Private
		
		void playFlameAnim()
		{
			ParticleSystem ps = flame.GetComponent<ParticleSystem>();
			if (ps != null)
			{
				flame.SetActive(true);
				ps.Play();
				
				Invoke("playFlameSound", 0.8f);
			}
		}
		
		void playFlameSound()
		{
			SoundManager.instance.playSoundEffect(SoundManager.SoundEffect.FlameUp);
		}

	}
}
