using System.Collections;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

/// <summary>
/// Holds a screen rect, a from/to value pair and the name of an update callback, grouped so they
/// can be passed around as one object.
/// </summary>
public class StarStateParms
{
	public UnityEngine.Rect rect {get;set;}
	public float from {get;set;}
	public float to {get;set;}
	public string updateFunc {get;set;}
}

/// <summary>
/// Immediate-mode menu. OnGUI calls whichever screen method currentGUIMethod points at. Each screen
/// moves on by assigning a different method.
/// </summary>
public class MainMenu : MonoBehaviour {
	public GUISkin guiSkin;
	
	// Private variables
	private int currentLevel=1;
	private System.Collections.ArrayList levelTextures = new System.Collections.ArrayList();
	private System.Collections.ArrayList tutorialTextures = new System.Collections.ArrayList();
	private int currentTutorialPage=0;
	
	public int levelToLoad =1;
	
	private bool showCredits = false;
	private GUIStyle buttonStyle;
	
	private delegate void GUIMethod();
	/// <summary>
	/// OnGUI invokes this with no null check, so Start must assign it before the first GUI pass.
	/// </summary>
	private GUIMethod currentGUIMethod = null;

	int _creditsHeight = 0;
	int _creditsWidth = 0;

	int _creditInnerTop = 0;
	int _creditInnerLeft = 0;
		
	int menuFirstLevelIndex = 0;

	private int playButtonFadeDirection=0;
	
	/// <summary>
	/// Texture cache keyed by name, with a "2x" suffix on retina. It is cleared before every level
	/// load.
	/// </summary>
	private Dictionary< string, Texture > _textures = new Dictionary< string, Texture >();

	private int _optionsMode = 0;
	
	private Vector2 scrollViewVector = Vector2.zero;

	// system Timer uses millisecond
	System.Timers.Timer AlvotroSplashTimer = new System.Timers.Timer( 2500 );
	
	private float playButtonFadeAlpha=1f;
	
	// Use this for initialization
	void Start () {
		// OnGUI runs once per GUI event, not once per frame, so per-call steps like the
		// play-button fade run faster than this rate suggests.
		Application.targetFrameRate = 20;
		
		// Initialize the private variables
		buttonStyle = new GUIStyle();
		buttonStyle.fixedHeight = 0;
		buttonStyle.fixedWidth = 0;
		buttonStyle.stretchHeight = true;
		buttonStyle.stretchWidth = true;
		buttonStyle.border = new RectOffset(0,0,0,0);
		// No border or padding; the image is drawn 5 px past the rect on every side.
		buttonStyle.overflow = new RectOffset(5, 5, 5, 5);
		buttonStyle.padding = new RectOffset(0,0,0,0);
				
		// Assign the current GUIMethod
		currentGUIMethod = AlvotroSplashGUI;
		
		AlvotroSplashTimer.Elapsed += 			
			delegate ( System.Object sender, ElapsedEventArgs e ) {
				// AutoReset defaults to true, so without this stop the handler would fire again
				// every 2.5 s.
				AlvotroSplashTimer.Stop();				
				// Assign the current GUIMethod
				currentGUIMethod = MainMenuGUI;
		};
		
		AudioController.Play( "CylonAlvotro" );
		AlvotroSplashTimer.Start();
	}
	
	public void AlvotroSplashGUI()
	{
		// Centres a 640x150 image. For example, on 1024x768 the rect starts at (192, 309).
		GUI.DrawTexture( new Rect(Screen.width/2 - (640/2), Screen.height/2 - (150/2), 640F,  150F), GetTexture( "AlvoTroLabs-600x150" ) );
	}
	
