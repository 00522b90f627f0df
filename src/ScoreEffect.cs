/*
 * Shows a floating score message: it plays a sound, spawns a shadow text mesh and a front one
 * parented to it, turns the pair toward the main camera, then raises and fades them over
 * FadeSeconds. The fade's completion callback destroys both, so only one animation runs at a time.
 */
using UnityEngine;
using System.Collections;

public class ScoreEffect : MonoBehaviour
{
	public Object textMeshPrefab;
	private GameObject scoreTextObject;
	private GameObject scoreTextShadowObject;
	/// <summary>
	/// Kept between calls, so a click through OnMouseDown shows the last message passed to
	/// PlayScoreEffect.
	/// </summary>
	private string ScoreMessage = string.Empty;

	public Color TextColor = Color.yellow;
	public Color TextShadowColor = Color.black;
	public float FadeSeconds = 5f;
	public float FadeY = 10f;

	public void PlayScoreEffect(string scoreMessage)
	{
		ScoreMessage = scoreMessage;	
		StartScoreAnimation();
	}
		
	public void StartScoreAnimation()
	{
        // Non-null from creation until onScoreAnimationComplete clears it, so it serves as the
        // busy flag.
        if (scoreTextObject != null)
        {
            // Animation already in-progress.
            return;
        }
        if (textMeshPrefab == null)
        {
            Debug.LogError("TextMeshPrefab is not assigned");
            return;
        }

        AudioController.Play("PowerUp");
					
        // Create a shadow text mesh.
       	scoreTextShadowObject = (GameObject) Instantiate(textMeshPrefab, Vector3.up * 10F,Quaternion.identity);
        TextMesh scoreTextShadowMesh = (TextMesh) scoreTextShadowObject.GetComponent(typeof (TextMesh));
        scoreTextShadowMesh.renderer.material.color = TextShadowColor;
        scoreTextShadowMesh.text = ScoreMessage;
        scoreTextShadowMesh.transform.position = transform.position;
				
		// Create score text mesh.
        scoreTextObject = (GameObject) Instantiate(textMeshPrefab, Vector3.up * 10F, Quaternion.identity);
        TextMesh scoreTextMesh = (TextMesh) scoreTextObject.GetComponent(typeof (TextMesh));
		scoreTextMesh.renderer.material.color = TextColor;	
        scoreTextMesh.text = ScoreMessage;
		// Offsets the front text 0.1 units from the shadow on each axis; parenting it next keeps
		// that offset while the shadow moves.
		scoreTextMesh.transform.position = new Vector3(transform.position.x-0.1f, transform.position.y+0.1f, transform.position.z-0.1f);
        scoreTextMesh.transform.parent = scoreTextShadowObject.transform;
				
				// Rotate towards the player.
        scoreTextShadowObject.transform.LookAt(GameObject.FindGameObjectWithTag("MainCamera").transform.position);
        // After LookAt aims the forward axis at the camera, a 180 degree yaw turns the text so it
        // does not read mirrored.
        scoreTextShadowObject.transform.Rotate(0, 180, 0);

        Hashtable moveArgs = new Hashtable();
        moveArgs.Add("y", FadeY);
        moveArgs.Add("time", FadeSeconds);
        iTween.MoveAdd(scoreTextShadowObject, moveArgs);

        // Fade each piece out.
        Hashtable fadeArgs = new Hashtable();
        fadeArgs.Add("alpha", 0);
        fadeArgs.Add("time", FadeSeconds);
        // Only the shadow is tweened, and the front text follows it as a child; when the fade
        // ends, the callback is called by name on this GameObject.
        fadeArgs.Add("oncomplete", "onScoreAnimationComplete");
        fadeArgs.Add("onCompleteTarget", gameObject);
        iTween.FadeTo(scoreTextShadowObject, fadeArgs);
	}

    public void onScoreAnimationComplete()
    {
        if (scoreTextObject != null)
        {
            // The shadow parent goes with its child.
            Destroy(scoreTextObject);
            Destroy(scoreTextShadowObject);
            scoreTextObject = null;
        }
    }

	public void OnGUI()
	{
			
	}
	
	public void OnMouseDown()
	{
			StartScoreAnimation();
	}
	
	public void Update()
	{

	}

}
