/*
 * Keeps one music player alive across scene loads and swaps its clip with a fade-out. changeClip
 * only queues a clip. Each Update then lowers the volume until it is silent, and starts the queued
 * clip at full volume.
 */
using UnityEngine;

namespace jargon.stirfried {
	public class BackgroundMusic : MonoBehaviour {
		
		public static BackgroundMusic instance;
		
		public AudioClip[] backgroundLoops;
		private AudioClip pending;
		
		private void Awake()
		{
			_Awake();
		}
		
		private void Update()
		{
			_Update();
		}
		
		public void changeClip(AudioClip clip)
		{
			_changeClip(clip);
		}
		
		private void _Awake()
		{
			// The first instance survives scene loads, and any later copy destroys its own
			// GameObject.
			if(instance==null)
			{
				DontDestroyOnLoad(gameObject);
				instance=this;
			}
			else if(instance != this)
			{
				Destroy(gameObject);
			}
		}
		
		private void _Update()
		{
			if(pending != null)
			{
				// At 0.05 per frame, a full-volume clip fades out in 20 frames. A stopped source
				// switches at once.
				if(audio.isPlaying && audio.volume > 0f)
				{
					audio.volume-=0.05f;
				}
				else
				{
					audio.clip = pending;
					pending = null;
					audio.volume = 1f;
					audio.Play();
				}
			}
		}
		
		private void _changeClip(AudioClip clip)
		{
			if(clip == null)
			{
				audio.Stop();
				pending = null;
				return;
			}
			
			// Asking for the clip that is already playing queues nothing, so it keeps running
			// without a restart.
			if(!audio.isPlaying || audio.clip != clip)
				pending = clip;
		}
	}
}