	// Function for the Main Menu GUI
	public void MainMenuGUI()
	{	
		// Garbage collect
		MemoryManager memManager = new MemoryManager();
		// This method runs on every GUI event while the menu shows, so the dump and the state load
		// below repeat on each call.
		memManager.DumpAll();
	
		// Load in the state again
		StateManager.Instance.Load();
		// Refreshes progress from saved state, so the level grid's lock check sees the latest
		// highest level.
		Global.MaxAchievedLevel = StateManager.Instance.HighestLevelAchieved;
		
		GUI.skin = guiSkin;
		
		GUIStyle skinButtonStyle = GUI.skin.GetStyle("button");
		
		// Set up the window
		Rect winRect = new Rect(0, 0, Screen.width, Screen.height);
		
		int numColumns = 6;
		int numRows = 4;
		
		// Screen.width / 8 is integer division before the float conversion. For example, 1030
		// gives 128, not 128.75.
		float cellWidth = Screen.width / (numColumns + 2);
		float cellHeight = Screen.height / (numRows + 2);

		float textLeftOffset = cellWidth / 4;
		float textTopOffset = cellWidth / 4;

		// We have to do the main menu with images instead of labels as originally
		// designed since we have to have specific fonts used. Load the main menu
		// background first since that will fill up the screen
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height), GetTexture( "MainMenu1" ), ScaleMode.ScaleAndCrop, true );

		if( !showCredits )
		{
			//Help
			if( GUI.Button( new Rect( Screen.width * 0.65f, Screen.height - ( Screen.height * 0.35f + textTopOffset ), cellWidth, cellHeight ), GetTexture( "Help" ), buttonStyle ) )
			{
				AudioController.Play( "Menu" );
				// Not through LoadingMenuGUI, whose helper would load levelToLoad in this frame instead.
				LoadGameLevel( "Tutorial" );
			}
			//Credit
			if( GUI.Button( new Rect( Screen.width * 0.66f + cellWidth, Screen.height - ( Screen.height * 0.35f + textTopOffset ), cellWidth, cellHeight ), GetTexture( "info" ), buttonStyle ) )
			{
				AudioController.Play( "Menu" );
				currentGUIMethod = CreditsWindow;
			}
			//Setting
			if( GUI.Button( new Rect( Screen.width * 0.10f + cellWidth, Screen.height - ( Screen.height * 0.35f + textTopOffset ), cellWidth, cellHeight ), GetTexture( "Gear" ), buttonStyle ) )
			{
				AudioController.Play( "Menu" );
				// Mode 1 makes the difficulty screen return to the main menu. Mode 0 makes it
				// continue to level selection.
				_optionsMode = 1;
				currentGUIMethod = OptionsWindow;
			}
	
			// Alpha bounces between 0.5 and 1 in steps of 0.005, so each half-cycle takes 100
			// calls. Direction 0 means fading out.
			if( playButtonFadeAlpha >= 1 )
				playButtonFadeDirection = 0;
			if( playButtonFadeAlpha <= 0.5f )
				playButtonFadeDirection = 1;
	
			if( playButtonFadeDirection == 0 )
				playButtonFadeAlpha -= 0.005f;
			else
				playButtonFadeAlpha += 0.005f;
	
			// Create a play now button
			GUI.color = new Color(1F, 1F, 1F, playButtonFadeAlpha);
			float PlayButton_width = cellWidth * 1f;
			float PlayButton_height = cellHeight * 1.1f;
			// The left edge is centre minus 0.4 of the width, so the button sits slightly right of
			// centre. On 1024x768: 460.8, 405.3, 128 x 140.8.
			Rect playButton = new Rect(winRect.width / 2 - PlayButton_width / 2.5f, winRect.height / 2 + cellHeight / 6, PlayButton_width, PlayButton_height);
			GUI.DrawTexture( playButton, GetTexture( "Play" ) );		

			// Check to see if play button has been pressed
			if(GUI.Button(playButton, string.Empty, buttonStyle))
			{
				AudioController.Play("Menu");
				// The first Play goes through difficulty selection. Picking a difficulty sets this
				// flag to 1, and later presses skip straight to levels.
				if( StateManager.Instance.DifficultyLevelWindowVisited == 0 )
				{
					_optionsMode = 0;
					currentGUIMethod = OptionsWindow;
				}
				else
				{
					currentGUIMethod = PickLevelMenuGUI;
				}
			}				
		}		
	}

	/// <summary>
	/// GetField(string) finds public instance fields only. It returns null when there is no such
	/// field, and throws if inObj is null.
	/// </summary>
	private object GetField( object inObj, string fieldName )
	{
		object retValue = null;
		
		System.Reflection.FieldInfo fieldInfo = inObj.GetType().GetField( fieldName );

		if( fieldInfo != null )
		{
			retValue = fieldInfo.GetValue( inObj );
		}

		return retValue;
	}

	public void ClearDictionary()
	{ 
		_textures.Clear();
	}

	private Texture GetTextureFromDictionary( string textureName )
	{
		if( _textures.ContainsKey( textureName ) )
		{ 
			return _textures[textureName];
		}

		return null;
	}

	/// <summary>
	/// Checks the cache first. On retina the cache key has a "2x" suffix, but Resources.Load uses
	/// the plain name. Returns null when the resource is missing.
	/// </summary>
	private Texture GetTexture( string textureName )
	{
		Texture retValue = null;
		
		if( Global.IsRetina() )
		{
			// Check to see if the texture already exists
			string retinaTextureName = textureName + "2x";
			Texture valueFromDictionary = GetTextureFromDictionary( retinaTextureName );

			if( valueFromDictionary != null )
			{ 
				return valueFromDictionary;
			}

			// Load in the texture
			Texture textureMeshRetina = (Texture)Resources.Load( textureName );

			if( textureMeshRetina != null )
			{
				// We found a texture, return it
				retValue = textureMeshRetina;
			}
		}
		else
		{
			// Check to see if the texture already exists
			Texture valueFromDictionary = GetTextureFromDictionary( textureName );

			if( valueFromDictionary != null )
			{ 
				return valueFromDictionary;
			}

			// Load in the non-retina texture
			retValue = (Texture)Resources.Load( textureName );
		}

		return retValue;
	}
	
	/// <summary>
	/// Like GetTexture, but it reads a public field of this object named textureName, or
	/// textureName + "2x" on retina. The retina path does not fall back to the plain name.
	/// </summary>
	private Texture GetTextureByProperty( string textureName )
	{
		Texture retValue = null;
		
		if( Global.IsRetina() )
		{
			// Check to see if the texture already exists
			string retinaTextureName = textureName + "2x";
			Texture valueFromDictionary = GetTextureFromDictionary( retinaTextureName );

			if( valueFromDictionary != null )
			{ 
				return valueFromDictionary;
			}

			// Load in the retina texture
			Texture textureMeshRetina = (Texture)GetField( this, retinaTextureName );

			if( textureMeshRetina != null )
			{
				// We found a retina texture, return it
				retValue = textureMeshRetina;
			}
		}
		else
		{
			// Check to see if the texture already exists
			Texture valueFromDictionary = GetTextureFromDictionary( textureName );

			if( valueFromDictionary != null )
			{ 
				return valueFromDictionary;
			}

			// Load in the non-retina texture
			retValue = (Texture)GetField( this, textureName );
		}

		return retValue;
	}
	
	/// <summary>
	/// On retina the requested style is replaced by "LegendaryText2x" whatever was passed.
	/// </summary>
	private void WriteText( string text, string style )
	{
		if( Global.IsRetina() )
		{
			style = "LegendaryText2x";
		}

		GUILayout.Label( text, style );
	}
	
	// Function for the Loading GUI
	public void LoadingMenuGUI()
	{	
		GUI.skin = guiSkin;

		// We have to do the main menu with images instead of labels as originally
		// designed since we have to have specific fonts used. Load the main menu
		// background first since that will fill up the screen
		GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height), GetTexture( "MainMenu2" ), ScaleMode.ScaleAndCrop, true);	
		
		// Pauses time-based updates while loading. LoadGameLevel sets the scale back to 1.
		Time.timeScale = 0;
		
		int x = Screen.width/20;
		int y = Screen.height/5;
		// Height is screen minus 3y, which is 40% of the screen. On 1024x768: (51, 153, 922 x
		// 307).
		Rect winRect = new Rect(x, y,  Screen.width-(x*2),   Screen.height-(y*3));
		
		GUI.Window( 0, winRect, LoadingMenuGUIHelper, string.Empty );
	}
	
	public void LoadingMenuGUIHelper( int windowID )
	{	
		int x = Screen.width/20;
		int y = Screen.height/4;
		
		// Uses height/4, unlike the caller, but only the width is used here, for the spikes.
		Rect winRect = new Rect(x, y,  Screen.width-(x*2),   Screen.height-(y*3));
		
		// Add spikes on the top and bottom of the screen
		AddSpikes( winRect.width );
		
		SetDefaultTextColor();

		GUILayout.BeginVertical();

		WriteText( "Loading...", "LegendaryText" );
		
		GUILayout.EndVertical();
		
		// This helper runs on every GUI event, so each call starts another coroutine. Code before
		// the first yield runs inside StartCoroutine, so the level load is not delayed by the
		// wait.
		StartCoroutine(LoadingGameMenuCoroutine());
	
	}
	
	IEnumerator LoadingGameMenuCoroutine()
	{
		LoadGameLevel(levelToLoad);
	   	yield return new WaitForSeconds(1);
	}
	
	// Function for the Tutorial GUI
	public void TutorialGUI()
	{	
		// The page must stay below tutorialTextures.Count. After the last page the index equals
		// Count, so the screen is switched in the same click.
		Texture tutorialTexture = (Texture)tutorialTextures[currentTutorialPage];
		
		// Set up the window
		int winLeft = 0;
		int winTop = 0;
		int winWidth = Screen.width;
		int winHeight = Screen.height;
			
		// Create a tutorial page button
		if(GUI.Button(new Rect(winLeft, winTop, winWidth, winHeight), (Texture)tutorialTextures[currentTutorialPage] , buttonStyle))
		{
			currentTutorialPage++;
			if(currentTutorialPage >= tutorialTextures.Count)
			{
				levelToLoad=1;
				currentGUIMethod = LoadingMenuGUI;
			}
		}
		
	}
	
	/// <summary>
	/// The texture cache is cleared, and unused assets are freed and collected on both sides of the
	/// load request. Only this overload records Global.CurrentLevel.
	/// </summary>
	private void LoadGameLevel(int index)
	{
		// Clear out the dictionary of loaded textures
		ClearDictionary();
		
		// Cleanup Resources
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		Global.LevelComplete = false;
		Application.LoadLevel(index);
		
		// Cleanup Resources
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		Global.CurrentLevel = index;
		
		// Undoes the timeScale = 0 set by the loading screen.
		Time.timeScale = 1;
	}
	
	private void LoadGameLevel(string levelName)
	{
		// Clear out the dictionary of loaded textures
		ClearDictionary();
		
		// Cleanup Resources
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		Global.LevelComplete = false;
		Application.LoadLevel(levelName);
		
		// Cleanup Resources
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
				
		Time.timeScale = 1;
	}
	
	// Function for the Pick Level GUI
	public void PickLevelMenuGUI()
	{	
		// Draw the background texture
		GUI.skin = guiSkin;
		
		int x = Screen.width/25;
		int y = 0;
		
		Rect winRect = new Rect(x, y, Screen.width-(x*2), Screen.height+(y*2));
		
		GUI.Window( 0, winRect, PickLevelMenuGUIHelper, string.Empty );
	}

	/// <summary>
	/// 30 number textures are listed, and each page shows 15 of them in a 5x3 grid, starting at
	/// menuFirstLevelIndex.
	/// </summary>
	public void PickLevelMenuGUIHelper( int windowID )
	{	
		GUI.skin = guiSkin;
		
		ArrayList guiTextureList = new ArrayList();
		
			guiTextureList.Add( GetTexture( "01" ) );
			guiTextureList.Add( GetTexture( "02" ) );
			guiTextureList.Add( GetTexture( "03" ) );
			guiTextureList.Add( GetTexture( "04" ) );
			guiTextureList.Add( GetTexture( "05" ) );
			guiTextureList.Add( GetTexture( "06" ) );
			guiTextureList.Add( GetTexture( "07" ) );
			guiTextureList.Add( GetTexture( "08" ) );
			guiTextureList.Add( GetTexture( "09" ) );
			guiTextureList.Add( GetTexture( "10" ) );
			guiTextureList.Add( GetTexture( "11" ) );
			guiTextureList.Add( GetTexture( "12" ) );
			guiTextureList.Add( GetTexture( "13" ) );
			guiTextureList.Add( GetTexture( "14" ) );
			guiTextureList.Add( GetTexture( "15" ) );
			guiTextureList.Add( GetTexture( "16" ) );		   
			guiTextureList.Add( GetTexture( "17" ) );
			guiTextureList.Add( GetTexture( "18" ) );
			guiTextureList.Add( GetTexture( "19" ) );
			guiTextureList.Add( GetTexture( "20" ) );
			guiTextureList.Add( GetTexture( "21" ) );
			guiTextureList.Add( GetTexture( "22" ) );
			guiTextureList.Add( GetTexture( "23" ) );
			guiTextureList.Add( GetTexture( "24" ) );
			guiTextureList.Add( GetTexture( "25" ) );
			guiTextureList.Add( GetTexture( "26" ) );
			guiTextureList.Add( GetTexture( "27" ) );
			guiTextureList.Add( GetTexture( "28" ) );
			guiTextureList.Add( GetTexture( "29" ) );
			guiTextureList.Add( GetTexture( "30" ) );
		
		GUIStyle skinButtonStyle = GUI.skin.GetStyle("button");
		
		// Set up the window
		int x = Screen.width/25;
		int y = 0;
		
		Rect winRect = new Rect(x, y, Screen.width-(x*2), Screen.height-(y*2));
		
		// Add spikes on the top and bottom of the screen
		AddSpikes( winRect.width );
		
		int numColumns = 5;
		int numRows = 3;
		
		// For 1024x768: window 944 x 768, cell 189 x 192, button 85 x 86. Convert.ToInt32 on a
		// double rounds halves to even, so 0.5 gives 0 and 2.5 gives 2.
		int cellWidth = Convert.ToInt32( winRect.width / numColumns );
		int cellHeight = Convert.ToInt32( winRect.height / ( numRows + 1 ) );

		int width = Convert.ToInt32( cellWidth * 0.45 );
		int height = Convert.ToInt32( cellHeight * 0.45 );

		// Cells shrink after the button size is taken, so an 85 px button steps on a 158 px stride
		// (189 - 31) and 128 px rows.
		cellWidth -= Convert.ToInt32( cellWidth / 6 );
		cellHeight -= Convert.ToInt32( cellHeight / 3 );
		// Set the location of the content
		int leftMargin = Convert.ToInt32( cellWidth * 0.0015 );
		int topMargin = Mathf.CeilToInt( winRect.y ) + cellHeight;
		
		// On 1024x768 these offsets are 105 and 85.
		int offsetX = Convert.ToInt32( winRect.width / 9 );
		int offsetY = Convert.ToInt32( winRect.height / 9 );
		
		// Go through all the loaded level textures and display them in a grid
		// Go through the table
		int currentModifier = menuFirstLevelIndex;
		
		for ( int i = 0; i < numRows; i++ )
		{
			for ( int j = 0; j < numColumns; j++ )
			{
				// Zero-based. The level number is buttonIndex + 1, both for the star lookup and
				// the scene index.
				int buttonIndex = menuFirstLevelIndex + j + i * numColumns;
			
				// buttonTop comes from the row and buttonLeft from the column. Row 0, column 0
				// lands at (105, 213) on 1024x768.
				int buttonTop = i * cellHeight + topMargin + offsetY;
				int buttonLeft = j * cellWidth + leftMargin + offsetX;
				
				// Check to see if the button index matches the last level
				if( buttonIndex > Global.MaxAchievedLevel )
				{
					// We can't load any futher levels
					if( GUI.Button( new Rect( buttonLeft, buttonTop, width, height ), GetTexture( "Locked" ), buttonStyle ) )
					{
						
					}
				}
				else
				{ 
					Rect buttonSize = new Rect( buttonLeft, buttonTop, width, height );
					
					// Draw the number of stars earned in the level
					int numStarsEarned = StateManager.Instance.GetLevelStars( (buttonIndex + 1));
					
					// A star count outside 0 to 3 draws no background.
					if(  numStarsEarned == 0 )
					{
						GUI.DrawTexture(buttonSize, GetTexture( "LevelNoStars" )); 
					}
					else if( numStarsEarned == 1 )
					{
						GUI.DrawTexture(buttonSize, GetTexture( "Level1Star" )); 
					}
					else if( numStarsEarned == 2 )
					{
						GUI.DrawTexture(buttonSize, GetTexture( "Level2Stars" )); 
					}
					else if( numStarsEarned == 3 )
					{
						GUI.DrawTexture(buttonSize, GetTexture( "Level3Stars" )); 
					}

					// Create a level play button
					if(GUI.Button(buttonSize, guiTextureList[currentModifier] as Texture, buttonStyle))
					{
						AudioController.Play("Menu");
						// Passed to Application.LoadLevel as a build index.
						levelToLoad = buttonIndex + 1;
						currentGUIMethod = LoadingMenuGUI;
					}
				}
				currentModifier++;
			}
		}
		
		// On 1024x768 the arrow top is 768 - (86 + 85) = 597. Windows 320 px high or less use 70%
		// of the height instead, which is 224.
		float arrowTop =  winRect.height - ( height + offsetY );
		
		if( winRect.height <= 320 )
		{ 
			arrowTop =  (float)(winRect.height - (winRect.height*0.30));
		}

		// Create a previous arrow
		if(GUI.Button(new Rect(leftMargin + offsetX, arrowTop, width, height), GetTexture("Left"), buttonStyle))
		{
			AudioController.Play("Menu");
			
			// On the first page the arrow goes back to the main menu. Otherwise it moves back one
			// page of 15.
			if( menuFirstLevelIndex <= 0 )
			{ 
				currentGUIMethod = MainMenuGUI;
			}
			else
			{ 
				menuFirstLevelIndex -= 15;
			}
		}
		
	}

	// Function for the Settings GUI
	public void SettingsMenuGUI()
	{	
		// Set up our grid
		int numColumns = 6;
		int numRows = 4;
		
		// These will help us set-up images as buttons
		int xCellSize = Screen.width/(numColumns + 2);
		int yCellSize = Screen.height/(numRows + 2);
		
		int leftMargin = xCellSize/4;
		int topMargin = xCellSize/4;
		
		// Use the style we setup for the buttons
		GUI.skin = guiSkin;
		GUIStyle skinButtonStyle = GUI.skin.GetStyle("button");
		
		// Create a previous arrow
		if(GUI.Button(new Rect(leftMargin, Screen.height - (yCellSize + topMargin), xCellSize, yCellSize), GetTexture("Right"), buttonStyle))
		{
			AudioController.Play("Menu");
			
			currentGUIMethod = MainMenuGUI;
		}
	}
	
	/// <summary>
	/// Unity calls this once per GUI event (layout, repaint, input), so every screen method runs
	/// several times per frame.
	/// </summary>
	public void OnGUI()
	{
		// Use the skin we set-up
		GUI.skin = guiSkin;
		
		// Check to see if we want to draw the credits
		if(showCredits)
			CreditsWindow();

		// Call the gui method
		currentGUIMethod();
	}

	public void AddSpikes( float winX )
	{
		// Spike width should be 22
		float numSpikes = Mathf.Floor( winX - 152f ) / 22;
		GUILayout.BeginHorizontal();
		GUILayout.Label( string.Empty, "SpikeLeft" );

		for( float i = 0; i < numSpikes; ++i )
		{
			GUILayout.Label( string.Empty, "SpikeMid" );
		}

		GUILayout.Label( string.Empty, "SpikeRight" );
		GUILayout.EndHorizontal();
	}

	// Setup the credits gui
	public void CreditsWindow()
	{
		GUI.skin = guiSkin;

		int x = 0;
		int y = 0;

		Rect winRect = new Rect( x, y, Screen.width-(x*2), Screen.height+(y*2) );
		
		GUI.Window( 0, winRect, CreditsWindowHelper, string.Empty );
	}

	private void CreditsWindowHelper( int windowID )
	{
		int x = 0;
		int y = 0;

		Rect winRect = new Rect( x, y, Screen.width-(x*2), Screen.height+(y*2) );
		
		// Add spikes on the top and bottom of the screen
		AddSpikes( winRect.width );

		GUIStyle labelStyle = GUI.skin.GetStyle( "LegendaryText" );
		GUIContent content = new GUIContent();

		GUILayout.BeginVertical();
		GUILayout.Space( 20 );
		GUILayout.Label( "Credits", "LegendaryText" );
		WriteText( string.Empty, "Divider" );
		WriteText( "Design & Engineering", "BoldText" );
		WriteText( "Jordan Ellis", "CursedText" );
		WriteText( "Casey Brooks", "CursedText" );
		GUILayout.Space( 20 );
		WriteText( "Special Thanks", "BoldText" );
		WriteText( "Robin Hale", "CursedText" );
		WriteText( "Harbor Lane Studios", "CursedText" );
		WriteText( "Taylor Reed", "CursedText" );
		WriteText( "Bluepeak Software", "CursedText" );
		WriteText( "Greystone Software", "CursedText" );

		GUILayout.EndVertical();
		
		// Doubled to 300 x 100 on retina. The top sits at 75% of the height, which is 576 on 768.
		int buttonWidth = 150;
		int buttonHeight = 50;

		if( Global.IsRetina() )
		{ 
			buttonWidth *= 2;
			buttonHeight *= 2;
		}
		
		if( GUI.Button( new Rect( winRect.width / 2 - ( buttonWidth / 2 ), winRect.height - ( winRect.height / 4 ), buttonWidth, buttonHeight ), "Close" ) )
		{
			AudioController.Play( "Menu" );
			currentGUIMethod = MainMenuGUI;
		}
	}
	
	
	public void OptionsWindow()
	{
		GUI.skin = guiSkin;

		int maxCellRows = 10;

		// Short screens use a smaller top offset: 320/20 = 16 instead of 32. On 1024x768 the
		// window is (68, 76, 888 x 692).
		if( Screen.height <= 320 )
			maxCellRows = 20;

		int x = Screen.width/15;
		int y = Screen.height/maxCellRows;

		Rect winRect = new Rect( x, y, Screen.width-(x*2), Screen.height - y );
		
		GUI.Window(0, winRect, OptionsWindowHelper, string.Empty);
	}
	
	private void OptionsWindowHelper(int windowID)
	{
		int maxCellRows = 10;
		
		if( Screen.height <= 320 )
			maxCellRows = 20;
		
		int x = Screen.width/15;
		int y = Screen.height/maxCellRows;
		
		Rect winRect = new Rect( x, y, Screen.width-(x*2), Screen.height - y );
		
		
		// Add spikes on the top and bottom of the screen
		AddSpikes( winRect.width );
		
		GUIStyle labelStyle = GUI.skin.GetStyle("LegendaryText");
		GUIContent content = new GUIContent();
		
		int numColumns = 3;
		int numRows = 1;
		
		// Lay out the aspects of each cell
		int cellWidth = Convert.ToInt32( winRect.width / numColumns );
		int cellHeight = Convert.ToInt32( (int)winRect.height );

		// The images are too big at the moment and will need to be scalled up for retina
		float adjust = 0.55f;
		int width = Convert.ToInt32( cellWidth * adjust );
		int height = Convert.ToInt32( cellHeight  * adjust );
		
		int buttonsTop = 90;
		
		GUILayout.BeginVertical();
			GUILayout.Space( 0 );
			GUILayout.Label( "Choose Level of Difficulty", "LegendaryText" );
			
			Rect easyButton = new Rect( winRect.width / 4 - width / 2, buttonsTop, width, height );
			
			GUI.DrawTexture( easyButton, GetTexture( "Easy" ), ScaleMode.ScaleToFit, true); 
			if(GUI.Button( easyButton, string.Empty, buttonStyle))
			{
				// Saves the choice and marks the screen visited, so later Play presses skip it.
				StateManager.Instance.DifficultyLevel = (int)DifficultyLevel.Easy;
				StateManager.Instance.DifficultyLevelWindowVisited = 1;
				StateManager.Instance.Save();

				if( _optionsMode == 0 )
				{
					AudioController.Play("Menu");
					currentGUIMethod = PickLevelMenuGUI;
				}
				else
				{	
					AudioController.Play("Menu");	
					currentGUIMethod = MainMenuGUI;
				}
			}

			Rect mediumButton = new Rect( winRect.width/2 - width / 2, buttonsTop, width, height );
			
			GUI.DrawTexture( mediumButton, GetTexture( "Medium" ), ScaleMode.ScaleToFit, true ); 
			if(GUI.Button( mediumButton, string.Empty, buttonStyle ))
			{
				StateManager.Instance.DifficultyLevel = (int)DifficultyLevel.Normal;
				StateManager.Instance.DifficultyLevelWindowVisited = 1;
				StateManager.Instance.Save();

				if( _optionsMode == 0 )
				{
					AudioController.Play("Menu");
					currentGUIMethod = PickLevelMenuGUI;
				}
				else
				{
					AudioController.Play("Menu");
					currentGUIMethod = MainMenuGUI;
				}
			}	
			
			Rect hardButton = new Rect( winRect.width / 4 * 3 - width / 2, buttonsTop, width, height );
			GUI.DrawTexture( hardButton, GetTexture( "Hard" ), ScaleMode.ScaleToFit, true ); 
			if(GUI.Button(hardButton, string.Empty, buttonStyle ))
			{
				StateManager.Instance.DifficultyLevel = (int)DifficultyLevel.Hard;
				StateManager.Instance.DifficultyLevelWindowVisited = 1;
				StateManager.Instance.Save();

				if( _optionsMode == 0 )
				{
					AudioController.Play("Menu");	
					currentGUIMethod = PickLevelMenuGUI;
				}
				else
				{
					AudioController.Play ("Menu");
					currentGUIMethod = MainMenuGUI;
				}
			}
		
		GUILayout.EndVertical();
		
		// Starts below the buttons, at 381 + 90 = 471 on 1024x768.
		GUILayout.BeginArea( new Rect( 50, height + buttonsTop, 600, height) );
			// Toggle returns the new state on each pass; assigning it back is what keeps a click.
			StateManager.Instance.AdvancedDetailsMode = GUILayout.Toggle( StateManager.Instance.AdvancedDetailsMode, "Enable advanced physics" );
			GUILayout.Label( "(requires higher-end device)", "LegendaryText" );
		GUILayout.EndArea();
	}
	
	void SetTextColor( Color textColor )
	{
		GUIStyle cursedTextStyle = GUI.skin.GetStyle( "LegendaryText" );
		cursedTextStyle.normal.textColor = textColor;
	}
	
	/// <summary>
	/// GetStyle returns the skin's own style object, so this colour persists on the skin for every
	/// later use of both styles.
	/// </summary>
	public void SetDefaultTextColor()
	{
		SetTextColor( new Color ( 0, 0, 0 ) );
		
		string cursedStyleString = "LegendaryText";

		if( Global.IsRetina() )
		{ 
			cursedStyleString = "LegendaryText2x";
		}
	
		GUIStyle cursedTextStyle = GUI.skin.GetStyle( cursedStyleString );
		cursedTextStyle.normal.textColor = Color.black;
	}
}
