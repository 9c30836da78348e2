using UnityEngine;

/// <summary>
/// Plays the monster's sounds by index through the object's AudioSource.
/// </summary>
[System.Serializable]
public class Effect_Sound : MonoBehaviour {
	public AudioClip[] sound_clips;
	
	public virtual void Effect_Sound_Play(int index, bool loop) {
		audio.clip = sound_clips[index];
		audio.loop = loop;
		audio.Play();
	}
	
	/// <summary>
	/// Starts the sound only while nothing is playing, so a repeated call does not cut it off.
	/// </summary>
	public virtual void Effect_Sound_Play_isPlaying(int index, bool loop) {
		if (!audio.isPlaying)
			Effect_Sound_Play(index, loop);
	}
	
	public virtual void Effect_Sound_Stop() {
		audio.Stop();
	}
}
