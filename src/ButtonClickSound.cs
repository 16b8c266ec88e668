using UnityEngine;

public class ButtonClickSound : MonoBehaviour {

    public AudioClip clipButtonClick;
    AudioSource audiosrcButtonClick;

	// method for adding audiosource, clip control
	public AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol)
	{
		// Each call adds a new AudioSource to the object; none are removed here.
		AudioSource newAudio = gameObject.AddComponent<AudioSource>();
		newAudio.clip = clip;
		newAudio.loop = loop;
		newAudio.playOnAwake = playAwake;
		newAudio.volume = vol;
		return newAudio;
	}

    public void ButtonClick() {
        // Plays only when sound effects are enabled, at 60% volume without looping.
        if(GameData.playEffectAudio) {
            // One source is added on the first click and played again on later ones.
            if (audiosrcButtonClick == null) audiosrcButtonClick = AddAudio(clipButtonClick, false, false, 0.6f);
            audiosrcButtonClick.Play();
        }
    }

}
