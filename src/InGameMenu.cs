/*
 * Runs a level's menus and heads-up display with Unity's immediate-mode GUI. The currentGUIMethod
 * delegate holds the screen to draw. OnGUI calls it on every GUI event, then recounts eggs and
 * small dragons, draws the score line and ammo strip, and checks for a win or loss. Button
 * handlers change screens by assigning a new delegate. Start applies the saved difficulty and
 * detail settings to scene components and prebuilds the ammo strip into a name-keyed texture
 * cache. Win and loss start coroutines that later show result screens with time frozen.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public class InGameMenu : MonoBehaviour
{
	
    /// <summary>
    /// Signature shared by every full-screen draw method. Changing screens is just assigning a new
    /// GUIMethod to currentGUIMethod, and the new screen is drawn from the next OnGUI call on.
    /// </summary>
    public delegate void GUIMethod();

    public GUISkin customSkin;
    public Color TextColor = Color.yellow;
    public Color TextShadowColor = Color.black;
    public AudioClip powerupClip;

    /// <summary>
    /// Build index that the loading screen passes to LoadGameLevel(int). The level grid stores the
    /// zero-based cell number plus one here, and the results screen stores the current build index
    /// plus one. It starts at -1.
    /// </summary>
    private int levelToLoad = -1;

    private int _creditsHeight;
    private int _creditsWidth;
    private int _creditInnerTop;
    private int _creditInnerLeft;
    private bool showCredits;
    /// <summary>
    /// Zero-based level number drawn in the top-left cell of the level grid. The back arrow lowers
    /// it by 15, one full 5 by 3 page, and goes to the main menu once it is 0 or below.
    /// </summary>
    private int menuFirstLevelIndex;
    private GameObject tweenObject;
    private GUIMethod currentGUIMethod; // this is the delegate
    private GUIStyle buttonStyle;
    /// <summary>
    /// 0 while the Play button's alpha is falling and 1 while it is rising. MainMenuGUI flips it at
    /// the 0.5 and 1.0 bounds.
    /// </summary>
    private int playButtonFadeDirection;
    public bool CanDrawScore = true;
    /// <summary>
    /// Chooses where a difficulty pick leads: 0 goes on to the level grid, and any other value
    /// returns to the main menu. The main menu's gear button sets it to 1 before opening the
    /// options window.
    /// </summary>
    private int _optionsMode;
    /// <summary>
    /// Pixel height of the ammo strip on screen. Start resets it to 96, or 192 on retina screens,
    /// and DrawShots scales every width from it.
    /// </summary>
    private int _shotHeight = 96;
    private int previousScore = -1;
    /// <summary>
    /// Name-keyed texture cache that GetTexture and GetTextureByProperty check first. Only
    /// BuildRemainingShotsTexture adds to it, under AMMO. Textures loaded from Resources are not
    /// stored here. ClearDictionary empties it, and LoadGameLevel(int) calls that before each
    /// numbered load.
    /// </summary>
    private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
    private float playButtonFadeAlpha = 1.0f;
    /// <summary>
    /// Index of the star tween now playing. It also sets how many stars the results screen draws: 0
    /// draws the first star, 1 the first two, 2 all three. OnFinishedAnimatingStar advances it.
    /// </summary>
    private int starState = 0;
    /// <summary>
    /// StarStateParms entries built once by LevelSucceededGUIHelper, one per earned star. They are
    /// tweened one after another in list order.
    /// </summary>
    private ArrayList starAnimationStates = new ArrayList();
    /// <summary>
    /// Each star rect starts off the left edge with zero size. A star shows only after its
    /// ChangeStarLocation method has set x, y and size from the first tween update.
    /// </summary>
    private Rect star1CurrentLocation = new Rect(-180, 100, 0, 0);
    private Rect star2CurrentLocation = new Rect(-180, 100, 0, 0);
    private Rect star3CurrentLocation = new Rect(-180, 100, 0, 0);
    /// <summary>
    /// One-shot latches. starAnimationStarted keeps the star tweens from being rebuilt on each GUI
    /// event, and levelSucceeded and levelFailed make CheckLevelSucceeded start each result
    /// coroutine once.
    /// </summary>
    private bool starAnimationStarted = false;
    private bool levelSucceeded = false;
    private bool levelFailed = false;
    /// <summary>
    /// Stars earned on the results screen, 1 to 3, recomputed from the score each time
    /// LevelSucceededGUI runs.
    /// </summary>
    private int numberOfBonuses;

    void Start()
    {
        // A bare style for image buttons. It has no border, padding or fixed size and stretches
        // both ways, so the button fills its Rect and its content is drawn at the Rect's full
        // size.
        buttonStyle = new GUIStyle();
        buttonStyle.fixedHeight = 0;
        buttonStyle.fixedWidth = 0;
        buttonStyle.stretchHeight = true;
        buttonStyle.stretchWidth = true;
        buttonStyle.border = new RectOffset(0, 0, 0, 0);
        buttonStyle.overflow = new RectOffset(5, 5, 5, 5);
        buttonStyle.padding = new RectOffset(0, 0, 0, 0);
        // Every level opens on the in-play screen, which offers only the pause button.
        currentGUIMethod = new GUIMethod(InGameMenuGUI);
        tweenObject = new GameObject();
        // Counted once here so the first score line has a value. OnGUI recounts on every GUI event
        // after this.
        Global.ActiveEggs = GameObject.FindGameObjectsWithTag("DragonEgg").GetLength(0);
        // Each level counts its own dragons from 0, as each DragonAI starts.
        Global.DragonCount = 0;
        // Builds the AMMO strip once per Start from the launcher's shot list. If there is no
        // object named launcher, or an icon is missing, no strip is cached and DrawShots draws
        // nothing.
        BuildRemainingShotsTexture();
        _shotHeight = 96;
        if (Global.IsRetina())
        {
            _shotHeight = 192;
        }
        // load save file data
        StateManager.Instance.Load();
        // Must follow Load, because it reads DifficultyLevel and AdvancedDetailsMode from the
        // loaded state.
        SetFeatures();
    }

    /// <summary>
    /// Rewrites scene components to match the saved settings. Each difficulty block sets four
    /// things. Hard (2) lets eggs hatch up to 3 dragons, with launcher damage 60 and a 1.5 second
    /// dragon shot interval. Medium (1) gives hatching, 2, 40 and 3.0. Easy (0) gives no hatching,
    /// 1, 3 and 5.0, and also moves the DragonShootTarget tag. Any other DifficultyLevel leaves
    /// those components as the scene set them. With advanced details off, effect components are
    /// then switched off.
    /// </summary>
    private void SetFeatures()
    {
        // Super hero mode only enables the FPS_DragonFrenzy behaviour already on the camera tagged
        // MainCamera. Nothing happens if either is missing.
        if(Global.SuperHeroMode)
        {
            // set FPS_DragonFrenzy to enabled in main camera so we can use the fps script
            GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
            if (mainCamera != null)
            {
                MonoBehaviour fpsBehavior = mainCamera.GetComponent(typeof(FPS_DragonFrenzy)) as MonoBehaviour;
                if (fpsBehavior != null)
                {
                    fpsBehavior.enabled = true;
                }
            }
        }
        // difficulty
        // hard
        if (StateManager.Instance.DifficultyLevel == 2)
        {
            // enemies are everywhere and they multiply.
            Object[] eggs = FindObjectsOfType(typeof(DragonEggAI));
            // The foreach cast holds because FindObjectsOfType(typeof(DragonEggAI)) returns only
            // DragonEggAI instances. If there are none, the loop is skipped.
            foreach (DragonEggAI egg in eggs)
            {
                egg.canHatch = true;
                egg.maxDragons = 3;
            }
            // apply damage to launcher
            LauncherCollision launcher = FindObjectOfType(typeof(LauncherCollision)) as LauncherCollision;
            if(launcher != null)
            {
                launcher.damagePerHit = 60;
            }
            // make dragons hit quicker.
            Object[] dragonBrains = FindObjectsOfType(typeof(DragonSpawn));
            if (dragonBrains != null)
            {
                foreach (DragonSpawn brain in dragonBrains)
                {
                    brain.dragonWaitToShootAgain = 1.5f;
                }
            }
        }
        // medium
        if (StateManager.Instance.DifficultyLevel == 1)
        {
            // enemies are more aggressive and there are more of them.
            Object[] eggs = FindObjectsOfType(typeof(DragonEggAI));
            foreach (DragonEggAI egg in eggs)
            {
                egg.canHatch = true;
                egg.maxDragons = 2;
            }
            // apply damage to launcher
            LauncherCollision launcher = FindObjectOfType(typeof(LauncherCollision)) as LauncherCollision;
            if (launcher != null)
            {
                launcher.damagePerHit = 40;
            }
            // make dragons hit quicker.
            Object[] dragonBrains = FindObjectsOfType(typeof(DragonSpawn));
            if (dragonBrains != null)
            {
                foreach (DragonSpawn brain in dragonBrains)
                {
                    brain.dragonWaitToShootAgain = 3.0f;
                }
            }
        }
        // easy
        if (StateManager.Instance.DifficultyLevel == 0)
        {
            // make it so that dragons don't shoot exploding balls if they can.
            GameObject launcherObject = GameObject.Find("launcher");
            if(launcherObject != null)
            {
                // Only the tag is cleared. The object keeps the name launcher, so
                // GetRemainingShots and the other lookups by name in this class still find it.
                launcherObject.tag = "Untagged";
            }
            GameObject easyModeTarget = GameObject.Find("EasyModeDragonShootTarget");
            if(easyModeTarget != null)
            {
                // In easy mode this object gains the DragonShootTarget tag, so code that picks its
                // target by that tag finds it.
                easyModeTarget.tag = "DragonShootTarget";
            }
            // nothing hatches.
            Object[] eggs = FindObjectsOfType(typeof(DragonEggAI));
            foreach (DragonEggAI egg in eggs)
            {
                egg.canHatch = false;
                egg.maxDragons = 1;
            }
            // apply damage to launcher
            LauncherCollision launcher = FindObjectOfType(typeof(LauncherCollision)) as LauncherCollision;
            if (launcher != null)
            {
                launcher.damagePerHit = 3;
            }
            // make dragons less aggressive
            Object[] dragonBrains = FindObjectsOfType(typeof(DragonSpawn));
            if (dragonBrains != null)
            {
                foreach (DragonSpawn brain in dragonBrains)
                {
                    brain.dragonWaitToShootAgain = 5.0f;
                }
            }
        }

        // With advanced details off, each object tagged Stone, Wood, Ice, Treasure, Water or Lava
        // loses its shatter, cleanup and UV-mapping behaviours unless its tag starts with Barrel.
        // It loses AutoSpin, BuoyancyForce and Ocean whatever its tag. Components are only
        // disabled in the running scene, not removed.
        if(!StateManager.Instance.AdvancedDetailsMode)
        {
            // turn off fancy stuff
            List<GameObject> destructibles = new List<GameObject>();
            destructibles.AddRange(GameObject.FindGameObjectsWithTag("Stone"));
            destructibles.AddRange(GameObject.FindGameObjectsWithTag("Wood"));
            destructibles.AddRange(GameObject.FindGameObjectsWithTag("Ice"));
            destructibles.AddRange(GameObject.FindGameObjectsWithTag("Treasure"));
            destructibles.AddRange(GameObject.FindGameObjectsWithTag("Water"));
            destructibles.AddRange(GameObject.FindGameObjectsWithTag("Lava"));
            foreach (GameObject destructible in destructibles)
            {
                MonoBehaviour behaviour = destructible.GetComponent(typeof(ShatterOnCollision)) as	MonoBehaviour;
                if (behaviour != null)
                {
                    if (!destructible.tag.StartsWith("Barrel"))
                    {
                        behaviour.enabled = false;
                    }
                }
                behaviour = destructible.GetComponent(typeof(ShatterTool)) as MonoBehaviour;
                if (behaviour != null)
                {
                    if (!destructible.tag.StartsWith("Barrel"))
                    {
                        behaviour.enabled = false;
                    }
                }
                behaviour = destructible.GetComponent(typeof(ShatterCleanup)) as MonoBehaviour;
                if (behaviour != null)
                {
                    if (!destructible.tag.StartsWith("Barrel"))
                    {
                        behaviour.enabled = false;
                    }
                }
                behaviour = destructible.GetComponent(typeof(TargetUvMapper)) as MonoBehaviour;
                if (behaviour != null)
                {
                    if (!destructible.tag.StartsWith("Barrel"))
                    {
                        behaviour.enabled = false;
                    }
                }
                behaviour = destructible.GetComponent(typeof(WorldUvMapper)) as MonoBehaviour;
                if (behaviour != null)
                {
                    if (!destructible.tag.StartsWith("Barrel"))
                    {
                        behaviour.enabled = false;
                    }
                }
                behaviour = destructible.GetComponent(typeof(AutoSpin)) as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.enabled = false;
                }
                behaviour = destructible.GetComponent(typeof(BuoyancyForce)) as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.enabled = false;
                }
                behaviour = destructible.GetComponent(typeof(Ocean)) as MonoBehaviour;
                if (behaviour != null)
                {
                    behaviour.enabled = false;
                }
            }
            // disable smoke effect in Dragon
            GameObject dragonSmoke = GameObject.Find("APE_Smoke");
            if(dragonSmoke != null)
            {
                dragonSmoke.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Packs one 146 by 256 cell per shot into a single RGBA32 texture, cell i at x = 146 * i, for
    /// every entry of the remaining-shot list except its last. Shot type 1 uses the fire ball icon,
    /// 2 the double cannon ball, and 0 or any other value the single cannon ball. A list of 4
    /// entries gives a 438 by 256 texture with three cells. DrawShots later scales and clips this
    /// one texture instead of drawing icons one by one.
    /// </summary>
    private void BuildRemainingShotsTexture()
    {
        // get the remaining shots
        ArrayList remainingShots = GetRemainingShots();
        if (remainingShots == null)
        {
            return;
        }
        // store the resources in a temporary texture
        int textureWidth = 146;
        int textureHeight = 256;
        // Icons come through GetTexture, so a cached entry wins and Resources supplies the rest.
        // If any of the three is missing, no strip is built.
        Texture2D cannonBallIcon1x = GetTexture("CannonBallIcon1x") as Texture2D;
        Texture2D fireBallIcon = GetTexture("FireBallIcon") as Texture2D;
        Texture2D cannonBallIcon2x = GetTexture("CannonBallIcon2x") as Texture2D;
        
        if (cannonBallIcon1x == null || fireBallIcon == null || cannonBallIcon2x == null)
        {
            return;
        }
        // create the temporary texture that all shot images get chopped out and pasted into.
        Texture2D remainingShotTexture = new Texture2D(textureWidth * (remainingShots.Count - 1), textureHeight, TextureFormat.RGBA32, false);
        for (int i = 0; i < remainingShots.Count - 1; i++)
        {
            int shotType = (int)remainingShots[i];
            int offsetX = textureWidth * i;
            Color[] color;
            switch (shotType)
            {
                case 0:
                default:
                    // Each cell is the 146 by 256 block that starts at x 55 of the icon. Every
                    // icon must therefore be at least 201 by 256 pixels and readable from script.
                    color = cannonBallIcon1x.GetPixels(55, 0, textureWidth, textureHeight);
                    break;
                case 1:
                    color = fireBallIcon.GetPixels(55, 0, textureWidth, textureHeight);
                    break;
                case 2:
                    color = cannonBallIcon2x.GetPixels(55, 0, textureWidth, textureHeight);
                    break;

            }
            // paste chopped out texture into correct x index.
            remainingShotTexture.SetPixels(offsetX, 0, textureWidth, textureHeight, color);
            // save
            remainingShotTexture.Apply(false);
        }
        // save
        remainingShotTexture.Apply(false);
        // remove old texture and save into dictionary for more efficient display
        if (_textures.ContainsKey("AMMO"))
        {
            _textures.Remove("AMMO");
        }
        _textures.Add("AMMO", remainingShotTexture);
    }

    /// <summary>
    /// Main menu: a background, a row of help, info and gear buttons, and a pulsing Play button
    /// near the centre. Sizes come from the screen. On 1024 by 768, xSize = 1024 / 8 = 128, ySize =
    /// 768 / 6 = 128 and yOffset = 128 / 4 = 32, so the row's top edge sits at 768 - (268.8 + 32) =
    /// 467.2.
    /// </summary>
    public void MainMenuGUI() // Delegate function
    {
        GUI.skin = customSkin;
        GUIStyle skinButtonStyle = GUI.skin.GetStyle("button");
        // This edits the skin's shared button style in place. The 24-point size holds for every
        // later button drawn with that skin.
        skinButtonStyle.fontSize = 24;
        Rect fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
        
        int xButtonSpace = 6; // each button has a space to the left of it
        int yButtonSpace = 4; // each button has a space above it
        int xSize = Screen.width / (xButtonSpace + 2);
        int ySize = Screen.height / (yButtonSpace + 2);
        int xOffset = xSize / 4;
        int yOffset = xSize / 4;

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GetTexture("MainMenu1"), ScaleMode.ScaleAndCrop, true);
        // help

        if (GUI.Button(new Rect(Screen.width * 0.65f, Screen.height - (Screen.height * 0.35f + yOffset), xSize, ySize), GetTexture("Help"), buttonStyle))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(LoadingMenuGUI);
            // The help button loads the scene named Tutorial through the string overload. That
            // overload does not clear the texture cache or change Global.CurrentLevel.
            LoadGameLevel("Tutorial");
        }

        //credits
        if (GUI.Button(new Rect(Screen.width * .66f + xSize, Screen.height - (Screen.height * 0.35f + yOffset), xSize, ySize), GetTexture("info"), buttonStyle))
        {
           AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(CreditsWindow);
        }

        // Settings menu
        if (GUI.Button(new Rect(Screen.width * .1f + xSize, Screen.height - (Screen.height * 0.35f + yOffset), xSize, ySize), GetTexture("Gear"), buttonStyle))
        {
            AudioController.Play("Menu");
            _optionsMode = 1;
            currentGUIMethod = new GUIMethod(OptionsWindow);
        }

        // Play button that fades in and out
        if (playButtonFadeAlpha >= 1.0f)
        {
            playButtonFadeDirection = 0;
        }
        if (playButtonFadeAlpha <= 0.5f)
        {
            playButtonFadeDirection = 1;
        }
        if (playButtonFadeDirection == 0)
        {
            playButtonFadeAlpha -= 0.005f;
        }
        else
        {
            playButtonFadeAlpha += 0.005f;
        }
        
        // GUI.color tints everything drawn after it in the same OnGUI call, including the score
        // line and ammo strip that OnGUI draws next.
        GUI.color = new Color(1.0f, 1.0f, 1.0f, playButtonFadeAlpha);
        float playButtonXSize = xSize * 1;
        float playButtonYSize = ySize * 1.1f;
        // The Play rect is shifted left of the centre by xSize / 2.5 and down by ySize / 6.
        Rect playButtonRect = new Rect(fullScreenRect.width / 2.0f - (playButtonXSize / 2.5f), fullScreenRect.height / 2.0f + (ySize / 6f), playButtonXSize, playButtonYSize);
        GUI.DrawTexture(playButtonRect, GetTexture("Play"), ScaleMode.ScaleToFit, true);

        // A button with an empty label, laid over the drawn texture, catches the click. Every
        // image button in this class uses the same draw-then-button pair.
        if (GUI.Button(playButtonRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(PickLevelMenuGUI);
        }
        
    }

    /// <summary>
    /// Options screen: one window inset by a fifteenth of the width on each side and by one cell
    /// row from the top. A row is a tenth of the height, or a twentieth when the screen is 320 or
    /// fewer pixels tall. On 480 by 320 the window is 416 by 304 at (32, 16). All windows here
    /// share id 0 and are shown one at a time.
    /// </summary>
    public void OptionsWindow()
    {
        GUI.skin = customSkin;
        int maxCellRows = 10;
        if (Screen.height <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = Screen.width / 15;
        int shiftYY = Screen.height / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - shiftYY);
        GUI.Window(0, fullScreenRect, OptionsWindowHelper, "");
    }

    /// <summary>
    /// GUI.Window passes only the id, so the helper rebuilds the same rect to get its sizes.
    /// Positions inside are relative to the window. Three buttons sit at one quarter, one half and
    /// three quarters of the window width. Each is 55% of a third of the width wide and 55% of the
    /// window height tall, with its top at y 90. With width 416, xSize = 139, the button width is
    /// 76 and the centres are at 104, 208 and 312.
    /// </summary>
    private void OptionsWindowHelper(int windowID)
    {
        GUIStyle labelStyle = GUI.skin.GetStyle("LegendaryText");
        int maxCellRows = 10;
        if (Screen.height <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = Screen.width / 15;
        int shiftYY = Screen.height / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - shiftYY);
        AddSpikes(fullScreenRect.width);

        int options = 3;
        int rows = 1;
        int xSize = Convert.ToInt32(fullScreenRect.width / options);
        int ySize = Convert.ToInt32(fullScreenRect.height);
        float optionsButtonScale = 0.55f;
        int buttonWidthVar = Convert.ToInt32(xSize * optionsButtonScale);
        int buttonHeightVar = Convert.ToInt32(ySize * optionsButtonScale);
        int yStart = 90;
        
        GUILayout.BeginVertical();
        GUILayout.Space(0);

        GUILayout.Label("Choose Level of Difficulty", "LegendaryText");

        // easy
        Rect easyRect = new Rect((fullScreenRect.width / 4f) - (buttonWidthVar / 2), yStart, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(easyRect, GetTexture("Easy"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(easyRect, string.Empty, buttonStyle))
        {
            // Each choice stores the level, marks the difficulty window as visited and saves at
            // once. SetFeatures applies it when the next level's Start runs.
            StateManager.Instance.DifficultyLevel = 0;
            StateManager.Instance.DifficultyLevelWindowVisited = 1;
            StateManager.Instance.Save();
            if (_optionsMode == 0)
            {
                AudioController.Play("Menu");
                currentGUIMethod = new GUIMethod(PickLevelMenuGUI);
            }
            else
            {
                AudioController.Play("Menu");
                currentGUIMethod = new GUIMethod(MainMenuGUI);
            }
        }

        // medium
        Rect mediumRect = new Rect((fullScreenRect.width / 2) - (buttonWidthVar / 2), yStart, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(mediumRect, GetTexture("Medium"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(mediumRect, string.Empty, buttonStyle))
        {
            StateManager.Instance.DifficultyLevel = 1;
            StateManager.Instance.DifficultyLevelWindowVisited = 1;
            StateManager.Instance.Save();
            if (_optionsMode == 0)
            {
                AudioController.Play("Menu");
                currentGUIMethod = new GUIMethod(PickLevelMenuGUI);
            }
            else
            {
                AudioController.Play("Menu");
                currentGUIMethod = new GUIMethod(MainMenuGUI);
            }
        }
        
        // hard
        Rect hardRect = new Rect((fullScreenRect.width / 4f) * 3 - (buttonWidthVar / 2), yStart, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(hardRect, GetTexture("Hard"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(hardRect, string.Empty, buttonStyle))
        {
            StateManager.Instance.DifficultyLevel = 2;
            StateManager.Instance.DifficultyLevelWindowVisited = 1;
            StateManager.Instance.Save();
            if (_optionsMode == 0)
            {
                AudioController.Play("Menu");
                currentGUIMethod = new GUIMethod(PickLevelMenuGUI);
            }
            else
            {
                AudioController.Play("Menu");
                currentGUIMethod = new GUIMethod(MainMenuGUI);
            }
        }
        GUILayout.EndVertical();
        // The toggle writes AdvancedDetailsMode straight into StateManager on each call. It
        // reaches disk only through a later Save, such as one of the difficulty buttons above.
        GUILayout.BeginArea(new Rect(50, yStart + buttonHeightVar, 600, buttonHeightVar));
        // advanced
        StateManager.Instance.AdvancedDetailsMode = GUILayout.Toggle(StateManager.Instance.AdvancedDetailsMode, "Enable advanced physics");
        
        GUILayout.Label("(requires higher-end device)", "LegendaryText");

        GUILayout.EndArea();
    }

    /// <summary>
    /// Credits: a window 1/20 of the width in from each side and full height. On a 1024-wide screen
    /// it is 922 wide at x 51.
    /// </summary>
    public void CreditsWindow()
    {
        GUI.skin = customSkin;
        int shiftXX = Screen.width / 20;
        int shiftYY = 0;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - shiftYY * 2);
        GUI.Window(0, fullScreenRect, CreditsWindowHelper, "");
    }
    /// <summary>
    /// Lists the credits in one vertical layout under the spiked top edge. A Close button, centred
    /// 80 pixels above the window's bottom, returns to the main menu. On retina, WriteText draws
    /// every line in LegendaryText2x.
    /// </summary>
    private void CreditsWindowHelper(int windowID)
    {
        int shiftXX = Screen.width / 20;
        int shiftYY = 0;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - shiftYY * 2);
        AddSpikes(fullScreenRect.width);
        GUIStyle labelStyle = GUI.skin.GetStyle("LegendaryText");

        GUILayout.BeginVertical();
        GUILayout.Space(2.0f);
        WriteText("Credits", "LegendaryText");
        GUILayout.Label(string.Empty, "Divider");
        WriteText("Design & Engineering", "BoldText");
        WriteText("Jordan Vale", "CursedText");
        WriteText("Casey Reed", "CursedText");
        GUILayout.Space(5.0f);
        WriteText("Special Thanks", "BoldText");
        WriteText("Robin Hale", "CursedText");
        WriteText("Ironbound Studios", "CursedText");
        WriteText("Sam Ortega", "CursedText");
        WriteText("Starscene Software", "CursedText");
        WriteText("Clockstone Software", "CursedText");
        GUILayout.EndVertical();
        
        // 150 by 50 on normal screens, doubled to 300 by 100 on retina.
        int buttonExitWidth = 150;
        int buttonExitHeight = 50;
        if(Global.IsRetina())
        {
            buttonExitWidth *= 2;
            buttonExitHeight *= 2;
        }
        if (GUI.Button(new Rect(fullScreenRect.width/2.0f - buttonExitWidth/2.0f, fullScreenRect.height - 80, buttonExitWidth, buttonExitHeight), "Close"))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(MainMenuGUI);
        }
    }

    /// <summary>
    /// Level picker: a window inset by 1/25 of the width on each side, at full screen height.
    /// </summary>
    public void PickLevelMenuGUI()
    {
        GUI.skin = customSkin;
        int shiftXX = Screen.width / 25;
        int shiftYY = 0;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height + shiftYY * 2);
        GUI.Window(0, fullScreenRect, PickLevelMenuGUIHelper, "");
    }

    /// <summary>
    /// Draws one page of 15 levels, 5 columns by 3 rows, starting at menuFirstLevelIndex. A cell
    /// whose zero-based number is above Global.MaxAchievedLevel shows an inert Locked button unless
    /// super hero mode is on. An open cell draws a star background for its 1-based level and a
    /// thumbnail button that queues that level for loading. A back arrow sits below the grid. The
    /// 30 thumbnails are fetched by name on every call.
    /// </summary>
    public void PickLevelMenuGUIHelper(int windowID)
    {
        GUI.skin = customSkin;
		Texture[] levelList = {
			GetTexture("01"),
			GetTexture("02"),
			GetTexture("03"),
			GetTexture("04"),
			GetTexture("05"),
			GetTexture("06"),
			GetTexture("07"),
			GetTexture("08"),
			GetTexture("09"),
			GetTexture("10"),
			GetTexture("11"),
			GetTexture("12"),
			GetTexture("13"),
			GetTexture("14"),
			GetTexture("15"),
			GetTexture("16"),
			GetTexture("17"),
			GetTexture("18"),
			GetTexture("19"),
			GetTexture("20"),
			GetTexture("21"),
			GetTexture("22"),
			GetTexture("23"),
			GetTexture("24"),
			GetTexture("25"),
			GetTexture("26"),
			GetTexture("27"),
			GetTexture("28"),
			GetTexture("29"),
			GetTexture("30")
		};

        GUIStyle skinButtonStyle = GUI.skin.GetStyle("button");
        int shiftXX = Screen.width / 25;
        int shiftYY = 0;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height + shiftYY * 2);
        int totalColumns = 5;
        int totalRows = 3;
        // Layout on 1024 by 768, with a 944 by 768 window: xSize = 935, column width 187, row
        // height 192, button 84 by 86. After the trims, column spacing is 156 and row spacing 128,
        // with startXPosition 76, xPadding 43 and yPadding 85. Convert.ToInt32 rounds to nearest,
        // while the integer divisions truncate.
        int xSize = Convert.ToInt32((fullScreenRect.width - (fullScreenRect.width * 0.01)));
        int xWidthSize = xSize / totalColumns;
        int rowHeight = Convert.ToInt32(fullScreenRect.height/(totalRows + 1));
        double reduceXSizeByPercentage = 0.45;
        double reduceYSizeByPercentage = 0.45;
        int buttonWidthVar = Convert.ToInt32(xWidthSize * reduceXSizeByPercentage);
        int buttonHeightVar = Convert.ToInt32(rowHeight * reduceYSizeByPercentage);
        xWidthSize = xWidthSize - Convert.ToInt32((xWidthSize / 6));
        rowHeight = rowHeight - Convert.ToInt32((rowHeight / 3));
        int startXPosition = Convert.ToInt32((fullScreenRect.width * 0.08));
        int yStart = 25;
		int xPadding = Convert.ToInt32((fullScreenRect.width/22));
		int yPadding = Convert.ToInt32((fullScreenRect.height/9));
        // On short screens the rows are packed at the button height plus 3 pixels.
        if(fullScreenRect.height <= 320)
        {
            rowHeight = buttonHeightVar + 3;
        }
        int yPadding2 = 25;
        // levelIndex advances with every cell, so it always equals level and picks that level's
        // thumbnail.
        int levelIndex = menuFirstLevelIndex;
        for(int i=0; i<totalRows; i++)
        {
            for (int j = 0; j < totalColumns; j++)
            {
                int level = menuFirstLevelIndex + j + i * totalColumns;
                // With the numbers above, the cell at row 0, column 0 lands at (119, 135), and the
                // cell at row 1, column 2 at (431, 263).
                int h = (i * rowHeight) + yStart + yPadding + yPadding2;
                int x = j * xWidthSize + startXPosition + xPadding;
                if (level > Global.MaxAchievedLevel && !Global.SuperHeroMode)
                {
                    if (GUI.Button(new Rect(x, h, buttonWidthVar, buttonHeightVar), GetTexture("Locked"), buttonStyle))
                    {
                    }
                }
                else
                {
                    Rect levelRect = new Rect(x, h, buttonWidthVar, buttonHeightVar);
                    if (StateManager.Instance != null)
                    {
                        // Stars are looked up by the 1-based level number. A count outside 0 to 3
                        // draws no background.
                        int stars = StateManager.Instance.GetLevelStars(level + 1);
                        if (stars == 0)
                        {
                            GUI.DrawTexture(levelRect, GetTexture("LevelNoStars"));
                        }
                        else if (stars == 1)
                        {
                            GUI.DrawTexture(levelRect, GetTexture("Level1Star"));
                        }
                        else if (stars == 2)
                        {
                            GUI.DrawTexture(levelRect, GetTexture("Level2Stars"));
                        }
                        else if (stars == 3)
                        {
                            GUI.DrawTexture(levelRect, GetTexture("Level3Stars"));
                        }
                    }

                    if (GUI.Button(levelRect, levelList[levelIndex], buttonStyle))
                    {
                        AudioController.Play("Menu");
                        // The level number plus one becomes the build index, so the first cell
                        // (level 0) loads build index 1. LoadingMenuGUI performs the load.
                        levelToLoad = level + 1;
                        currentGUIMethod = new GUIMethod(LoadingMenuGUI);
                    }
                }
                levelIndex++;
            }
        }
        // The back arrow sits one button height plus yPadding above the window's bottom, or 30% up
        // on screens 320 or fewer pixels tall.
        float scrollDownYPosition = fullScreenRect.height - (buttonHeightVar + yPadding);
        if (fullScreenRect.height <= 320)
        {
            scrollDownYPosition = (float)(fullScreenRect.height - (fullScreenRect.height * 0.3));
        }

        if (GUI.Button(new Rect(startXPosition + xPadding, scrollDownYPosition, buttonWidthVar, buttonHeightVar), GetTexture("Left"), buttonStyle))
        {
            AudioController.Play("Menu");
            // From the first page the arrow returns to the main menu. Otherwise it steps back one
            // page of 15.
            if (menuFirstLevelIndex <= 0)
            {
                currentGUIMethod = new GUIMethod(MainMenuGUI);
            }
            else
            {
                menuFirstLevelIndex -= 15;
            }
        }
    }

    /// <summary>
    /// A background screen whose only button, at the bottom left, returns to the main menu. It uses
    /// the same 1/8 by 1/6 screen sizing as MainMenuGUI.
    /// </summary>
    public void SettingsMenuGUI()
    {
        GUI.skin = customSkin;
        int xButtonSpace = 6; // each button has a space to the left of it
        int yButtonSpace = 4; // each button has a space above it
        int xSize = Screen.width / (xButtonSpace + 2);
        int ySize = Screen.height / (yButtonSpace + 2);
        int xOffset = xSize / 4;
        int yOffset = xSize / 4;

        GUIStyle skinButtonStyle = GUI.skin.GetStyle("button");
        skinButtonStyle.fontSize = 24;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GetTexture("MainMenu2"), ScaleMode.ScaleAndCrop, true);
        // back to menu
        if (GUI.Button(new Rect(xOffset, Screen.height - (ySize + yOffset), xSize, ySize), GetTexture("Left"), buttonStyle))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(MainMenuGUI);
        }
    }

    /// <summary>
    /// In-play screen: a single pause button in the bottom-right corner, 10% of the screen wide and
    /// 12% tall. On 1024 by 768 it is 102 by 92 at (922, 676).
    /// </summary>
    public void InGameMenuGUI()
    {
        GUI.skin = customSkin;
        int xButtonSpace = 8; // each button has a space to the left of it
        int yButtonSpace = 6; // each button has a space above it
        int xSize = Convert.ToInt32(Screen.width * 0.1);
        int ySize = Convert.ToInt32(Screen.height * (0.12));
        int xOffset = xSize / 4;
        int yOffset = xSize / 4;
        GUIStyle skinButtonStyle = GUI.skin.GetStyle("button");
        skinButtonStyle.fontSize = 24;
        // show the pause menu
        if (GUI.Button(new Rect(Screen.width - (xSize), Screen.height - (ySize), xSize, ySize), GetTexture("pause"), buttonStyle))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(PauseMenuGUI);
        }
    }

    /// <summary>
    /// Places three decorative labels around topX / 2, each shifted left by its own offset. The
    /// zero-size rects give only positions and leave sizing to the GoldLeaf, IconFrame and Skull
    /// styles.
    /// </summary>
    public void FancyTop(int topX)
    {
        int borderX = (topX / 2) - 64;
        int frameX = (topX / 2) - 27;
        int skullX = (topX / 2) - 20;
        GUI.Label(new Rect(borderX, 18, 0, 0), string.Empty, "GoldLeaf");
        GUI.Label(new Rect(frameX, 3, 0, 0), string.Empty, "IconFrame");
        GUI.Label(new Rect(skullX, 12, 0, 0), string.Empty, "Skull");
    }

    /// <summary>
    /// Draws a row of spikes across a window: a left cap, a run of SpikeMid labels and a right cap.
    /// The loop runs while i is below floor(winX - 152) / 22, so the count rounds up. winX 416
    /// gives exactly 12, winX 400 gives 11.3 and so also 12, and widths of 152 or less give none.
    /// </summary>
    public void AddSpikes(float winX)
    {
        int spikeWidth = 22; // default size, spikeMid is 20 + 2 = 22
        float iterations = Mathf.Floor(winX - 152) / spikeWidth;
        GUILayout.BeginHorizontal();
        GUILayout.Label(string.Empty, "SpikeLeft");
        for (float i = 0; i < iterations; i++)
        {
            GUILayout.Label(string.Empty, "SpikeMid");
        }
        GUILayout.Label(string.Empty, "SpikeRight");
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Changes the skin's shared LegendaryText style, so the colour holds for every later draw with
    /// that style until something sets it again.
    /// </summary>
    private void SetTextColor(Color textColor)
    {
        GUIStyle textStyle = GUI.skin.GetStyle("LegendaryText");
        textStyle.normal.textColor = textColor;
    }

    /// <summary>
    /// Makes title text black in LegendaryText, and on retina also in LegendaryText2x, the style
    /// WriteText switches to there. DrawScore sets the same styles to TextColor, so each window
    /// sets its own colour before drawing.
    /// </summary>
    public void SetDefaultTextColor()
    {
        SetTextColor(new Color(0, 0, 0));
        // black text for title
        string style = "LegendaryText";
        if (Global.IsRetina())
        {
            style = "LegendaryText2x";
        }
        GUIStyle textStyle = GUI.skin.GetStyle(style);
        textStyle.normal.textColor = Color.black;
    }

    /// <summary>
    /// Pause window body: a spiked top and the title, then three buttons 80 pixels down at one
    /// quarter, one half and three quarters of the width. Levels opens the level grid and Refresh
    /// reloads the current build index. Play2 resumes: it restores time scale 1, returns to the
    /// in-play screen and turns music back on, undoing what PauseMenuGUI set.
    /// </summary>
    public void PauseMenuGUIHelper(int windowID)
    {
        SetDefaultTextColor();
        int maxCellRows = 10;
        if (Screen.height <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = Screen.width / 15;
        int shiftYY = Screen.height / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - shiftYY);

        // board size
        AddSpikes(fullScreenRect.width);
        GUILayout.BeginVertical();
        WriteText("Game Paused", "LegendaryText");

        GUILayout.Label(string.Empty, "Divider");
        GUILayout.EndVertical();
        // top menu to load other levels
        // 3 rows
        int options = 3;
        int rows = 1;
        int xSize = Convert.ToInt32(fullScreenRect.width / options);
        int ySize = Convert.ToInt32(fullScreenRect.height);
        float optionsButtonScale = 0.55f;
        int buttonWidthVar = Convert.ToInt32(xSize * optionsButtonScale);
        int buttonHeightVar = Convert.ToInt32(ySize * optionsButtonScale);
        int yPos = 20;
        
        Rect levelsRect = new Rect((fullScreenRect.width / 4) - (buttonWidthVar / 2), yPos + 60, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(levelsRect, GetTexture("Levels"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(levelsRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(PickLevelMenuGUI);
        }

        Rect refreshRect = new Rect((fullScreenRect.width / 2) - (buttonWidthVar / 2), yPos + 60, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(refreshRect, GetTexture("Refresh"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(refreshRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            // LoadGameLevel resets time scale to 1 itself, so the restart needs no separate
            // unpause.
            LoadGameLevel(Application.loadedLevel);
        }

        Rect nextRect = new Rect((fullScreenRect.width / 4) * 3 - (buttonWidthVar / 2), yPos + 60, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(nextRect, GetTexture("Play2"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(nextRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            Time.timeScale = 1.0f;
            currentGUIMethod = new GUIMethod(InGameMenuGUI);
            AudioController.EnableMusic(true);
        }
    }

    /// <summary>
    /// Freezes time and silences music on every call while paused. The window is inset like the
    /// options window but is four rows shorter, leaving room at the bottom.
    /// </summary>
    public void PauseMenuGUI()
    {
        GUI.skin = customSkin;
        Time.timeScale = 0f;
        AudioController.EnableMusic(false);
        int maxCellRows = 10;
        if (Screen.height <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = Screen.width / 15;
        int shiftYY = Screen.height / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - (shiftYY * 4));
        GUI.Window(0, fullScreenRect, PauseMenuGUIHelper, "");
    }

    /// <summary>
    /// Loading screen: a background, frozen time, and a window 1/20 of the width in from each side,
    /// starting a fifth of the height down and two fifths tall.
    /// </summary>
    public void LoadingMenuGUI()
    {
        GUI.skin = customSkin;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), GetTexture("MainMenu2"), ScaleMode.ScaleAndCrop, true);
        Time.timeScale = 0f;
        int shiftXX = Screen.width / 20;
        int shiftYY = Screen.height / 5;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - (shiftYY * 3));
        GUI.Window(0, fullScreenRect, LoadingMenuGUIHelper, "");
    }

    /// <summary>
    /// This rect uses a quarter-height row, unlike LoadingMenuGUI, but has the same width, which is
    /// all AddSpikes uses. StartCoroutine runs LoadingGameMenuCoroutine up to its first yield at
    /// once, so LoadGameLevel(levelToLoad) is called while this window is drawn. LoadGameLevel then
    /// makes InGameMenuGUI the current screen.
    /// </summary>
    public void LoadingMenuGUIHelper(int windowID)
    {
        int shiftXX = Screen.width / 20;
        int shiftYY = Screen.height / 4;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - (shiftYY * 3));
        AddSpikes(fullScreenRect.width);

        SetDefaultTextColor();

        GUILayout.BeginVertical();
        WriteText("Loading...", "LegendaryText");
        GUILayout.EndVertical();

        StartCoroutine(LoadingGameMenuCoroutine());
    }
    
    private IEnumerator LoadingGameMenuCoroutine()
    {
        LoadGameLevel(levelToLoad);
        yield return new WaitForSeconds(1);
    }

    public int GetScreenWidth()
    {
        return Screen.width;
    }
    public int GetScreenHeight()
    {
        return Screen.height;
    }

    /// <summary>
    /// Reads a field of inObj by name through reflection. Type.GetField(string) finds only public
    /// fields, instance or static, so a private field or an unknown name gives null.
    /// </summary>
    private object GetField(object inObj, string fieldName)
    {
        object val = null;
        FieldInfo fieldInfo = inObj.GetType().GetField(fieldName);
        if (fieldInfo != null)
        {
            val = fieldInfo.GetValue(inObj);
        }
        return val;
    }

    /// <summary>
    /// Empties the texture cache, dropping the AMMO strip. After this, GetTexture falls back to
    /// Resources for every name.
    /// </summary>
    public void ClearDictionary()
    {
        _textures.Clear();
    }

    /// <summary>
    /// Returns the cached texture for a name, or null when that name was never stored.
    /// </summary>
    private Texture GetTextureFromDictionary(string textureName)
    {
        if (_textures.ContainsKey(textureName))
        {
            return _textures[textureName];
        }
        return null;
    }

    /// <summary>
    /// On retina the lookup order is: the cache under the name plus 2x, then Resources under the
    /// plain name, then the cache under the plain name, which wins over the Resources result.
    /// Otherwise it is the cache, then Resources. Resources is asked only for the plain name, a 2x
    /// variant comes only from the cache, and loaded textures are not cached. For AMMO on retina,
    /// the final cache check returns the built strip. Null if nothing matches.
    /// </summary>
    private Texture GetTexture(string textureName)
    {
        Texture texture = null;
        if (Global.IsRetina())
        {
            string textureRetinaName = textureName + "2x";
            Texture tex = GetTextureFromDictionary(textureRetinaName);
            if (tex != null)
            {
                return tex;
            }
            // load the regular texture from resources
            Texture retinaTexture = Resources.Load(textureName) as Texture;
            if (retinaTexture != null)
            {
                texture = retinaTexture;
            }
            // final check
            tex = GetTextureFromDictionary(textureName);
            if(tex != null)
            {
                return tex;
            }
        }
        else
        {
            Texture tex = GetTextureFromDictionary(textureName);
            if (tex != null)
            {
                return tex;
            }
            // if not retina then just get regular texture
            texture = Resources.Load(textureName) as Texture;
        }
        
        return texture;
    }
    
    /// <summary>
    /// Same lookup as GetTexture, but the fallback reads a public field of this component named
    /// after the texture, through GetField. On retina it tries only the field named with 2x and
    /// never falls back to the plain name, so a missing 2x field gives null.
    /// </summary>
    private Texture GetTextureByProperty(string textureName)
    {
        Texture texture = null;
        if (Global.IsRetina())
        {
            string textureRetinaName = textureName + "2x";
            Texture tex = GetTextureFromDictionary(textureRetinaName);
            if (tex != null)
            {
                return tex;
            }
            // try to get 2x first
            Texture retinaTexture = GetField(this, textureRetinaName) as Texture;
            if (retinaTexture != null)
            {
                texture = retinaTexture;
            }
        }
        else
        {
            Texture tex = GetTextureFromDictionary(textureName);
            if (tex != null)
            {
                return tex;
            }
            // if not retina then just get regular texture
            texture = GetField(this, textureName) as Texture;
        }
        
        return texture;
    }

    /// <summary>
    /// On retina every call draws in LegendaryText2x whatever style is passed. BoldText, CursedText
    /// and Divider therefore take effect only on other screens.
    /// </summary>
    private void WriteText(string text, string style)
    {
        if(Global.IsRetina())
        {
            style = "LegendaryText2x";
        }
        GUILayout.Label(text, style);
    }

    /// <summary>
    /// Runs on every GUI event while the results are shown, so these steps repeat with the same
    /// values. It raises Global.MaxAchievedLevel to the loaded build index, picks the stars from
    /// the score and saves. Stars start at 1, become 2 at TwoStarThreshold and 3 at
    /// ThreeStarThreshold. The three-star test comes last, so it wins. With thresholds 3000 and
    /// 6000, a score of 5000 earns 2 and 6000 earns 3. The window is full height and inset 1/15 of
    /// the width on each side.
    /// </summary>
    public void LevelSucceededGUI()
    {
        GUI.skin = customSkin;
        int winWidth = GetScreenWidth();
        int winHeight = GetScreenHeight();
        int maxCellRows = 10;
        if (winHeight <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = winWidth / 15;
        int shiftYY = winHeight / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, 0, winWidth - shiftXX * 2, winHeight);

        if (Global.MaxAchievedLevel < Application.loadedLevel)
        {
            Global.MaxAchievedLevel = Application.loadedLevel;
        }
        numberOfBonuses = 1;
        StateManager.Instance.Stars = 1;
        if (StateManager.Instance.Score >= StateManager.Instance.TwoStarThreshold)
        {
            numberOfBonuses = 2;
            StateManager.Instance.Stars = 2;
        }

        if (StateManager.Instance.Score >= StateManager.Instance.ThreeStarThreshold)
        {
            numberOfBonuses = 3;
            StateManager.Instance.Stars = 3;
        }

        StateManager.Instance.HighestLevelAchieved = Global.MaxAchievedLevel;
        StateManager.Instance.Save();
        GUI.Window(0, fullScreenRect, LevelSucceededGUIHelper, "");
    }

    /// <summary>
    /// Results body: the title, then a quarter-height gap and the score, with NEW HIGHSCORE when
    /// Score exceeds HighScore. Levels, Refresh and Play2 buttons run along the window's bottom
    /// edge, and the star animation plays. Time stays frozen while this is shown. Refresh and Play2
    /// set it back to 1 before loading.
    /// </summary>
    public void LevelSucceededGUIHelper(int windowID)
    {
        GUI.skin = customSkin;
        SetDefaultTextColor();
        Time.timeScale = 0f;
        int winWidth = GetScreenWidth();
        int winHeight = GetScreenHeight();
        int maxCellRows = 10;
        if (winHeight <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = winWidth / 15;
        int shiftYY = winHeight / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, 0, winWidth - shiftXX * 2, winHeight);
        AddSpikes(fullScreenRect.width);
        GUILayout.BeginVertical();
        WriteText("Level Cleared!","LegendaryText");

        GUILayout.Label(string.Empty, "Divider");
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        float scoreYOffset = fullScreenRect.height / 4.0f;
        GUILayout.Space(scoreYOffset);
        GUILayout.Label(string.Empty, "Divider");
        // visibleScore is what gets shown, while the high-score test uses Score. N0 formats with
        // group separators and no decimals, in the current culture's format.
        string score = StateManager.Instance.visibleScore.ToString("N0");
        WriteText("Score: " + score, "LegendaryText");
        if (StateManager.Instance.Score > StateManager.Instance.HighScore)
        {
            WriteText("NEW HIGHSCORE!", "LegendaryText");
        }

        GUILayout.Space(10.0f);
        GUILayout.Label(string.Empty, "Divider");
        GUILayout.EndVertical();
        // 3 rows
        int options = 3;
        int rows = 1;
        int xSize = Convert.ToInt32(fullScreenRect.width / options);
        int ySize = Convert.ToInt32(fullScreenRect.height / rows);
        float optionsButtonScale = 0.55f;
        int buttonWidthVar = Convert.ToInt32(xSize * optionsButtonScale);
        int buttonHeightVar = Convert.ToInt32(ySize * optionsButtonScale);
        int yPos = 0;
        Rect levelsRect = new Rect((fullScreenRect.width / 4) - (buttonWidthVar / 2), fullScreenRect.height - buttonHeightVar - yPos, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(levelsRect, GetTexture("Levels"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(levelsRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(PickLevelMenuGUI);
        }

        Rect refreshRect = new Rect((fullScreenRect.width / 2) - (buttonWidthVar / 2), fullScreenRect.height - buttonHeightVar - yPos, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(refreshRect, GetTexture("Refresh"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(refreshRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            Time.timeScale = 1.0f;
            LoadGameLevel(Application.loadedLevel);
        }

        Rect nextRect = new Rect((fullScreenRect.width / 4) * 3 - (buttonWidthVar / 2), fullScreenRect.height - buttonHeightVar - yPos, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(nextRect, GetTexture("Play2"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(nextRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            // The next level is the current build index plus one, loaded through the loading
            // screen.
            levelToLoad = (Application.loadedLevel + 1);
            Time.timeScale = 1.0f;
            currentGUIMethod = new GUIMethod(LoadingMenuGUI);
        }

        // starState picks how many stars are drawn on this call. During a tween, the star being
        // moved is already drawn at its current x.
        if (numberOfBonuses > 0)
        {
            if (starState == 0)
            {
                GUI.DrawTexture(star1CurrentLocation, GetTexture("star"), ScaleMode.ScaleToFit, true);
            }
            if (starState == 1)
            {
                GUI.DrawTexture(star1CurrentLocation, GetTexture("star"), ScaleMode.ScaleToFit, true);
                GUI.DrawTexture(star2CurrentLocation, GetTexture("star"), ScaleMode.ScaleToFit, true);
            }
            if (starState == 2)
            {
                GUI.DrawTexture(star1CurrentLocation, GetTexture("star"), ScaleMode.ScaleToFit, true);
                GUI.DrawTexture(star2CurrentLocation, GetTexture("star"), ScaleMode.ScaleToFit, true);
                GUI.DrawTexture(star3CurrentLocation, GetTexture("star"), ScaleMode.ScaleToFit, true);
            }

            // Targets are built once, centred in the window. starWidthSize is 150 with a 5 pixel
            // gap, or 400 and 10 on retina. On a 1024-wide screen the window is 888 wide and the
            // centre slot starts at 444 - 75 = 369. Three stars go to 214, 369 and 524, two stars
            // to 289 and 449, and one star to 369. Each star tweens from x -180.
            if (!starAnimationStarted)
            {
                starAnimationStarted = true;
                int starWidthSize = 150;
                int starGap = 5;
                if (Global.IsRetina())
                {
                    starWidthSize = 400;
                    starGap = 10;
                }
                switch (numberOfBonuses)
                {
                    case 1: {

                            float oneStarBonusWidthLocation = fullScreenRect.width / 2.0f - (starWidthSize / 2.0f);
                            starAnimationStates.Clear();
                            // first star
                            StarStateParms s1 = new StarStateParms();
                            s1.from = -180;
                            s1.to = oneStarBonusWidthLocation;
                            s1.updateFunc = "ChangeStarLocation1";
                            s1.rect = star1CurrentLocation;
                            starAnimationStates.Add(s1);
                            BeginAnimateStarBonus();
                        break;
                    }
                    case 2:
                    {
                        float oneStarBonusWidthLocation = fullScreenRect.width / 2.0f - (starWidthSize / 2.0f);
                        starAnimationStates.Clear();
                        // first star
                        StarStateParms s1 = new StarStateParms();
                        s1.from = -180;
                        s1.to = (oneStarBonusWidthLocation - starWidthSize/2.0f - starGap);
                        s1.updateFunc = "ChangeStarLocation1";
                        s1.rect = star1CurrentLocation;
                        starAnimationStates.Add(s1);
                            // second star
                        StarStateParms s2 = new StarStateParms();
                        s2.from = -180;
                        s2.to = (oneStarBonusWidthLocation + starWidthSize/2.0f + starGap);
                        s2.updateFunc = "ChangeStarLocation2";
                        s2.rect = star2CurrentLocation;
                        starAnimationStates.Add(s2);

                        BeginAnimateStarBonus();
                            break;
                    }
                    case 3:
                    {
                        float oneStarBonusWidthLocation = fullScreenRect.width / 2.0f - (starWidthSize / 2.0f);
                        starAnimationStates.Clear();
                        // first star
                        StarStateParms s1 = new StarStateParms();
                        s1.from = -180;
                        s1.to = (oneStarBonusWidthLocation - starWidthSize - starGap);
                        s1.updateFunc = "ChangeStarLocation1";
                        s1.rect = star1CurrentLocation;
                        starAnimationStates.Add(s1);
                            // second star
                        StarStateParms s2 = new StarStateParms();
                        s2.from = -180;
                        s2.to = (oneStarBonusWidthLocation);
                        s2.updateFunc = "ChangeStarLocation2";
                        s2.rect = star2CurrentLocation;
                        starAnimationStates.Add(s2);

                            // third star
                        StarStateParms s3 = new StarStateParms();
                        s3.from = -180;
                        s3.to = (oneStarBonusWidthLocation + starWidthSize + starGap);
                        s3.updateFunc = "ChangeStarLocation3";
                        s3.rect = star3CurrentLocation;
                        starAnimationStates.Add(s3);
                        BeginAnimateStarBonus();
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the tween described by the entry at starState. starState must be a valid index into
    /// starAnimationStates; it stays valid because OnFinishedAnimatingStar calls this only while
    /// entries remain.
    /// </summary>
    public void BeginAnimateStarBonus()
    {
        StarStateParms pstar = (StarStateParms)starAnimationStates[starState];
        if (pstar != null)
        {
            AnimateStarBonus(pstar.updateFunc, pstar.from, pstar.to);
        }
    }

    /// <summary>
    /// iTween calls this when a star's tween completes. It plays the powerup sound, advances
    /// starState and starts the next star while any remain. After the last, starState is set to
    /// numberOfBonuses - 1 so the draw code keeps showing every earned star. With 2 stars it goes
    /// 0, 1, 2 and settles at 1.
    /// </summary>
    public void OnFinishedAnimatingStar()
    {
        // show stars in proper location
        AudioController.Play("powerup_12_simple");
        starState++;
        if (starState < starAnimationStates.Count)
        {
            BeginAnimateStarBonus();
        }
        else
        {
            starState = numberOfBonuses - 1;
        }
    }

    /// <summary>
    /// Tweens a float from the from value to the to value over 0.75 seconds with exponential
    /// ease-in. Each value is sent to the method named updateFunc on this GameObject, and
    /// OnFinishedAnimatingStar is called at the end. ignoretimescale lets the tween run while the
    /// results screen holds time scale at 0.
    /// </summary>
    public void AnimateStarBonus(string updateFunc, float from, float to)
    {
        object[] paramsList = { "from", from, "to", to, "onupdate", updateFunc, "ignoretimescale", true, "easetype", iTween.EaseType.easeInExpo, "time", 0.75, "oncomplete", "OnFinishedAnimatingStar" };
        iTween.ValueTo(gameObject, iTween.Hash(paramsList));
    }

    /// <summary>
    /// Receives the tweened x for the first star and sets a fixed y and square size: y 250 and 300
    /// pixels on retina, y 150 and 150 pixels otherwise. The second and third star methods do the
    /// same for their own rects.
    /// </summary>
    public void ChangeStarLocation1(float i)
    {
        star1CurrentLocation.x = i;
        if (Global.IsRetina())
        {
            star1CurrentLocation.y = 250;
            star1CurrentLocation.width = 300;
            star1CurrentLocation.height = 300;
        }
        else
        {
            star1CurrentLocation.y = 150;
            star1CurrentLocation.width = 150;
            star1CurrentLocation.height = 150;
        }
    }

    public void ChangeStarLocation2(float i)
    {
        star2CurrentLocation.x = i;

        if (Global.IsRetina())
        {
            star2CurrentLocation.y = 250;
            star2CurrentLocation.width = 300;
            star2CurrentLocation.height = 300;
        }
        else
        {
            star2CurrentLocation.y = 150;
            star2CurrentLocation.width = 150;
            star2CurrentLocation.height = 150;
        }
    }

    public void ChangeStarLocation3(float i)
    {
        star3CurrentLocation.x = i;

        if (Global.IsRetina())
        {
            star3CurrentLocation.y = 250;
            star3CurrentLocation.width = 300;
            star3CurrentLocation.height = 300;
        }
        else
        {
            star3CurrentLocation.y = 150;
            star3CurrentLocation.width = 150;
            star3CurrentLocation.height = 150;
        }
    }

    /// <summary>
    /// Failure screen: inset and shortened like the pause window, with its body drawn by
    /// LevelFailedGUIHelper.
    /// </summary>
    public void LevelFailedGUI()
    {
        GUI.skin = customSkin;
        int maxCellRows = 10;
        if (Screen.height <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = Screen.width / 15;
        int shiftYY = Screen.height / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - (shiftYY * 4));
        GUI.Window(0, fullScreenRect, LevelFailedGUIHelper, "");

    }

    /// <summary>
    /// Failure body: the title, then Levels and Refresh buttons at one quarter and one half of the
    /// width. They are lifted 50 pixels above the window's bottom edge, or 100 on retina. Time
    /// stays frozen until Refresh sets it back to 1 and reloads the level.
    /// </summary>
    public void LevelFailedGUIHelper(int windowID)
    {
        GUI.skin = customSkin;
        SetDefaultTextColor();
        Time.timeScale = 0f;
        int maxCellRows = 10;
        if (Screen.height <= 320)
        {
            maxCellRows = 20;
        }
        int shiftXX = Screen.width / 15;
        int shiftYY = Screen.height / maxCellRows;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height - (shiftYY * 4));
        AddSpikes(fullScreenRect.width);
        GUILayout.BeginVertical();
        WriteText("Failed to Clear Level", "LegendaryText");

        GUILayout.Label(string.Empty, "Divider");
        GUILayout.EndVertical();
        // 3 rows
        int options = 3;
        int rows = 1;
        int xSize = Convert.ToInt32(fullScreenRect.width / options);
        int ySize = Convert.ToInt32(fullScreenRect.height / rows);
        float optionsButtonScale = 0.55f;
        int buttonWidthVar = Convert.ToInt32(xSize * optionsButtonScale);
        int buttonHeightVar = Convert.ToInt32(ySize * optionsButtonScale);
        int yPos = 50;
        if(Global.IsRetina())
        {
            yPos = 100;
        }
        Rect levelsRect = new Rect((fullScreenRect.width / 4) - (buttonWidthVar / 2), fullScreenRect.height - buttonHeightVar - yPos, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(levelsRect, GetTexture("Levels"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(levelsRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(PickLevelMenuGUI);
        }

        Rect refreshRect = new Rect((fullScreenRect.width / 2) - (buttonWidthVar / 2), fullScreenRect.height - buttonHeightVar - yPos, buttonWidthVar, buttonHeightVar);
        GUI.DrawTexture(refreshRect, GetTexture("Refresh"), ScaleMode.ScaleToFit, true);

        if (GUI.Button(refreshRect, string.Empty, buttonStyle))
        {
            AudioController.Play("Menu");
            Time.timeScale = 1.0f;
            LoadGameLevel(Application.loadedLevel);
        }
    }

    /// <summary>
    /// OnGUI runs once per GUI event, often several times a frame, so every step below repeats per
    /// event. It draws the current screen, recounts eggs and small dragons by tag, draws the score
    /// and ammo strip on top, then tests for a win or loss with the fresh counts.
    /// </summary>
    public void OnGUI()
    {
        if (currentGUIMethod != null)
            currentGUIMethod();
        // The counts must be taken before CheckLevelSucceeded, which reads them.
        Global.ActiveEggs = GameObject.FindGameObjectsWithTag("DragonEgg").GetLength(0);
        Global.SmallDragons = GameObject.FindGameObjectsWithTag("DragonSmall").GetLength(0);
        DrawScore();
        DrawShots();
        CheckLevelSucceeded();
    }

    /// <summary>
    /// Lists the shots still to fire from the launcher's CannonBallTypes component, with the next
    /// shot last. When currentBall is 0 the list is firstBallType followed by all of
    /// cannonBallTypes. Otherwise it is cannonBallTypes from currentBall - 1 on. For example, types
    /// [1, 2, 0] with firstBallType 0 give [0, 1, 2, 0], reversed to [0, 2, 1, 0], and
    /// BuildRemainingShotsTexture draws cells for 0, 2 and 1. Returns null if the launcher or the
    /// component is missing.
    /// </summary>
    private ArrayList GetRemainingShots()
    {
        GameObject launcher = GameObject.Find("launcher");
        if(launcher != null)
        {
            CannonBallTypes cbt = (CannonBallTypes)launcher.GetComponent("CannonBallTypes");
            if(cbt != null)
            {
                ArrayList remainingShots = new ArrayList();
                if(cbt.currentBall == 0)
                {
                    remainingShots.Add(cbt.firstBallType);
                    for(int i = cbt.currentBall; i < cbt.cannonBallTypes.GetLength(0); i++)
                    {
                        remainingShots.Add(cbt.cannonBallTypes[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < cbt.cannonBallTypes.GetLength(0); i++)
                    {
                        if (i >= cbt.currentBall - 1)
                        {
                            remainingShots.Add(cbt.cannonBallTypes[i]);
                        }
                    }
                }
                remainingShots.Reverse();
                return remainingShots;
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the prebuilt AMMO strip at the bottom left, scaled to _shotHeight and clipped by the
    /// GUI group to Global.RemainingShots - 1 shot widths. With _shotHeight 96, one shot is 146 *
    /// 96 / 256 = 54 pixels and a 438-wide strip scales to 164. With 3 shots left the group is 108
    /// wide, so two icons show from the left. At 1 shot or fewer the group has no width and nothing
    /// shows.
    /// </summary>
    private void DrawShots()
    {
        int shotWidth = (146 * _shotHeight) / 256;
        Texture2D resource = (Texture2D)GetTexture("AMMO");
        if (resource == null)
        {
            return;
        }
        int textureWidth = (resource.width * _shotHeight) / 256;
        int width = ((Global.RemainingShots-1) * shotWidth);
        
        Rect groupRect = new Rect(0, Screen.height - _shotHeight, width, _shotHeight);
        // crop the area from the resource shot figure out how much we have and display it 
        Rect textureRect = new Rect(0, 0, textureWidth, _shotHeight);
        GUI.BeginGroup(groupRect);
        GUI.DrawTexture(textureRect, resource, ScaleMode.ScaleAndCrop, true, 0);
        GUI.EndGroup();
    }

    /// <summary>
    /// Draws the score line in a box across the top, 10 pixels down and 100 tall, unless
    /// CanDrawScore is off. It first sets the shared text style to TextColor and centred alignment.
    /// The label gives the egg count, then the small dragon count only when any remain, then the
    /// level number, the visible score and the high score, each number with N0 group separators.
    /// </summary>
    private void DrawScore()
    {
        if(!CanDrawScore)
        {
            return;
        }
        // Unity's implicit Object test skips the assignment when no skin is set, leaving the
        // current skin in place.
        if (customSkin)
        {
            GUI.skin = customSkin;
        }
        string style = "LegendaryText";
        if (Global.IsRetina())
        {
            style = "LegendaryText2x";
        }
        GUIStyle scoreStyle = GUI.skin.GetStyle(style);
        scoreStyle.normal.textColor = TextColor;

        scoreStyle.alignment = TextAnchor.MiddleCenter;
        scoreStyle.fontStyle = FontStyle.Normal;
        GUILayout.BeginArea(new Rect(0, 10, Screen.width - 10, 100));
        
        string score = StateManager.Instance.visibleScore.ToString("N0");
        int highScoreInt = StateManager.Instance.HighScore;
        string highScore = highScoreInt.ToString("N0");
        string label = "Eggs: " + Global.ActiveEggs;
        if(Global.SmallDragons > 0)
        {
            label += "    Small Dragons: " + Global.SmallDragons;
        }
        label += "    Level: " + Global.CurrentLevel + "   Score: "+ score+ "  High Score: "+highScore;
        GUILayout.Box(label, scoreStyle);
        GUILayout.EndArea();
        
    }

    /// <summary>
    /// Lets other scripts put up any screen. It takes effect from the next OnGUI call.
    /// </summary>
    public void ShowGUIMenu(GUIMethod method)
    {
        currentGUIMethod = method;
    }
    
    /// <summary>
    /// Win and loss are checked on every OnGUI call, and each result's menu is started once. The
    /// level is won once no eggs and no small dragons remain. It is lost only when shots are
    /// exhausted, enemies remain and the scene has settled.
    /// </summary>
    private void CheckLevelSucceeded()
    {
        // EXIT LEVEL CONDITIONS
        if (Global.ActiveEggs < 1 && Global.SmallDragons < 1)
        {
            // Set on every call while the level stays cleared. The latch below limits the success
            // coroutine to one start.
            Global.LevelComplete = true;
            if (!levelSucceeded)
            {
                levelSucceeded = true;
                StartCoroutine("ShowLevelSucceededMenu");
            }
        }
        // check for failure
        else if (Global.RemainingShots < 1 && !levelFailed)
        {
            // out of shots
            if (Global.ActiveEggs > 0 || Global.SmallDragons > 0)
            {
                // While any GameObject that has a rigidbody and whose tag holds none of
                // EnemyProjectile, Dragon or Treasure moves faster than 5 units per second, the
                // check waits for a later call. Otherwise the failed menu starts.
                object[] gos = FindObjectsOfType(typeof(GameObject));
                foreach (GameObject go in gos)
                {
                    if(go.rigidbody == null){
                        continue;
                    }
                    if(go.tag.Contains("EnemyProjectile") || go.tag.Contains("Dragon") || go.tag.Contains("Treasure")){
                        continue;
                    }
                    if (go.rigidbody.velocity.magnitude > 5.0f)
                    {
                        return;
                    }
                }
                // Latched before the coroutine starts, so later calls skip the failure branch.
                levelFailed = true;
                StartCoroutine("ShowLevelFailedMenu");
            }
        }
        return;
    }

    /// <summary>
    /// Replaces the object tagged Dragon with a vanish effect scaled 9 times, waits, then records
    /// progress and shows a result screen with time frozen. WaitForSeconds counts scaled time, so
    /// pausing during the 5 seconds delays the screen.
    /// </summary>
    private IEnumerator ShowLevelSucceededMenu()
    {
        // destroy Dragon - it flies off
        
        GameObject dragon = GameObject.FindGameObjectWithTag("Dragon");
        if (dragon != null)
        {
            GameObject effect = Instantiate(Resources.Load("DynamicElements_Effects/FireEffects/VanishEffect"), dragon.transform.position, Quaternion.identity) as GameObject;
            effect.transform.localScale = new Vector3(9.0f, 9.0f, 9.0f);
            Destroy(dragon);
            System.GC.Collect();
        }
        yield return new WaitForSeconds(5);
        Global.LevelComplete = true;
        if (Global.MaxAchievedLevel < Application.loadedLevel)
        {
            Global.MaxAchievedLevel = Application.loadedLevel;
        }
        // Clearing level 15, the last, shows the victory window instead of the normal results screen.
        if (Application.loadedLevel >= 15)
        {
            currentGUIMethod = new GUIMethod(FinishedGameWindow);
        }
        else
        {
            currentGUIMethod = new GUIMethod(LevelSucceededGUI);
        }
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Removes the dragon the same way as on success, then after 3 seconds shows the failure screen
    /// and freezes time.
    /// </summary>
    private IEnumerator ShowLevelFailedMenu()
    {
        GameObject dragon = GameObject.FindGameObjectWithTag("Dragon");
        if (dragon != null)
        {
            GameObject effect = Instantiate(Resources.Load("DynamicElements_Effects/FireEffects/VanishEffect"), dragon.transform.position, Quaternion.identity) as GameObject;
            effect.transform.localScale = new Vector3(9.0f, 9.0f, 9.0f);
            Destroy(dragon);
            System.GC.Collect();
        }
        yield return new WaitForSeconds(3); // wait some extra seconds because there are shots that are still moving
        currentGUIMethod = new GUIMethod(LevelFailedGUI);
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Victory screen: a window covering the whole screen.
    /// </summary>
    public void FinishedGameWindow()
    {
        GUI.skin = customSkin;
        int shiftXX = 0;
        int shiftYY = 0;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height + shiftYY * 2);
        GUI.Window(0, fullScreenRect, FinishedGameWindowHelper, "");
    }

    /// <summary>
    /// Shows the closing text and a Close button centred three quarters of the way down. The button
    /// is 160 by 50, or 320 by 100 on retina, and returns to the main menu.
    /// </summary>
    private void FinishedGameWindowHelper(int windowID)
    {
        int shiftXX = 0;
        int shiftYY = 0;
        Rect fullScreenRect = new Rect(shiftXX, shiftYY, Screen.width - shiftXX * 2, Screen.height + shiftYY * 2);
        AddSpikes(fullScreenRect.width);
        GUIStyle labelStyle = GUI.skin.GetStyle("LegendaryText");

        GUILayout.BeginVertical();
        GUILayout.Space(20.0f);
        GUILayout.Label("Victory!", "LegendaryText");
        WriteText("", "Divider");
        WriteText("You have driven the dragons out of the land...  for now.", "BoldText");
        GUILayout.Space(20.0f);
        WriteText("The dragons are regrouping in a volcanic region...", "BoldText");
        WriteText("More free levels coming soon!", "CursedText");
        GUILayout.EndVertical();

        int buttonExitWidth = 160;
        int buttonExitHeight = 50;
        if (Global.IsRetina())
        {
            buttonExitWidth *= 2;
            buttonExitHeight *= 2;
        }
        if (GUI.Button(new Rect(fullScreenRect.width / 2.0f - buttonExitWidth / 2.0f, fullScreenRect.height - (fullScreenRect.height / 4.0f), buttonExitWidth, buttonExitHeight), "Close"))
        {
            AudioController.Play("Menu");
            currentGUIMethod = new GUIMethod(MainMenuGUI);
        }
    }

    /// <summary>
    /// Loads a scene by build index. It first empties the texture cache, dropping this scene's AMMO
    /// strip, and frees unused assets. It then resets the completion flag and time scale so the new
    /// scene runs, and records the index in Global.CurrentLevel. Finally it clears aiming, returns
    /// to the in-play screen, puts stones and wood to sleep and turns music on.
    /// </summary>
    private void LoadGameLevel(int index)
    {
        ClearDictionary();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Global.LevelComplete = false;
        Time.timeScale = 1;
        Application.LoadLevel(index);
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Global.CurrentLevel = index;
        Global.IsAiming = false;
        currentGUIMethod = new GUIMethod(InGameMenuGUI);
        SetRigidBodiesToSleep();
        AudioController.EnableMusic(true);
    }

    /// <summary>
    /// Name-based load, used for the tutorial. Unlike the index overload, it keeps the texture
    /// cache and leaves Global.CurrentLevel unchanged. The other steps are the same.
    /// </summary>
    private void LoadGameLevel(string levelName)
    {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Global.LevelComplete = false;
        Time.timeScale = 1;
        Application.LoadLevel(levelName);
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        Global.IsAiming = false;
        currentGUIMethod = new GUIMethod(InGameMenuGUI);
        SetRigidBodiesToSleep();
        AudioController.EnableMusic(true);
    }

    /// <summary>
    /// Calls Sleep on every Stone and Wood rigidbody, so those bodies stay at rest until a
    /// collision or force wakes them.
    /// </summary>
    private void SetRigidBodiesToSleep()
    {
        GameObject[] stones = GameObject.FindGameObjectsWithTag("Stone");
        foreach(GameObject stone in stones) {
            if(stone != null && stone.rigidbody != null) {
                stone.rigidbody.Sleep();
            }
        }
        GameObject[] woods = GameObject.FindGameObjectsWithTag("Wood");
        foreach(GameObject wood in woods) {
            if(wood != null && wood.rigidbody != null) {
                wood.rigidbody.Sleep();
            }
        }
    }
}
