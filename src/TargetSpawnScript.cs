using UnityEngine;

/// <summary>
/// Target that appears after timeToShow, shows its remaining seconds, blinks in its last second and
/// raises StateChange before it is destroyed.
/// </summary>
public class TargetSpawnScript : MonoBehaviour
{
    public AudioClip spawnSound;
    public float timeToShow = 0.4f;
    public float hotLimit = 3;
    public float minimumTargetLifeTime = 10;
    public float maximumTargetLifeTime = 25;
    private float timeAfterSpawn;
    private float lifeTime;
    private Renderer faceRenderer;
    private TextMesh remainingText;
    private bool targetShown = false;
    private int secondsRemaining;

    public delegate void StateChangeHandler(GameObject target);
    public event StateChangeHandler StateChange;
    
    // Use this for initialization
    void Start() {
        timeAfterSpawn = 0;
        faceRenderer = transform.Find("Face").gameObject.renderer;
        renderer.enabled = faceRenderer.enabled = false;
    remainingText = GetComponentInChildren<TextMesh>();
        lifeTime = UnityEngine.Random.Range(minimumTargetLifeTime, maximumTargetLifeTime);
    // Sound:
    if (spawnSound != null)
        audio.PlayOneShot(spawnSound);
    }
    
    // Use this in other scripts to find out if a target is hot (just spawned):
    public bool IsHot() {
        return (timeAfterSpawn < hotLimit);
    }
    
    // Update is called once per frame
    void Update() {
        timeAfterSpawn += Time.deltaTime;
        if (!targetShown && timeAfterSpawn > timeToShow) {
            faceRenderer.enabled = renderer.enabled = targetShown = true;
        }
        // The cast truncates, so 0 is shown during the whole last second.
        int remaining = (int) (lifeTime - timeAfterSpawn);
        if (secondsRemaining != remaining) {
            secondsRemaining = remaining;
            remainingText.text = secondsRemaining.ToString();
        }
        
        //This makes the target blink if there is 0 seconds remaining
        //and the game isn't paused
        if (secondsRemaining == 0 && Time.deltaTime > 0) {
            // Toggling every frame flickers at the frame rate; deltaTime is 0 when timeScale is 0,
            // which stops the blinking while paused.
            faceRenderer.enabled = renderer.enabled = !renderer.enabled;
        } 


        if (timeAfterSpawn > lifeTime) {
            // Handlers run before Destroy, while the object is still valid.
            if (StateChange != null) StateChange(this.gameObject);
            Destroy(gameObject);
        }
    }
}
