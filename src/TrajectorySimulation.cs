using System;
using UnityEngine;
using Vectrosity;

 /// <summary>
 /// Rebuilt on each simulatePath call. The previous dots, pulse dot and impact marker are destroyed
 /// before new ones are drawn.
 /// </summary>
 public class TrajectorySimulation : MonoBehaviour {	

	public LineRenderer sightLine;
	public PlayerFire playerFire;
	public Color PulseDotColor = Color.white;
	public Color DotColorStart = new Color(0.5f,1f,0.75f);
	public Color DotColorEnd = Color.black;
	public Material pulseMaterial;
	public Material impactMaterial;
	public Material pointMaterial;
	private float pulseIndexF; private int pulseIndex;
	
	private VectorPoints dots;
	private VectorLine line;
	private VectorPoints pulseDot; private VectorPoints impactDot;
	public int segmentCount = 23; public float dotSize = 80;
	public float segmentScale = 1f;
	
	Collider _hitObject;
	public Collider hitObject{
		get{ return _hitObject; }
	}
	
	void FixedUpdate () {
	}
	
	public void simulatePath(float deltaTime){
		Vector3[] segmentPoints = new Vector3[segmentCount];
		Vector3[] pulsePoint = new Vector3[1];
		Vector3[] impactPoint = new Vector3[1];
		Color[] pulseDotColor  = new Color[1];
        
		segmentPoints[0] = playerFire.transform.position; 
		// Velocity is scaled by the passed deltaTime, so the arc's shape depends on the step the
		// caller supplies.
		Vector3 vel = playerFire.transform.up * playerFire.fireStrength * deltaTime;
	
		_hitObject = null;
        int i = 1;

		# region Simulate Path
		for (i = 1; i < segmentCount; i++) {
	        // Each step lasts long enough to cover about segmentScale units. Zero velocity gives a
	        // time of 0 and avoids dividing by zero.
	        float time = vel.sqrMagnitude != 0 ? segmentScale / vel.magnitude : 0f;
	        vel += UnityEngine.Physics.gravity * time;
			RaycastHit hit;

			// Check to see if we're going to hit a physics object
	        if (UnityEngine.Physics.Raycast(segmentPoints[i-1],vel,out hit,segmentScale)) {
	            // remember who we hit
	            _hitObject = hit.collider;
	            // and make the explosion effect come out of the thing we hit
	            segmentPoints[i] = segmentPoints[i-1] + vel.normalized * (hit.distance*0.8f);
	            // and project the ricochet
	            vel -= UnityEngine.Physics.gravity * (segmentScale-hit.distance) / vel.magnitude;
	            // the points after the impact stand at the impact point
	            for (int k = i + 1; k < segmentCount; k++) segmentPoints[k] = segmentPoints[i];
	            // Leaves i at the hit segment, which the impact marker later reads. Without a hit,
	            // i ends at segmentCount but the marker is skipped.
	            break;
	        }else{
	            // increment to the next projectile position
	            segmentPoints[i] = segmentPoints[i-1] + vel * time;
	        };
	    }
		# endregion
		
		// get the base color of the projectile line
		Color c1 = playerFire.nextColor;
		Color c2 = c1;

		// dissapear the end of the list of segements
		c1.a = 1.0f;
		c2.a = 0.0f;

		# region Color Sold
		// fade the base dots from the start color toward the end color
		int colorCount = segmentCount;
        Color[] newColors = new Color[colorCount];
        float startStep = 0f; 
        for (int j = 0; j < newColors.Length; j++) {
            // Each dot adds 0.01, so with 23 dots the last one is only 23% of the way to
            // DotColorEnd.
            startStep += 0.01f;
            newColors[j] = Color.Lerp(DotColorStart, DotColorEnd, startStep);
        }
		// give the pulse dot its own color
        pulseIndex = System.Convert.ToInt16(pulseIndexF);
        newColors[pulseIndex] = PulseDotColor;

		// build other points
        pulseDotColor[0] = Color.white;
        pulsePoint[0] = segmentPoints[pulseIndex];

		// the pulse dot moves every frame.
        pulseIndexF+=0.5f; 
        // Wraps back to 0 past the last index, keeping pulseIndex valid for both newColors and
        // segmentPoints, which share one length.
        if (pulseIndexF>newColors.Length-1) pulseIndexF = 0;
		# endregion
		
		// erase the old dots
		HidePath();

		#region Width Calculation
		// this is mathematically gnar. so good luck. the goal is to have the dots 
		// each be smaller as we get closer to the end.
		float[] newWidth = new float[segmentCount];
		int dotCount = segmentCount;
		// the width shrinks linearly from the peak width toward the end.
		float width_peak = 30;
		// width retina is double width non-retina.
		if (Global.IsRetina()) width_peak = width_peak * 2;
         for (int j = 0; j < dotCount; j++) {
            float lerp = 0f; 
            // With 23 dots and a peak of 30, dot 0 is 30 wide and dot 22 is about 1.3, so widths
            // never reach zero.
            if (j > 0) lerp =  (float) j / dotCount;
            newWidth[j] = width_peak - width_peak * lerp;
        }
		#endregion

		// draw the reductions
		dots = new VectorPoints("Dots", segmentPoints, newColors, pointMaterial, dotSize);
        Vector.SetWidths (dots, newWidth);
        Vector.DrawPoints3D (dots);
		
		// Also calculate the current pulse width at this point
		float pulseWidth = 0f;
        // Same formula as the dot widths, so the pulse dot matches the dot it covers.
        if (pulseIndex > 0) pulseWidth = (float) pulseIndex / dotCount;
        float pulsePointWidth = width_peak - width_peak * pulseWidth;

		// Draw the pulse dot
		pulseDot = new VectorPoints("Pulsedot", pulsePoint, pulseDotColor, pulseMaterial, pulsePointWidth);
        float[] newScale = new float[1]; newScale[0] = pulsePointWidth;
        Vector.SetWidths (pulseDot, newScale);
        Vector.DrawPoints3D (pulseDot);

		// Draw the impact marker
		if (_hitObject != null) {
			float impactDotWidth = width_peak;
			impactPoint[0] = segmentPoints[i];
			impactDot = new VectorPoints("Impactdot", impactPoint, pulseDotColor, impactMaterial, impactDotWidth);
	        float[] impactDotScale = new float[1]; impactDotScale[0] = impactDotWidth;
	        Vector.SetWidths (impactDot, impactDotScale);
			Vector.DrawPoints3D (impactDot);
		}

	}
	
	// also called in the player
	public void HidePath(){
		// if there's no line drawn, get rid of the datapoints
		if(sightLine == null){ 
			Vector.DestroyLine(ref dots);
			Vector.DestroyLine(ref pulseDot);
			Vector.DestroyLine(ref impactDot);
			return;
		}

		// if there IS a line drawn.
		sightLine.enabled = false;
		if(dots != null) Vector.DestroyLine(ref dots);
		if(pulseDot != null) Vector.DestroyLine(ref pulseDot);
		if(impactDot != null) Vector.DestroyLine(ref impactDot);
	}
}
