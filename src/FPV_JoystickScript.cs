/*
 * Turns the character around a tagged pivot with an on-screen virtual joystick, driven by touches,
 * by the mouse, or by a pointer set through override mode, and draws that joystick with
 * immediate-mode GUI. Each frame Update refreshes the pixel scale sw and sh, rebuilds the touch
 * rectangles, checks a four-corner touch gesture, then tracks the joystick and rotates. OnGUI then
 * draws from the centers Update left behind. The joystick center is stored as screen fractions,
 * and the knob position is stored in pixels with a top-left origin. TouchContainer copies a
 * Touch's position and phase so that override mode can build a touch without a real one.
 */
using UnityEngine;

public class TouchContainer
{
    
    private Vector2 _position; 
    private TouchPhase _touchPhase;

    /// <summary>
    /// Copies only the position and phase; all other Touch data is dropped.
    /// </summary>
    public void SetTouch(Touch touch)
    {
            position = touch.position;
            phase = touch.phase;
    }
    
    public Vector2 position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
        }

    }
    public TouchPhase phase
    {
        get
        {
            return _touchPhase;
        }
        set
        {
            _touchPhase = value;
        }

    }
}

/// <summary>
/// Start looks up the CharacterController, and Update calls its Move at the end, so the component
/// has to be present.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class FPV_JoystickScript : MonoBehaviour
{
	
	public Texture leftJoystickTouchTexture;
	public Texture leftJoystickTexture;
	public Texture leftJoystickBackgroundTexture;
	
	
	public	float		rotationSpeed		= 90.0f;
	
	public	float		forwardSpeed		= 8.0f;
	public	float		backwardSpeed		= 4.0f;
	public	float		sideStepSpeed		= 6.0f;
	public	float		jumpSpeed			= 6.0f;
	
	public	float		airFrictionMultiplier = 0.8f;
	
	/// <summary>
	/// When true, the rectangles and the stored joystick center are screen fractions scaled by
	/// Screen.width and Screen.height; when false, sw and sh are 1, so the same values act as
	/// pixels.
	/// </summary>
	public  bool		useRelativeScreenCoordinates = true;
	/// <summary>
	/// On a 1000x800 screen the default covers x 0 to 300 and y 560 to 760 in GUI pixels, which
	/// have a top-left origin.
	/// </summary>
	public	Rect		leftJoystickTouchArea			= new Rect(0.0f,    0.7f,  0.3f, 0.25f);
	public	int			joystickTextureSize	= 100;
	public	int			joystickMinRadius	= 8;
	/// <summary>
	/// The knob can travel at most joystickMaxRadius minus half the texture size from the center,
	/// which is 150 - 50 = 100 px with the defaults.
	/// </summary>
	public	int			joystickMaxRadius	= 150;
	

	/// <summary>
	/// In override mode these act as the pointer, already in the top-left-origin coordinates that
	/// the mouse path produces after flipping y.
	/// </summary>
	public int mouseX;
	public int mouseY = 1;
	
	private Rect		joyAvoidRect;
	/// <summary>
	/// Mouse presses inside this area, after scaling to pixels, do not start the joystick.
	/// </summary>
	private Rect		catapultTouchArea				= new Rect(0.35f,   0.6f, 0.3f, 0.4f);
	
	private Vector3		movement				= Vector3.zero;	
	
	private CharacterController thisCharacter;
	private Transform	thisTransform;
	public bool ignoreInput;
	
	
	public static bool    CanMove				= true;
	private float		doubleTapCounter		= 0.0f;
	private float		extraYaw				= 0.0f;
	private Vector2		leftJoystickCenter;
	
	/// <summary>
	/// Set at the start of each Update, so OnGUI scales with the values from the latest Update.
	/// </summary>
	private int sw, sh;
	
	private bool leftJoystickEnabled			= true;
	private Vector2 leftJoystickCurrentCenter	= Vector2.zero;
	/// <summary>
	/// While the joystick is idle this covers the whole touch area. Once grabbed, it shrinks to a
	/// texture-sized square around the finger, so on the next frame only a touch near the last
	/// position keeps driving it.
	/// </summary>
	private Rect leftJoystickGhostRect;
	private Rect catapultTouchRect;
	
	
	private bool overrideMode						= false;

	/// <summary>
	/// Degrees of turn applied per frame on the mouse path; it accumulates between frames and is
	/// clamped to -0.5..0.5.
	/// </summary>
	private float rotationValue						= 0.0f;
	private Transform pivotTransform;

    public float minimumY = 10.0f;
    public float maximumY = 50.0f;

    void Start()
	{
		thisTransform = gameObject.transform;
		thisCharacter = thisTransform.GetComponent(typeof(CharacterController)) as CharacterController;
		
		// Needs an object tagged "Pivot" in the scene; every rotation in Update goes around its
		// position.
		pivotTransform = (GameObject.FindWithTag("Pivot").GetComponent(typeof(Transform)) as Transform);
	}
	
	void OnGUI()
	{
		Rect rect;
		
		
		if (leftJoystickTouchTexture)
		{
			rect = new Rect(leftJoystickTouchArea.x      * sw,
			                leftJoystickTouchArea.y      * sh,
			                leftJoystickTouchArea.width  * sw,
			                leftJoystickTouchArea.height * sh);
			
			GUI.DrawTexture(rect, leftJoystickTouchTexture, ScaleMode.StretchToFill, true);
		}
		
		if (leftJoystickEnabled)
		{
		if (leftJoystickBackgroundTexture)
		{
			// The background is centered on the stored fractional center converted to pixels, and
			// is a square 2 x joystickMaxRadius wide (300 px by default).
			rect = new Rect(leftJoystickCenter.x * sw - joystickMaxRadius, leftJoystickCenter.y * sh - joystickMaxRadius,
			                joystickMaxRadius * 2, joystickMaxRadius * 2);
			Debug.Log (rect);
			GUI.DrawTexture(rect, leftJoystickBackgroundTexture, ScaleMode.StretchToFill, true);
		}
		
			
		if (leftJoystickTexture)
		{
			rect = new Rect(leftJoystickCurrentCenter.x - joystickTextureSize * 0.5f,
							leftJoystickCurrentCenter.y - joystickTextureSize * 0.5f,
							joystickTextureSize, joystickTextureSize);
			
			GUI.DrawTexture(rect, leftJoystickTexture, ScaleMode.StretchToFill, true);
		}
			
		}
	}
	
	
	public void SetOverrideMode(bool overrideMode)
	{
		this.overrideMode = overrideMode;
	}
	
	public int GetTouchCount()
	{
		// Returning -1 fails both the four-touch check and the > 0 touch check in Update, so the
		// injected mouseX and mouseY are handled on the mouse path.
		if(overrideMode)
			return -1;
		
		if (ignoreInput)
            return 0;
		
		return Input.touchCount;
	}
	
	public TouchContainer[] GetTouches()
	{
		if(overrideMode)
		{
			// A single synthetic touch at mouseX, mouseY; its phase stays at the enum default.
			TouchContainer[] overrideTouches = new TouchContainer[1];
			
			overrideTouches[0] = new TouchContainer ();
			overrideTouches[0].position = new Vector2(mouseX,mouseY);
			
			return overrideTouches;
		}
		
		int touchCount = 0;
		
		Touch[]	ptouches   = Input.touches;
		// Sized from Input.touchCount and filled from Input.touches in order.
		TouchContainer[] touches = new TouchContainer[Input.touchCount];
		
		foreach (Touch touch in ptouches)
		{
			touches[touchCount] = new TouchContainer();
			touches[touchCount].SetTouch(touch);
			
			touchCount++;
		}
		
		return touches;
	}
	
	
	public void DisableJoyPad()
	{
		leftJoystickEnabled = false;
		
		
	}
	
	void Update()
	{
		if (useRelativeScreenCoordinates)
		{
			sw = Screen.width;
			sh = Screen.height;
		}
		else
		{
			sw = 1;
			sh = 1;
		}

		if (!leftJoystickEnabled)
		{
			leftJoystickGhostRect = new Rect(leftJoystickTouchArea.x      * sw,
			                                 leftJoystickTouchArea.y      * sh,
			                                 leftJoystickTouchArea.width  * sw,
			                                 leftJoystickTouchArea.height * sh);
			// While the joystick is idle and the character is grounded, the horizontal motion is
			// cleared.
			if (thisCharacter.isGrounded)
				movement = Vector3.zero;
		}

		catapultTouchRect = new Rect(catapultTouchArea.x * sw,
		                             catapultTouchArea.y * sh,
		                             catapultTouchArea.width  * sw,
		                             catapultTouchArea.height * sh);
		

        // Returning here also skips the Move at the end, so the character does not move this
        // frame.
        if (Global.IsAiming == true)
		{
            return;
		}

		// The gesture needs exactly four touches, with one in each 30% corner, measured with
		// Input's bottom-left origin. It is skipped once SuperHeroMode is set.
		if(GetTouchCount() == 4 && !Global.SuperHeroMode)
		{
			bool t1 = false;
			bool t2 = false;
			bool t3 = false;
			bool t4 = false;
			
			TouchContainer[] lTouches = GetTouches();
			
			foreach (TouchContainer touch in lTouches)
			{
				//BOTTOM LEFT
				if( (touch.position.x / Screen.width) <= 0.3f )
				{
					if( (touch.position.y / Screen.height) <= 0.3f)
					{
						t1 = true;
					}
				} 
				
				//BOTTOM RIGHT
				if( (touch.position.x / Screen.width) >= 0.7f )
				{  
					if( (touch.position.y / Screen.height) <= 0.3f)
					{
						t2 = true;
					}
				} 
				
				//TOP RIGHT
				if( (touch.position.x / Screen.width) >= 0.7f )
				{
					if( (touch.position.y / Screen.height) >= 0.7f)
					{
						t3 = true;
					}
				} 
				
				//TOP LEFT
				if( (touch.position.x / Screen.width) <= 0.3f )
				{
					if( (touch.position.y / Screen.height) >= 0.7f)
					{
						t4 = true;
					}
				} 
			}
				
			// On success, sets the mode, plays a sound, and enables FPS_DragonFrenzy on the main
			// camera when both the camera and the component are found.
			if(t1 && t2 && t3 && t4)
			{
				Global.SuperHeroMode = true;
				
				AudioController.Play("Powerup_8");
				
				GameObject lObject = GameObject.FindGameObjectWithTag("MainCamera");
				
				if(lObject != null)
				{
					MonoBehaviour comp = lObject.GetComponent(typeof (FPS_DragonFrenzy)) as MonoBehaviour;
					if(comp != null)
					{
						comp.enabled = true;
					}
				}
			}
		}
		
		// A paused game returns before reading input and before calling Move.
		if( Time.timeScale == 0)
            return;



        // Touch logic
		if(GetTouchCount()>0)
		{
			
			// Cleared every frame and set again only when a touch lands inside the ghost rect, so
			// lifting the finger releases the joystick.
			leftJoystickEnabled = false;
			
			TouchContainer[] touches = GetTouches();
			
			foreach(TouchContainer touch in touches)
			{
				Vector2	center;
				Vector2 c;
				float	magnitude;
				
				center.x = touch.position.x;
				// Flips y from Input's bottom-left origin to GUI's top-left origin; for example,
				// with sh 800, y 100 becomes 700.
				center.y = sh - touch.position.y;
				
				if (leftJoystickGhostRect.Contains(center))
				{
					leftJoystickEnabled = true;
					
					// The center is anchored only when a touch begins; later frames keep it where
					// the finger first landed.
					if(touch.phase == TouchPhase.Began)
					{
						leftJoystickCenter.x = center.x / sw;
						leftJoystickCenter.y = center.y / sh;
					}
					
					leftJoystickGhostRect = new Rect(center.x - joystickTextureSize * 0.5f,
					                                 center.y - joystickTextureSize * 0.5f,
					                                 joystickTextureSize, joystickTextureSize);
					
					c.x = center.x - leftJoystickCenter.x * sw;
					c.y = center.y - leftJoystickCenter.y * sh;
					magnitude = c.magnitude;
					
					// Compares squared lengths to avoid a square root. Outside the limit, the knob
					// is placed 100 px (by default) from the center in the direction of the
					// finger.
					if (c.x*c.x+c.y*c.y < (joystickMaxRadius-joystickTextureSize*0.5)*(joystickMaxRadius-joystickTextureSize*0.5))
					{
						leftJoystickCurrentCenter = center;
					}
					else
					{
						leftJoystickCurrentCenter.x = leftJoystickCenter.x * sw + (joystickMaxRadius - joystickTextureSize * 0.5f) * c.x / magnitude;
						leftJoystickCurrentCenter.y = leftJoystickCenter.y * sh + (joystickMaxRadius - joystickTextureSize * 0.5f) * c.y / magnitude;
					}					

					Vector2 knobOffset;
					float speed;

					knobOffset.x = leftJoystickCurrentCenter.x - leftJoystickCenter.x * sw;
					knobOffset.y = leftJoystickCurrentCenter.y - leftJoystickCenter.y * sh;
					// With the knob at the full 100 px, speed = (100 - 8) / (150 - 8 - 50) = 1.
					// Inside the dead zone the value is negative.
					speed = (knobOffset.magnitude - joystickMinRadius) / (joystickMaxRadius - joystickMinRadius - joystickTextureSize * 0.5f);
					
					
					if(Global.CanMoveLauncher == true)
					{
						// Degrees of turn this frame are -speed times the horizontal share of the
						// drag, so a full drag straight sideways gives 1 degree. With the finger
						// exactly on the center, magnitude is 0 and the result is NaN, which the
						// next check skips.
						float rotationAmountMax = -speed * c.x / magnitude;

						if (!float.IsNaN(rotationAmountMax))
                            transform.RotateAround(pivotTransform.position, Vector3.up, rotationAmountMax);
					}
				}
			}
		}
		else // Mouse Control
		{
			if (overrideMode == false)
			{
				// While held, the arrow keys turn 0.5 degrees per frame, independently of the
				// joystick.
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					if (Global.CanMoveLauncher == true)
					{
                        transform.RotateAround(pivotTransform.position, Vector3.up, 0.5f);
					}
				}
				else if (Input.GetKey(KeyCode.RightArrow))
				{
					if (Global.CanMoveLauncher == true)
					{
                        transform.RotateAround(pivotTransform.position, Vector3.up, -0.5f);
					}
				}
				
				
				// Without the left mouse button the joystick is released, and the early return
				// skips Move.
				if (!Input.GetMouseButton(0))
				{
					leftJoystickEnabled = false;
					return;
				}
				
				if(ignoreInput)
				return;
				
				
			}
			
			
			Vector2 touchtest;
			if (overrideMode == false)
			{
				touchtest.x = Input.mousePosition.x;
				touchtest.y = sh - Input.mousePosition.y;
			}
			else
			{
				touchtest.x = mouseX;
				touchtest.y = mouseY;
			}
			
			// A press outside the catapult area starts the joystick, and the center is set only
			// when the joystick was idle, so it stays where the press began. A press inside the
			// area does not start it, but it does not stop a joystick that is already active.
			if(!catapultTouchRect.Contains(touchtest))
			{
				if (!leftJoystickEnabled)
				{
					leftJoystickCenter.x = touchtest.x / sw;
					leftJoystickCenter.y = touchtest.y / sh;
				}
				
				leftJoystickEnabled = true;	
				
			}
			
			
			if (leftJoystickEnabled)
            {
				leftJoystickGhostRect = new Rect(touchtest.x - joystickTextureSize * 0.5f,
				                                 touchtest.y - joystickTextureSize * 0.5f,
				                                 joystickTextureSize, joystickTextureSize);
				
				Vector2 b;
				float magnitude;

				b.x = touchtest.x - leftJoystickCenter.x * sw;
				b.y = touchtest.y - leftJoystickCenter.y * sh;
				magnitude = b.magnitude;
                
				if (b.x*b.x+b.y*b.y < (joystickMaxRadius-joystickTextureSize*0.5)*(joystickMaxRadius-joystickTextureSize*0.5))
				{
                    leftJoystickCurrentCenter = touchtest;
				}
				else
				{
                    leftJoystickCurrentCenter = touchtest;
					leftJoystickCurrentCenter.x = leftJoystickCenter.x * sw + (joystickMaxRadius - joystickTextureSize * 0.5f) * b.x / magnitude;
					leftJoystickCurrentCenter.y = leftJoystickCenter.y * sh + (joystickMaxRadius - joystickTextureSize * 0.5f) * b.y / magnitude;
				}
				
				float movex = 0.0f;

				// The dead zone is tested against the unclamped distance from the center.
				if (magnitude > joystickMinRadius)
				{
					
					Vector2 delta;

					delta.x = leftJoystickCurrentCenter.x - leftJoystickCenter.x * sw;
					delta.y = leftJoystickCurrentCenter.y - leftJoystickCenter.y * sh;
					// A knob 100 px to the right gives movex = -0.5; once added, rotationValue is
					// held to -0.5..0.5 by the clamp below.
					movex = delta.x/ -200.0f;
				}
				else
				{
                    leftJoystickCurrentCenter = touchtest;

					movement.x = 0.0f;
					movement.z = 0.0f;
					
					// Inside the dead zone the rate halves each frame, for example 0.4 -> 0.2 ->
					// 0.1, so the turn eases to a stop. Zero stays zero.
					movex = -rotationValue/2.0f;
				}
				
				
				// Once rotationValue is 0 inside the dead zone, movex stays 0 and no rotation is
				// applied.
				if(movex != 0.0f)
				{
					rotationValue += movex;
					movex = 0.0f;
					
					rotationValue = Mathf.Clamp(rotationValue, -0.5f, 0.5f);
					
					if(Global.CanMoveLauncher == true)
					{
                        transform.RotateAround(pivotTransform.position, Vector3.up, rotationValue);
					}
				}
			}
		}
		
		// Applies movement scaled by frame time; the early returns above skip this call.
		thisCharacter.Move(movement * Time.deltaTime);
	}
}
