/*
 * Draws the in-game HUD and the pause and game-over menus with Unity's immediate-mode GUI, reading
 * state each pass from the LevelLogic, KeyControl and FireScript components on the same object.
 * OnGUI picks one of three screens from LevelLogic's over and paused flags. The running screen
 * draws the sidebar, radar, recharge bar and score, while both menu screens darken the view and
 * send clicks through DisplayMenuItems to ExecuteAction. Every size and offset is multiplied by
 * one factor, the screen height over the sidebar texture's height, so layout values are given in
 * sidebar-texture pixels. Start must run before OnGUI, because it caches the style defaults and
 * fills the menu texture tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIScript : MonoBehaviour
{
    /// <summary>
    /// Menu item under the mouse in the previous GUI pass, or -1 for none; comparing against it
    /// plays the hover sound only when the pointer moves onto a different item.
    /// </summary>
    private int overIndex = -1;

    // configuration options
    public float radarAngleCorrection;
    public bool usePauseBlurEffect;

    // gui assets
    public Texture sidebar;
    public Texture firebarBottom;
    public Texture firebarTop;
    public Texture firebarScale;
    public Texture rechargebarBottom;
    public Texture rechargebarScale;
    public Texture radarTop;
    public Texture radarBottom;
    public Texture radarTarget;
    public Texture radarTargetHot;    
    public Texture timeContainer;
    public GUIStyle timeStyle;
    public Color timeRunningLowColor;
    /// <summary>
    /// Restored to timeStyle whenever the remaining time is above the low threshold, since the
    /// low-time color overwrites the style itself.
    /// </summary>
    private Color timeNormalColor;
    /// <summary>
    /// These defaults are cached in Start because the draw methods overwrite the styles' fontSize
    /// on every pass; scaling from the cached value keeps the size from compounding frame after
    /// frame.
    /// </summary>
    private float timeDefaultFontSize;
    public Texture scoreContainer;
    public Texture pauseTexture;
    private float scoreDefaultFontSize;
    private float scoreStatisticsDefaultFontSize;
    private float accuracyStatisticsDefaultFontSize;

    public Texture notYetRechargedTexture;
    /// <summary>
    /// Time.time of the latest SetNotYetRechargedVisible(true) call, or 0 while hidden; Update
    /// hides the warning once displayNotYetRechargedDelay has passed since then.
    /// </summary>
    private float displayNotYetRechargedLastCallTime;
    private bool notYetRechargedVisible;

    public Camera ballCamera;
    private LevelLogic levelLogic;
    private KeyControl keyControl;
    private FireScript fireScript;
    private GameMenuItems[] pauseItems = new GameMenuItems[] { GameMenuItems.RESUME, GameMenuItems.RESTART };
    private GameMenuItems[] gameOverItems = new GameMenuItems[] { GameMenuItems.PLAY_AGAIN };
    public Texture resumeTexture;
    public Texture resumeOverTexture;
    public Texture playAgainTexture;
    public Texture playAgainOverTexture;
    public Texture exitTexture;
    public Texture exitOverTexture;
    public Texture restartTexture;
    public Texture restartOverTexture;
    public Texture gameOverTexture;

    // sounds
    public AudioClip overSound;
    public AudioClip clickSound;
    public AudioClip timeRunningLowBeep;

    // configs
    public bool displaySidebar = true;
    public bool displayRemainingTime = true;
    public bool displayFirebar = true;
    public bool displayRechargebar = true;
    public bool displayScore = true;
    public bool displayNotYetRecharged = true;
    public bool displayRadar = true;
    public bool usePauseTexture = true;
    public int timeRunningLowThreshold = 20;
    public float pauseTextureOpacity = 0.5f;
    public float displayNotYetRechargedDelay = 0.3f;
    public float timeContainerX = 82;
    public float timeContainerY = 16;
    public float firebarX = 310;
    public float firebarY = 368;
    public float rechargebarOffsetY = 25;
    public float cameraViewportX = 59;
    public float cameraViewportY = 128;
    public float cameraViewportWidth = 306;
    public float cameraViewportHeight = 168;
    public float gameOverTextureTop = 50;
    public float statisticsLeft = 380;
    public float statisticsWidth = 325;
    public float statisticsHeight = 150;
    public float scoreStatisticsTop = 95;
    public float accuracyStatisticsTop = 285;
    public GUIStyle scoreStyle;
    public GUIStyle scoreStatisticsStyle;
    public float maxRadarDistance = 110;
    public GUIStyle accuracyStatisticsStyle;

    /// <summary>
    /// textures, texturesOver and rects are all indexed by the integer value of a GameMenuItems
    /// entry, so every menu value must fall in 0..3 to fit these four-slot arrays.
    /// </summary>
    private Texture[] textures;
    private Texture[] texturesOver;
    private Rect[] rects;
    /// <summary>
    /// Time.time does not change within a frame while OnGUI can run several times per frame, so
    /// requiring a later time than this lets at most one click act per frame.
    /// </summary>
    private float lastMouseTime;
    /// <summary>
    /// Flipped on every Update; DrawRadar overlays the hot-target texture only on frames where it
    /// is true, so hot targets blink.
    /// </summary>
    private bool oddeven;
    private BlurEffect blurEffect;

    void Start()
    {
        timeNormalColor = timeStyle.normal.textColor;
        timeDefaultFontSize = timeStyle.fontSize;
        scoreDefaultFontSize = scoreStyle.fontSize;
        scoreStatisticsDefaultFontSize = scoreStatisticsStyle.fontSize;
        accuracyStatisticsDefaultFontSize = accuracyStatisticsStyle.fontSize;
        levelLogic = GetComponent<LevelLogic>();
        keyControl = GetComponent<KeyControl>();
        fireScript = GetComponent<FireScript>();

        // One slot per GameMenuItems value; DisplayMenuItems resizes and repositions the rects on
        // every pass.
        textures = new Texture[4];
        texturesOver = new Texture[4];
        rects = new Rect[] {
            new Rect(0, 0, 0, 0),
            new Rect(0, 0, 0, 0),
            new Rect(0, 0, 0, 0),
            new Rect(0, 0, 0, 0)
        };

        textures[(int)GameMenuItems.RESUME] = resumeTexture;
        textures[(int)GameMenuItems.RESTART] = restartTexture;
        textures[(int)GameMenuItems.EXIT] = exitTexture;
        textures[(int)GameMenuItems.PLAY_AGAIN] = playAgainTexture;
        texturesOver[(int)GameMenuItems.RESUME] = resumeOverTexture;
        texturesOver[(int)GameMenuItems.RESTART] = restartOverTexture;
        texturesOver[(int)GameMenuItems.EXIT] = exitOverTexture;
        texturesOver[(int)GameMenuItems.PLAY_AGAIN] = playAgainOverTexture;

        // grab the blur effect object
        blurEffect = Camera.main.GetComponent<BlurEffect>();
    }

    void Update()
    {
        // pause "not yet ready" display when the player is not holding down button
        if (notYetRechargedVisible && displayNotYetRechargedLastCallTime != 0 &&
            Time.time >= displayNotYetRechargedLastCallTime + displayNotYetRechargedDelay)
        {
            SetNotYetRechargedVisible(false);
        }

        oddeven = !oddeven;
    }

    void OnGUI()
    {
        // calculate screen resize factor
        float factor = (float)Screen.height / sidebar.height;
        // The game-over check comes first, so once the round ends the game-over menu is shown even
        // though LevelLogic has also paused the game.
        if (!levelLogic.IsOver())
        {
            if (!levelLogic.IsPaused())
            {
                // draw GUI
                if (displaySidebar)
                {
                    DrawSidebar(factor);
                }
                if (displayRadar)
                {
                    DrawRadar(factor);
                }
                if (displayRechargebar)
                {
                    DrawRechargebar(factor);
                }
                if (displayScore)
                {
                    DisplayScore(factor);
                }

                // remove pause effect
                DrawPauseEffect(false);
            } 
            else
            {
                // pause menu
                DisplayPauseMenu(factor);
            }
        }
        else
        {
            // game over
            DisplayGameOverMenu(factor);
        }
    }

    // draws the score
    void DisplayScore(float factor)
    {
       // The score box sits at the top-left corner, drawn at the container texture's size times
       // factor.
       Rect rect = new Rect(0, 0, factor * scoreContainer.width, factor * scoreContainer.height);
       GUI.DrawTexture(rect, scoreContainer);

       scoreStyle.fontSize = (int)(scoreDefaultFontSize * factor);

       // The label keeps the box's top-left corner but is 20 scaled pixels narrower and shorter,
       // so the style's alignment places the score inside the container artwork.
       rect.width -= factor * 20;
       rect.height -= factor * 20;
       GUI.Label(rect, levelLogic.GetStatistics().GetScore().ToString(), scoreStyle);
    }

    // pause menu menu
    void DisplayPauseMenu(float factor)
    {
        // The darkening is drawn first, so it lies beneath the buttons drawn afterwards.
        DrawPauseEffect(true);
        DisplayMenuItems(pauseItems, Screen.height * .5f, factor);
    }

    void DisplayMenuItems(GameMenuItems[] items, float verticalCenter, float factor)
    {
        int numItems = items.Length;
        int spaceBetweenItems = (int)(factor * 50);
        // GUI coordinates start at the top-left while Input.mousePosition starts at the
        // bottom-left, so y is flipped before hit-testing.
        Vector2 mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
       
        // get sum of heights
        float totalHeight = 0;
        // This first pass only sizes each item, so the stack's height is known before any item is
        // placed; the sum holds texture heights alone.
        for(int i = 0; i < numItems; i++)
        {
            int index = (int)items[i];
            rects[index].width = factor * textures[index].width;
            rects[index].height = factor * textures[index].height;
            totalHeight += rects[index].height;
        }

        // determine vertical top
        int top = (int)(verticalCenter - totalHeight / 2);

        // draw all items
        int newOverIndex = -1;
        for (int i = 0; i < numItems; i++)
        {
            int index = (int)items[i];
            // The shift halves the leftover width to center the item: on a 1280-pixel screen a
            // 300-pixel item gives 980 >> 1 = 490.
            rects[index].x = (int)(Screen.width - rects[index].width) >> 1;
            rects[index].y = top;
            // The next item starts below this one, after a gap of 50 scaled pixels.
            top += spaceBetweenItems + (int)rects[index].height;
            Texture texture = textures[index];
            // Where rects overlap, the later item in the array takes newOverIndex.
            if (rects[index].Contains(mousePosition))
            {
                texture = texturesOver[index];
                newOverIndex = index;
            }
            GUI.DrawTexture(rects[index], texture);
        }

        // check if mouse in
        if (newOverIndex >= 0)
        {
            if (overIndex != newOverIndex)
            {
                // mouse over, play sound
                overIndex = newOverIndex;
                // Plays through the AudioSource returned by the component's audio property, so the
                // object needs one.
                audio.PlayOneShot(overSound);
            }
        }
        else
        {
            // Leaving every item resets this to -1, so moving back onto the same item plays the
            // hover sound again.
            overIndex = -1;
        }

        // did the user click the button?
        if (overIndex >= 0 && Event.current.type == EventType.MouseUp &&
            Event.current.button == 0 &&
            Time.time > lastMouseTime)
        {
            // player clicked a menu item, perform its action
            audio.PlayOneShot(clickSound);
            lastMouseTime = Time.time;
            // overIndex holds the GameMenuItems integer, which ExecuteAction casts back to the
            // enum.
            ExecuteAction(overIndex);
        }
    }

    // darkens the screen
    void DrawPauseEffect(bool paused)
    {
        if (paused)
        {
            // The Unity object test is false when no texture is assigned, which skips the overlay.
            if (usePauseTexture && pauseTexture)
            {
                // GUI.color's alpha tints the draw that follows it; the alpha is set back to 1
                // right after, so later elements stay opaque.
                Color c = GUI.color;
                c.a = pauseTextureOpacity;
                GUI.color = c;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), pauseTexture, ScaleMode.StretchToFill);
                c.a = 1;
                GUI.color = c;
            }

            // enable pause blur effect
            if (usePauseBlurEffect && blurEffect && !blurEffect.enabled){
                // The blur is switched only on a state change; the running screen calls this with
                // false on every pass, which turns the blur back off after a pause.
                blurEffect.enabled = true;
            }
        }
        else
        {
            if (usePauseBlurEffect && blurEffect && blurEffect.enabled){
                blurEffect.enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows the game-over banner, the final score and accuracy, and a play-again button centered
    /// midway between the banner's bottom edge and the bottom of the screen.
    /// </summary>
    void DisplayGameOverMenu(float factor)
    {
        DrawPauseEffect(true);

        // game over
        float width = gameOverTexture.width * factor;
        float height = gameOverTexture.height * factor;
        float top = factor * gameOverTextureTop;
        // Centers the banner horizontally; its top is gameOverTextureTop scaled.
        float x = (Screen.width - width) * .5f;
        GUI.DrawTexture(new Rect(x, top, width, height), gameOverTexture);

        scoreStatisticsStyle.fontSize = (int)(scoreStatisticsDefaultFontSize * factor);
        accuracyStatisticsStyle.fontSize = (int)(accuracyStatisticsDefaultFontSize * factor);

        // write statistics
        Rect rect = new Rect(x+statisticsLeft * factor, 
            top + scoreStatisticsTop * factor, 
            statisticsWidth * factor, statisticsHeight * factor);
        GameStatistics stats = levelLogic.GetStatistics();
        string score = "-";
        string accuracy = "-";
        // Until LevelLogic.Start has created the statistics this is null, and both labels show
        // "-".
        if (stats != null)
        {
            score = stats.GetScore().ToString();
            // GetAccuracy returns a fraction: 3 hits from 4 shots gives 0.75, then 75, then "75%".
            accuracy = Mathf.Round(levelLogic.GetStatistics().GetAccuracy() * 100).ToString() + "%";
        }
        GUI.Label(rect, score, scoreStatisticsStyle);
        // The accuracy label reuses the score rect's size, shifted 20 scaled pixels right and
        // moved down to its own row.
        rect.x += 20 * factor;
        rect.y = top + accuracyStatisticsTop * factor;
        GUI.Label(rect, accuracy, accuracyStatisticsStyle);

        // display additional menu items
        DisplayMenuItems(gameOverItems, top + height + (Screen.height - top - height) * .5f, factor);
    }

    /// <summary>
    /// action is the GameMenuItems integer picked in DisplayMenuItems; a value with no case falls
    /// through the switch and does nothing.
    /// </summary>
    void ExecuteAction(int action)
    {
        // the action to perform is determined in the same order as the textures
        switch ((GameMenuItems)action)
        {
            case GameMenuItems.RESUME:
                // resume game
                levelLogic.TogglePause();
                break;
            case GameMenuItems.RESTART:
            case GameMenuItems.PLAY_AGAIN:
                // restart level and unpause game
                Application.LoadLevel(1);
                // Loads the scene at build index 1; ResumeGame sets paused and then toggles it, so
                // the game always ends up unpaused with Time.timeScale back at 1, whatever its
                // state was.
                levelLogic.ResumeGame();
                // Locks the cursor again after the menu showed it.
                Screen.lockCursor = true;
                break;
            case GameMenuItems.EXIT:
                // exit game
                Application.Quit();
                break;
        }
    }

    // draws the sidebar, that displays the time left and the firebar
    void DrawSidebar(float factor)
    {
        // With a 768-pixel-high sidebar on a 1080-pixel screen, factor is 1.40625, so a
        // 200-pixel-wide sidebar is drawn 281.25 pixels wide, flush with the right edge.
        float sidebarFactor = factor * sidebar.width;
        float sidebarX = Screen.width - sidebarFactor;
        Rect rect = new Rect(sidebarX, 0, factor * sidebar.width, factor * sidebar.height);
        GUI.DrawTexture(rect, sidebar);

        // resize ball camera
        float factorX = factor / Screen.width;
        float factorY = factor / Screen.height;
        // Camera.rect uses 0..1 viewport units with the origin at the bottom-left, so x is divided
        // by the screen width and y is flipped. With factor 1 on a 768-pixel screen, Y 128 and
        // height 168 give y = 1 - 296/768 ≈ 0.615.
        ballCamera.rect = new Rect((sidebarX + cameraViewportX * factor) / Screen.width, 1 - (cameraViewportY + cameraViewportHeight) * factorY, cameraViewportWidth * factorX, cameraViewportHeight * factorY);

        if (displayRemainingTime)
        {
            // draw time container
            rect = new Rect(sidebarX + factor * timeContainerX, factor * timeContainerY, factor * timeContainer.width, factor * timeContainer.height);
            GUI.DrawTexture(rect, timeContainer);
            // Font size is rescaled from the cached default on every pass.
            timeStyle.fontSize = (int)(timeDefaultFontSize * factor);

            // use different color if time is almost out
            int timeRemaining = levelLogic.GetRemainingTime();
            // Above the threshold the normal color is used; at or below it, the low-time color.
            timeStyle.normal.textColor = timeRemaining > timeRunningLowThreshold ? timeNormalColor : timeRunningLowColor;
            
            // draw remaining time converted to mm:ss
            GUI.Label(rect, GetTimeString(timeRemaining), timeStyle);

            // perform beep at every second if running low
            if (timeRemaining < timeRunningLowThreshold)
            {
                // A beep sounds only in the frame that crosses a whole second. At Time.time 12.02
                // with deltaTime 0.03, the previous time truncates to 11 and the current one to
                // 12, so it beeps. The strict < means no beep yet at exactly the threshold, even
                // though the color has changed.
                int currTimeTruncated = (int)Time.time;
                int prevTimeTruncated = (int)(Time.time - Time.deltaTime);
                if (prevTimeTruncated != currTimeTruncated)
                {
                    audio.PlayOneShot(timeRunningLowBeep);
                }
            }
        }

        if (displayFirebar)
        {
            // draw firebar
            float brightScale = keyControl.GetForceScale();
            rect = new Rect(sidebarX + factor * firebarX, factor * firebarY, factor * firebarBottom.width, factor * firebarBottom.height);
            // verticalScale is the height of the unlit top part: a 200-pixel bar at force 0.25
            // gives 150, so the group covers only the bottom 50 pixels.
            int verticalScale = (int)(rect.height * (1-brightScale));
            Rect partialRect = new Rect(rect.x, rect.y + verticalScale, rect.width, rect.height - verticalScale);
            // Coordinates inside a group are relative to partialRect, so the -verticalScale offset
            // keeps the scale texture aligned with the full bar while the group clips off its top.
            Rect brightScaleRect = new Rect(0, -verticalScale, rect.width, rect.height);
            // Layer order is bottom, then the clipped scale, then the top overlay over both.
            GUI.DrawTexture(rect, firebarBottom);
            GUI.BeginGroup(partialRect);
            GUI.DrawTexture(brightScaleRect, firebarScale);
            GUI.EndGroup();
            GUI.DrawTexture(rect, firebarTop);
        }
    }

    // draw the bar that shows the cooldown state of the cannon
    void DrawRechargebar(float factor)
    {
        // A state of 1 or more means the cannon is ready, and the bar is hidden.
        float rechargeState = fireScript.GetRechargeState();

        // only draw if in cooldown
        if (rechargeState < 1)
        {
            // cooldown bar
            float width = factor * rechargebarBottom.width;
            float height = factor * rechargebarBottom.height;
            // rechargebarOffsetY is a raw pixel gap from the bottom edge; unlike other offsets it
            // is not multiplied by factor.
            float y = Screen.height - height - rechargebarOffsetY;
            Rect rect = new Rect(.5f * (Screen.width - width), y, width, height);
            // The group's width grows with the state and clips the scale texture from the left:
            // state 0.4 on a 300-pixel bar fills 120 pixels.
            Rect partialRect = new Rect(rect.x, rect.y, rect.width * rechargeState, rect.height);
            Rect partialScaleRect = new Rect(0, 0, width, height);

            GUI.DrawTexture(rect, rechargebarBottom);
            GUI.BeginGroup(partialRect);
            GUI.DrawTexture(partialScaleRect, rechargebarScale);
            GUI.EndGroup();

            // "not ready yet" message?
            if (displayNotYetRecharged && notYetRechargedVisible)
            {
                // The warning is centered 10 pixels above the bar, so it can only appear while the
                // bar itself is showing.
                width = notYetRechargedTexture.width * factor;
                height = notYetRechargedTexture.height * factor;
                rect = new Rect(.5f * (Screen.width - width), y - height - 10, width, height);
                GUI.DrawTexture(rect, notYetRechargedTexture);
            }
        }
    }

    // converts the time (sec) to a visual representation: mm:ss
    string GetTimeString(int timeRemaining)
    {
        // transform sec to minutes and seconds
        string minutes = (timeRemaining / 60).ToString();
        // 125 seconds gives "2" and "5", and the padding below turns that into "2:05"; minutes are
        // never padded, so 600 gives "10:00".
        string seconds = (timeRemaining % 60).ToString();

        // pad with 0
        if (seconds.Length == 1)
        {
            seconds = "0" + seconds;
        }

        return minutes + ":" + seconds;
    }

    /// <summary>
    /// Layers the radar background, one marker per target within range, and the glass front, in a
    /// square placed 20 unscaled pixels from the left and bottom edges.
    /// </summary>
    void DrawRadar(float factor)
    {
        // get totals
        float width = radarTop.width * factor;
        float height = radarTop.height * factor;

        // get rect
        float left = 20;
        float top = Screen.height - height - 20;

        // draw background
        GUI.DrawTexture(new Rect(left, top, width, height), radarBottom);

        // draw the targets
        float radarTargetSize = radarTarget.width * factor;
        Dictionary<GameObject, int> targets = levelLogic.GetTargets();
        if (targets != null)
        {
            // draw the targets that are not further away from the camera than the set back plane
            foreach (GameObject target in targets.Keys)
            {
                // calculate sizes
                float x = (target.transform.position.x - transform.position.x) / maxRadarDistance;
                // Offsets are divided by maxRadarDistance: a target 55 units east of this object
                // with the default 110 gives x = 0.5. Any value beyond ±1 on either axis is
                // skipped, so the radar's range is a square.
                float z = (target.transform.position.z - transform.position.z) / maxRadarDistance;

                // not within range?
                if (Mathf.Abs(x) > 1 || Mathf.Abs(z) > 1)
                {
                    continue;
                }

                // rotate the target around console accordingly
                float radians = (Camera.main.transform.rotation.eulerAngles.y + radarAngleCorrection) * Mathf.PI / 180f;
                RotateVector(ref x, ref z, -radians);

                // determine target draw position and generate area
                x = left + width * 0.5f + x * width * 0.5f;
                z = top + height * 0.5f + z * height * 0.5f;
                // The marker is centered on the mapped point.
                Rect targetRect = new Rect(x - radarTargetSize * .5f, z - radarTargetSize * .5f, radarTargetSize, radarTargetSize);

                // draw target
                GUI.DrawTexture(targetRect, radarTarget);

                // When a hot texture is set, every target must carry a TargetSpawnScript, since
                // its IsHot result is read here.
                if (radarTargetHot != null && target.GetComponent<TargetSpawnScript>().IsHot() && oddeven)
                {
                    GUI.DrawTexture(targetRect, radarTargetHot);
                }
            }
        }

        // draw front of background glas
        GUI.DrawTexture(new Rect(left, top, width, height), radarTop);
    }

    // rotates a vector around the angle with the rotational matrix
    void RotateVector(ref float x, ref float y, float angle)
    {
        float cosine = Mathf.Cos(angle);
        float sine = Mathf.Sin(angle);
                
        // apply rotational matrix
        float calcX = x * cosine + y * sine;
        float calcY = x * sine - y * cosine;

        x = calcX;
        y = calcY;
    }

    // called when the player can't fire because the cannon is still in cooldown
    public void SetNotYetRechargedVisible(bool value)
    {
        notYetRechargedVisible = value;
        if (value)
        {
            // KeyControl calls this with true every frame while the fire button is held and the
            // cannon isn't ready, so the timestamp keeps refreshing and the warning stays up until
            // the delay passes after release.
            displayNotYetRechargedLastCallTime = Time.time;
        }
        else
        {
            displayNotYetRechargedLastCallTime = 0;
        }
    }
}
