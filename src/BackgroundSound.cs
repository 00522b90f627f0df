/*
 * On Start, plays the named clip through AudioController, as music or as a plain sound, at a fixed
 * point with the configured delay; an empty name plays nothing.
 */
using UnityEngine;

public class BackgroundSound : MonoBehaviour {
    public string backgroundSoundName = string.Empty;
    public float delay = 0;
    public bool IsMusic = true;

	// Use this for initialization
	void Start () {
        if (backgroundSoundName != string.Empty)
        {
            if (IsMusic)
                AudioController.PlayMusic(backgroundSoundName, new Vector3(0f, 12, 0f), null, 1f,delay,0);
            else
                AudioController.Play(backgroundSoundName, new Vector3(0f, 12, 0f), null, 1f, delay, 0);
        }

    }
	
}
