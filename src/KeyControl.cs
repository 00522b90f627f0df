using UnityEngine;

/// <summary>
/// Reads pause and fire input each frame and builds up shot power while the fire button is held.
/// </summary>
public class KeyControl : MonoBehaviour
{
    private float forceScale;
    private FireScript fireScript;
    private GUIScript guiScript;
    private LevelLogic levelLogic;
    public float powerIncreaseMultiplier = 0.5f;

	// Use this for initialization
	void Start ()
    {
        fireScript = GetComponent<FireScript>();
        guiScript = GetComponent<GUIScript>();
        levelLogic = GetComponent<LevelLogic>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // pause/unpause game
        if ((Input.GetKeyDown(KeyCode.P)) && !levelLogic.IsOver())
        {
            levelLogic.TogglePause();
        }

        // check firing button
        if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Return) || Input.GetButton("Fire1"))
        {
            TryFire(true);
        } else {
            TryFire(false);
        }
	}

    /// <summary>
    /// Holding charges power while the cannon is ready; releasing fires with the stored power and
    /// resets it. Does nothing while paused or over.
    /// </summary>
    void TryFire(bool buttonPressed)
    {
        if (!levelLogic.IsPaused() && !levelLogic.IsOver())
        {
            if (buttonPressed)
            {
                // advance timer while user presses button
                if (fireScript.IsReady())
                {
                    // Scaled by deltaTime so charge rate is frame-rate independent; with 0.5 per
                    // second, full power takes 2 seconds.
                    forceScale += powerIncreaseMultiplier * Time.deltaTime;
                    if (forceScale > 1)
                    {
                        forceScale = 1;
                    }

                    // pause "not recharged yet" indication
                    guiScript.SetNotYetRechargedVisible(false);

                }
                else
                {
                    // "not recharged yet" indication
                    guiScript.SetNotYetRechargedVisible(true);
                }
            }
            else
            {
                // if the user released the button, check if we are in range and do the firing
                if (forceScale > 0)
                {
                    fireScript.Fire(forceScale);
                    forceScale = 0;
                }
            }
        }
    }

    // returns strength used to fire projectile
    public float GetForceScale()
    {
        return forceScale;
    }
}
