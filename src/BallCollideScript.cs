/*
 * Handles a ball: finds the LevelLogic once for all balls, removes the ball when it falls below y
 * -0.2, and on collision spawns dust and reports a target hit, or spawns a crater and plays a
 * clip.
 */
using UnityEngine;

public class BallCollideScript : MonoBehaviour
{

    public Transform dust;
    public Transform terrainCrater;
    /// <summary>
    /// Static, so the scene search runs only while it is still null and every ball shares the
    /// result.
    /// </summary>
    private static LevelLogic levelLogic;

    public AudioClip terrainCollisionClip;

    void Start()
    {
        if (levelLogic == null)
        {
            GameObject go = GameObject.Find("Cannon-Controller");
            if (go)
                levelLogic = go.GetComponent<LevelLogic>();
        }
    }


    void Update()
    {
        if (transform.position.y < -0.2)
            Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact point places the effects.
        ContactPoint contact = collision.contacts[0];
        // A target gets dust and is scored by the level; anything else gets a crater.
        if (collision.gameObject.GetComponent<TargetSpawnScript>() != null)
        {
            Instantiate(dust, contact.point, Quaternion.identity);
            if (levelLogic != null)
                levelLogic.HitTarget(collision.gameObject);
        }
        else
        {
            Instantiate(terrainCrater, contact.point, Quaternion.identity);
            AudioSource.PlayClipAtPoint(terrainCollisionClip, contact.point);
        }
    }
}
