using UnityEngine;

/// <summary>
/// Frames-per-second display on the main camera, enabled by super hero mode.
/// </summary>
public class FPS_DragonFrenzy : MonoBehaviour
{
	private int frames = 0;
	private float intervalStart = 0;
	private float fps = 0;

	// Start runs when super hero mode first enables the display.
	void Start()
	{
		intervalStart = Time.realtimeSinceStartup;
	}

	void Update()
	{
		// Real time, so the rate still shows while the game is paused.
		float elapsed = Time.realtimeSinceStartup - intervalStart;
		if (elapsed >= 0.5f)
		{
			fps = frames / elapsed;
			frames = 0;
			intervalStart = Time.realtimeSinceStartup;
		}
		frames++;
	}

	void OnGUI()
	{
		GUI.Label(new Rect(10, 10, 120, 25), "FPS: " + Mathf.Round(fps));
	}
}
