/*
 * Shows tutorial pages as full-screen buttons, where each click advances one page and a click on
 * the last page loads scene 1 and reloads saved state. Start fills the page list from the three
 * public textures, in that order.
 */
using System.Collections;
using System;
using System.Xml.Serialization;
using System.Timers;
using UnityEngine;

public class Tutorial : MonoBehaviour {
	
	// Private variables
	public Texture Tutorial01Texture;
	public Texture Tutorial02Texture;
	public Texture Tutorial03Texture;
	private GUIStyle buttonStyle;
	private ArrayList tutorialTextures = new ArrayList();
	/// <summary>
	/// This index always stays below Count, because a click on the last page loads a level instead
	/// of advancing.
	/// </summary>
	private int currentTutorialPage=0;
	
	// Use this for initialization
	void Start () {
		// Initialize the private variables
		buttonStyle = new GUIStyle();
		buttonStyle.fixedHeight = 0;
		buttonStyle.fixedWidth = 0;
		buttonStyle.stretchHeight = true;
		buttonStyle.stretchWidth = true;
		buttonStyle.border = new RectOffset(0,0,0,0);
		buttonStyle.overflow = new RectOffset(5, 5, 5, 5);
		buttonStyle.padding = new RectOffset(0,0,0,0);
		
		tutorialTextures.Add(Tutorial01Texture);
		tutorialTextures.Add(Tutorial02Texture);
		tutorialTextures.Add(Tutorial03Texture);
	}
	
	public void OnGUI()
	{
		if(GUI.Button(new Rect(0,0,Screen.width, Screen.height),(Texture)tutorialTextures[currentTutorialPage]))
		{
			// The third click loads scene 1, and the last page stays shown until it loads.
			if(currentTutorialPage + 1 >= tutorialTextures.Count)
			{
				LoadGameLevel(1);
			}
			else
			{
				currentTutorialPage++;
			}
		}
	}
		
	private void LoadGameLevel(int index)
	{ 
		Global.LevelComplete = false;
		Application.LoadLevel(index);

		StateManager.Instance.Load();
	}
}
