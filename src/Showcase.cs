/*
 * Lets the player step through the audioClips list with Next and Back buttons that wrap around,
 * and plays the selected clip on this object's AudioSource.
 */
using UnityEngine;

public class Showcase : MonoBehaviour {
	public AudioClip[] audioClips; 
	public int MaxSounds, Sound;
	// Use this for initialization
	void Start () {
		MaxSounds = audioClips.Length; //사운드 클립에 있는 사운드 파일의 총 숫자를 MaxSounds 변수에 저장된다.
		Sound = 1;
	
	}


void OnGUI()
	{
		if (GUI.Button(new Rect(Screen.width-60, Screen.height-40, 50, 30), "Next"))
		{
			if (Sound == MaxSounds)
			{
				Sound = 1;
			}
			else
			{
				Sound = Sound + 1;
			}
		}

		if (GUI.Button(new Rect(10, Screen.height-40, 50, 30), "Back"))
		{
			if (Sound == 1)
			{
				Sound = MaxSounds;
			}
			else
			{
				Sound = Sound -1;
			}
		}

		if (GUI.Button(new Rect(Screen.width/2-25, Screen.height/2-30, 50, 30), "Play"))
		{
			// Sound counts from 1 for the label, so index Sound-1 picks the clip.
			audio.clip = audioClips[Sound-1];
			audio.Play();
		}
	GUI.Label(new Rect(Screen.width/2-25, Screen.height/2+10, 100, 20), "Sound: "+Sound);
	}
}
