/*
 * Spins its object each frame at per-axis rates scaled by Direction, until a hard enough collision
 * or contact with a collider whose tag contains Ground stops it.
 */
using UnityEngine;

public class AutoSpin : MonoBehaviour
{
    public float  SpeedX;
    public float  SpeedZ;
    public float  SpeedY         = 60;
	public int    Direction      = 1;
    public bool   StopSpinningOnCollision = true;
    public float  RequiredCollisionForce = 5;

    private bool     canSpin      = true;

	void Update ()
	{
        if (canSpin)
        {
            // Multiplying by Time.deltaTime makes the speeds degrees per second at any frame rate,
            // and a Direction of -1 reverses all three axes.
            transform.Rotate(Direction * (SpeedX * Time.deltaTime),
                             Direction * (SpeedY * Time.deltaTime),
                             Direction * (SpeedZ * Time.deltaTime));
        }
	}

    public void OnCollisionEnter(Collision collision)
    {
       // Nothing sets canSpin back to true, so once stopped the object stays still.
       if (collision.impactForceSum.magnitude >= RequiredCollisionForce || collision.collider.tag.Contains("Ground"))
       {
          canSpin = false;  
       }
    }
}
