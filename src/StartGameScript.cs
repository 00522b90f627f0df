using UnityEngine;


/// <summary>
/// Title screen: spawns decorative targets and cannonballs and loads scene 1 when the play button
/// is clicked.
/// </summary>
public class StartGameScript : MonoBehaviour
{
	
	public Transform targetPrefab;
	public Transform cannonballPrefab;
	public Texture play;
	public Texture playOver;
	public AudioClip overSound;
	public AudioClip clickSound;
	private SmoothLookAt lookAt;
	private bool over = false;

	// Use this for initialization
	void Start () {
		// Grab camera's 'SmoothLookAt' script:
		lookAt = Camera.main.GetComponent<SmoothLookAt>();
	
	}
	
	void Update () {
		// 2 times per second, in average, make a new target and a new cannonball:
		if (Random.value < 2 * Time.deltaTime) {
			
			// A random new position:
			float x = Random.Range(-40,40);
			// The int overload gives -40..39, whole units.
			float z = Random.Range (-40,40);
			// Raising the target by half its scale puts its base on y=0.
			Vector3 position = new Vector3(x,targetPrefab.localScale.y/2, z);
			
			// An angle that points inward:
			float angle = Mathf.Atan2(x,z)/Mathf.PI*180+180;
			
			// Spawn the new target:
			Transform tr = (Instantiate(targetPrefab, position, Quaternion.Euler(0,angle,0)) as Transform);
			// Clearing the clip keeps the title screen quiet; TargetSpawnScript only plays its
			// sound when spawnSound is set.
			tr.gameObject.GetComponent<TargetSpawnScript>().spawnSound = null;
			
			// Spawn a new cannonball above the new target:
			position = new Vector3(x, 20, z);
			Transform tr2 = (Instantiate(cannonballPrefab, position, Quaternion.identity) as Transform);
			
			// The camera looks at the new cannonball, if it is not aiming at something else:
			if (lookAt.target == null)
				lookAt.target = tr2;
		}
	}
	
	void OnGUI() {
		// The size of the button depends on the height of the screen:
		float sizeFactor = Screen.height/1024.0f;
		float w = play.width*sizeFactor;
		float h = play.height*sizeFactor;
		
		// The button is at the upper right corner:
		Rect position = new Rect(Screen.width - w - 20 , 20, w, h);
		
		// We need to know where the mouse is:
		Vector2 mousePos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		
		// Is it on the button?
		if (position.Contains(mousePos)) {
			// Yes! Display the bright button:
			GUI.DrawTexture(position, playOver);
			
			// If `over' is false, the cursor has just moved on top of the button.
			if (!over)
				// Therefore, play the sound:
				audio.PlayOneShot(overSound);
			
			// The mouse cursor is now over the button:
			over = true;
		}
		else {
			// No! Display the dark, normal button:
			GUI.DrawTexture(position, play);
			// The mouse cursor is no longer over the button:
			over = false;
		}
		
		// If the mouse cursor is over the button and the player clicks the left mouse button...
		if (over && Event.current.type == EventType.MouseDown &&
			Event.current.button == 0) {
			// Play the clicking sound:
			audio.PlayOneShot(clickSound);
			
			// Lock the cursor to the middle of the screen (so that the player can play):
			Screen.lockCursor = true;
			
			// Load the real game:
			Application.LoadLevel(1);
		}
	}
	
}
