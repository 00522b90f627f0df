// Replacement for the AudioController asset: plays named audio items through the engine stand-in's audio.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	// No clips are shipped, so an item lasts one second.
	const float ItemLength = 1f;

	class Item
	{
		public string name;
		public float volume, start;
		public bool music, started;
	}

	static AudioController instance;
	List<Item> items = new List<Item>();
	bool musicEnabled = true;

	static AudioController Instance
	{
		get
		{
			if (!instance)
			{
				instance = new GameObject("AudioController").AddComponent<AudioController>();
				instance.gameObject.AddComponent<AudioSource>();
			}
			return instance;
		}
	}

	public static void Play(string audioID) { Play(audioID, 1f); }
	public static void Play(string audioID, float volume) { Add(audioID, volume, 0, false); }
	/// <summary>
	/// Here, as in PlayMusic, worldPosition, parentObj and startTime are ignored; the toolkit's
	/// AudioController places the sound at that position, parented to parentObj, and starts it
	/// startTime into the clip.
	/// </summary>
	public static void Play(string audioID, Vector3 worldPosition, Transform parentObj, float volume, float delay, float startTime) { Add(audioID, volume, delay, false); }
	public static void PlayMusic(string audioID, Vector3 worldPosition, Transform parentObj, float volume, float delay, float startTime) { Add(audioID, volume, delay, true); }

	public static bool IsPlaying(string audioID)
	{
		return Instance.items.Exists(i => i.name == audioID && i.started && Time.realtimeSinceStartup < i.start + ItemLength);
	}

	public static void EnableMusic(bool enabled)
	{
		Instance.musicEnabled = enabled;
		if (!enabled) Instance.items.RemoveAll(i => i.music);
	}

	static void Add(string audioID, float volume, float delay, bool music)
	{
		Instance.items.Add(new Item { name = audioID, volume = volume, start = Time.realtimeSinceStartup + delay, music = music });
		Instance.Update();
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		items.RemoveAll(i => i.started && now >= i.start + ItemLength);
		foreach (Item item in items.FindAll(i => !i.started && now >= i.start))
		{
			item.started = true;
			if (item.music && !musicEnabled)
			{
				items.Remove(item);
				continue;
			}
			var clip = new AudioClip();
			clip.name = item.name;
			audio.PlayOneShot(clip, item.volume);
		}
	}
}
