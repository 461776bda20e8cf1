/*
 * Routes sound and music requests through one shared instance to audio sources held in the scene.
 * An effect request is dropped when Model.instance.soundOn is false. Otherwise one clip is picked
 * at random from the SoundEffects array for that effect and played once, by default on the object
 * carrying SoundEffects. A scene change stops running effects and, when music is on, switches
 * BackgroundMusic to the loop stored at that scene's position in its array. Frying clips for
 * ingredients are drawn the same random way from arrays kept per ingredient group.
 */
using System;
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.application;

namespace jargon.stirfried {
	public class SoundManager {
		/// <summary>
		/// Created eagerly; every caller reaches sound through this field.
		/// </summary>
		public static readonly SoundManager instance = new SoundManager();
		
#region SoundEffects
		/// <summary>
		/// Keys for the clip arrays in SoundEffects. TossSound has no array, and TimelineEvent also
		/// uses it as a marker meaning "play nothing".
		/// </summary>
		public enum SoundEffect {
			TossSound,
			StirSound,
			ChopSound,
			GrindSound,
			PourSound,
			CrackSound,
			StoveLightSound,
			PageTurn,
			ResultBad,
			FlameUp,
			AdScene,
			Payoff,
			Airplane,
			ResultOK,
			ResultGood,
			ResultPerfect,
			ResultCombo,
			LevelUp
		}
		
		/// <summary>
		/// Plays at full volume on the SoundEffects object.
		/// </summary>
		public void playSoundEffect(SoundEffect soundeffect) {
			_playSoundEffect(soundeffect, 1f, SoundEffects.instance.gameObject );
		}
		
		public void playSoundEffect(SoundEffect soundeffect, float volumeScale) {
			_playSoundEffect(soundeffect, volumeScale, SoundEffects.instance.gameObject );
		}
		
		/// <summary>
		/// Plays on another object's audio source; nothing plays if that object has no audio
		/// component.
		/// </summary>
		public void playSoundEffect(SoundEffect soundeffect, float volumeScale, GameObject go) {
			_playSoundEffect(soundeffect, volumeScale, go);
		}
		#endregion
		
		#region Hooks
		/// <summary>
		/// May return null, so callers must handle a missing clip.
		/// </summary>
		public AudioClip getIngredientFryingSound(Ingredient ingredient) {
			return frySound(ingredient);
		}
		
		public void SceneChange(Model.Scenes next) {
			_SceneChange(next);
		}
		
		public void setSound(bool on) {
			_setSound(on);
		}
		
		public void setMusic(bool on) {
			_setMusic(on);
		}
		#endregion
		
		/// <summary>
		/// Picks a random clip for the ingredient's group. A group without an array, an empty array
		/// and any exception (which is logged) all give null.
		/// </summary>
		private AudioClip frySound(Ingredient ingredient) {
			try {
				AudioClip[] set = null;
				
				switch( ingredient.group ) {
				case Ingredient.Group.Vegetable:
					set = SoundEffects.instance.vegetableclips;
					break;
				case Ingredient.Group.Protein:
					set = SoundEffects.instance.proteinclips;
					break;
				case Ingredient.Group.Root:
					set = SoundEffects.instance.rootclips;
					break;
				case Ingredient.Group.Grain:
					set = SoundEffects.instance.grainclips;
					break;
				case Ingredient.Group.Seasoning:
					set = SoundEffects.instance.seasoningclips;
					break;
				default:
					break;
				}
				
				if( set != null && set.Length > 0 ) {
					// Integer Random.Range excludes the maximum, so with 3 clips the index is 0, 1
					// or 2.
					int index = UnityEngine.Random.Range( 0, set.Length );
					return set[index];
				}
			} catch(Exception e) { Debug.Log(e); }
			
			return null;
		}
		
		/// <summary>
		/// The sound flag is checked first, so muted effects cost nothing; the audio component
		/// check covers objects that have none.
		/// </summary>
		private void _playSoundEffect(SoundEffect soundeffect, float volumeScale, GameObject go ) {
			if( !Model.instance.soundOn )
				return;
			
			if( go.audio != null ) {
				AudioClip[] set = null;
				
				switch( soundeffect ) {
				case SoundEffect.TossSound:
					break;
				case SoundEffect.StirSound:
					set = SoundEffects.instance.stirringclips;
					break;
				case SoundEffect.ChopSound:
					set = SoundEffects.instance.choppingclips;
					break;
				case SoundEffect.GrindSound:
					set = SoundEffects.instance.grindingclips;
					break;
				case SoundEffect.CrackSound:
					set = SoundEffects.instance.crackingclips;
					break;
				case SoundEffect.PourSound:
					set = SoundEffects.instance.pouringclips;
					break;
				case SoundEffect.StoveLightSound:
					set = SoundEffects.instance.stovelightclips;
					break;
				case SoundEffect.PageTurn:
					set = SoundEffects.instance.pageturnclips;
					break;
				case SoundEffect.FlameUp:
					set = SoundEffects.instance.flameclips;
					break;
				case SoundEffect.AdScene:
					set = SoundEffects.instance.adSceneclips;
					break;
				case SoundEffect.ResultBad:
					set = SoundEffects.instance.resultBadclips;
					break;
				case SoundEffect.Payoff:
					set = SoundEffects.instance.payoffclips;
					break;
				case SoundEffect.Airplane:
					set = SoundEffects.instance.airplaneclips;
					break;
				case SoundEffect.ResultOK:
					set = SoundEffects.instance.resultOKclips;
					break;
				case SoundEffect.ResultGood:
					set = SoundEffects.instance.resultGoodclips;
					break;
				case SoundEffect.ResultPerfect:
					set = SoundEffects.instance.resultPerfectclips;
					break;
				case SoundEffect.ResultCombo:
					set = SoundEffects.instance.resultComboclips;
					break;
				case SoundEffect.LevelUp:
					set = SoundEffects.instance.levelupclips;
					break;
				default:
					break;
				}
				
				if( set != null && set.Length > 0 ) {
					int index = UnityEngine.Random.Range( 0, set.Length );
					// PlayOneShot layers the clip over anything already playing on the source
					// instead of replacing its clip.
					go.audio.loop = false;
					go.audio.PlayOneShot( set[index], volumeScale );
				}
			}
		}
		
		private void _SceneChange(Model.Scenes next) {
			// Effects are stopped even when music is off, so no effect carries across a scene
			// change.
			SoundEffects.instance.StopAll();
			
			if( !Model.instance.musicOn )
				return;
			
			startMusic(next);
		}
		
		private void startMusic(Model.Scenes scene) {
			// The scene's enum ordinal indexes backgroundLoops, so the array must keep the same
			// order as Model.Scenes. A scene past the end of the array leaves the music untouched.
			int index = (int)scene;
			AudioClip[] clips = BackgroundMusic.instance.backgroundLoops;
			if( clips != null && clips.Length > index ) {
				AudioClip clip = clips[index];
				BackgroundMusic.instance.changeClip( clip );
			}
		}
		
		private void _setSound(bool on) {
			// Turning sound on needs no step here because each play request checks
			// Model.instance.soundOn.
			if( !on ) {
				SoundEffects.instance.StopAll();
			}
		}
		
		private void _setMusic(bool on) {
			if( on ) {
				// Restarts the loop for whichever scene is current at this moment.
				startMusic( Model.instance.currentScene );
			} else {
				BackgroundMusic.instance.changeClip( null );
			}
		}
	}
}
