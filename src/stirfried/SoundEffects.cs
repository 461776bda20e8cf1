/*
 * Keeps one lasting holder of audio clip arrays, grouped by cooking action, ingredient kind,
 * result grade and scene event. It can also stop whatever its own audio source is playing. The
 * first instance to wake survives scene loads and becomes the static instance.
 */
using UnityEngine;

namespace jargon.stirfried
{
	public class SoundEffects : MonoBehaviour {
		public static SoundEffects	instance;	
		public AudioClip []		tossingclips;
		public AudioClip []		stirringclips;
		public AudioClip []		choppingclips;
		public AudioClip []		grindingclips;
		public AudioClip []		pouringclips;
		public AudioClip []		crackingclips;
		
		
		public AudioClip []		vegetableclips;
		public AudioClip []		proteinclips;
		public AudioClip []		rootclips;
		public AudioClip []		grainclips;
		public AudioClip []		seasoningclips;
		
		public AudioClip []		stovelightclips;
		public AudioClip []		pageturnclips;
		
		public AudioClip []		resultBadclips;
		public AudioClip []		resultOKclips;
		public AudioClip []		resultGoodclips;
		public AudioClip []		resultPerfectclips;
		public AudioClip []		resultComboclips;
		
		public AudioClip []		payoffclips;
		public AudioClip []		flameclips;

		public AudioClip []		adSceneclips;
		public AudioClip []		airplaneclips;

		public AudioClip []		levelupclips;
		void Awake() {
			_Awake();
		}
		
		public void StopAll() {
			_StopAll();
		}
		
		private void _Awake() {
			// The first copy marks itself to outlive scene loads. A copy that wakes later, for
			// example from a reloaded scene, destroys its whole game object, so one set of clips
			// remains.
			if(instance == null) {
				DontDestroyOnLoad(gameObject);
				instance = this;
			}
			else if(instance != this) {
				Destroy(gameObject);
			}
		}
		
		private void _StopAll() {
			// Clearing the clip and the loop flag after stopping leaves the source idle until a
			// new clip is assigned.
			audio.Stop();
			audio.clip = null;
			audio.loop = false;
		}
	}
}
