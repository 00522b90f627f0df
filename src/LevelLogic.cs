using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the round timer, pause state and statistics; pausing stops Time.timeScale and swaps cursor
/// lock.
/// </summary>
public class LevelLogic : MonoBehaviour {
    public int roundTime = 300;
    public int targetsLimit = 10;
    public float targetSpawnSpeed = 0.2f;
    public Transform targetPrefab;
    private Dictionary<GameObject, int> targets;
    private float remainingTime;
    private AudioSource movingAudio;
    private GameStatistics statistics;
        
    private bool paused;
    private bool gameOver;
    private bool cursorLocked = true;
    private Transform cannon;
    
    // Use this for initialization
	void Start () 
    {
        // reset time in case of restart
        Time.timeScale = 1;
        remainingTime = roundTime;
        
        // initialize the statistics container
        if (statistics == null)
        {
            statistics = ScriptableObject.CreateInstance<GameStatistics>();
        }

        targets = new Dictionary<GameObject, int>();
        cannon = GameObject.Find("Cannon").transform;
    }

    // returns a reference to the spawned targets
    public Dictionary<GameObject, int> GetTargets()
    {
        return targets;
    }

    void OnGUI()
    {
    }
	
	// Update is called once per frame
    void Update()
    {
        if (gameOver)
        {
            return;
        }

        // deltaTime is zero while timeScale is zero, so the timer stops during pause.
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0)
        {
            // pause the game. forever.
            gameOver = true;
            // Toggling here assumes the game was running; it leaves time frozen at game over.
            TogglePause();
        }

        // targetSpawnSpeed targets a second, in average, up to targetsLimit
        if (!paused && targets.Count < targetsLimit && Random.value < targetSpawnSpeed * Time.deltaTime)
        {
            SpawnTarget();
        }
    }

    // spawns a target at a random point around the controller, its base on the ground, facing it
    void SpawnTarget()
    {
        float x = Random.Range(-40, 40);
        float z = Random.Range(-40, 40);
        Vector3 position = transform.position + new Vector3(x, targetPrefab.localScale.y / 2, z);
        float angle = Mathf.Atan2(x, z) / Mathf.PI * 180 + 180;
        Transform target = Instantiate(targetPrefab, position, Quaternion.Euler(0, angle, 0)) as Transform;

        // a target is worth its whole distance to the cannon
        targets.Add(target.gameObject, (int)Vector3.Distance(target.position, cannon.position));
        target.GetComponent<TargetSpawnScript>().StateChange += RemoveTarget;
    }

    void RemoveTarget(GameObject target)
    {
        targets.Remove(target);
    }

    // records a shell's hit on a target, then removes the target
    public void HitTarget(GameObject target)
    {
        if (!targets.ContainsKey(target))
        {
            return;
        }
        int category = target.GetComponent<TargetSpawnScript>().IsHot() ? 1 : 0;
        statistics.HitTarget(Vector3.Distance(target.transform.position, cannon.position), targets[target], category);
        RemoveTarget(target);
        Destroy(target);
    }

    public int GetRemainingTime()
    {
        // Truncates and clamps to zero so the display never shows a negative time.
        return remainingTime > 0 ? (int)remainingTime : 0;
    }

    public GameStatistics GetStatistics()
    {
        return statistics;
    }

    public void ShotMade()
    {
        statistics.ShotMade();
    }

    // resumes the game
    public void ResumeGame()
    {
        // Forcing paused to true before toggling always ends unpaused, whatever the prior state.
        paused = true;
        TogglePause();
    }

    // pauses the game
    public void PauseGame()
    {
        // Pausing is ignored after game over so the frozen state is not toggled back to running.
        if (!paused && !gameOver)
        {
            TogglePause();
        }
    }

    // toggles the game between pause and run
    public void TogglePause()
    {
        paused = !paused;

        // toggle mouse lock accordingly
        Screen.lockCursor = !paused;

        // show cursor when paused
        Screen.showCursor = paused;

        // stop time and change the camera priority
        Time.timeScale = paused ? 0 : 1;
        // Raises the main camera above other cameras while paused.
        Camera.main.depth = paused ? 2 : 0;
    }

    public bool IsPaused()
    {
        return paused;
    }

    public bool IsOver()
    {
        return gameOver;
    }

    void OnMouseDown()
    {
        Screen.lockCursor = true;
    }
}
