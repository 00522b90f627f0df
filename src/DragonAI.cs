/*
 * Flies a dragon along a graph of waypoints and turns it on a chase target to attack. Patrol runs
 * every frame. When the target is within attackRange and the fire cooldown has passed, Patrol
 * suspends itself until AttackPlayer finishes. AttackPlayer steers toward the target and runs
 * Shoot when the dragon is lined up, then hands over to SearchPlayer when the target is lost. All
 * of these move the dragon through MoveTowards, which keeps the dragon level and moves it through
 * its CharacterController. A shared Global.DragonState of Retreating ends patrol and freezes
 * movement and turning.
 */
using UnityEngine;
using System.Collections;

public class DragonAI : MonoBehaviour {

	public Transform chaseTarget;
	public Transform shootTarget;
	
	public Vector3 dragonOffset;
	
	public float speed = 0.5f;
	public float attackingFlySpeed = 0.5f;
	public float rotationSpeed = 1f;
	
	public float shootRange = 15;
	public float attackRange = 30;
	public float shootAngle = 1;
	
	public float dontComeCloserRange = 5;
	
	public float delayShootTime = 0.35f;
	public float waitToShootAgain = 2f;
	/// <summary>
	/// Shoot stamps this with Time.time after firing, and TimeToFireAgainOK measures the cooldown
	/// from it. At its default of 0, the first shot is allowed once Time.time reaches
	/// waitToShootAgain.
	/// </summary>
	public float recentlyFiredTime;
	
	public float pickNextWaypointDistance = 2;
	
	public bool enableShooting = true;
	
	public bool aimingToShoot;
		
	private float lastShot = -10;

	bool hasGrowled = false;

	ParticleEmitter dragonFireEmitter;

	bool isAttacking;
	
	void Start(){
		
		// Targets are looked up by tag only when none was assigned on the component.
		if(chaseTarget == null){
			if(GameObject.FindWithTag("DragonChaseTarget")){
				chaseTarget = GameObject.FindWithTag("DragonChaseTarget").transform;
			}
		}

		if(shootTarget == null){
			if(GameObject.FindWithTag("DragonShootTarget")){
				shootTarget = GameObject.FindWithTag("DragonShootTarget").transform;
			}
		}


		dragonFireEmitter = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;

		StartCoroutine("Patrol");

        Global.DragonCount = Global.DragonCount + 1;

	}
	
	void Awake(){
		
		gameObject.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(true);
		
		animation.wrapMode = WrapMode.Loop;
		animation.CrossFade("fly");
	}
	
	IEnumerator Patrol(){
		
		// If FindClosest gives null, Patrol ends at once and the dragon never moves.
		AutoWayPoint curWayPoint = AutoWayPoint.FindClosest(transform.position);

		if(curWayPoint != null){
			while(true){
				
				if(!AudioController.IsPlaying("FlappingWings")) {
					AudioController.Play("FlappingWings");
				}
				
				Vector3 waypointPosition = curWayPoint.transform.position;
				
				// waypointPosition was read before the switch, so this frame still steers toward
				// the old waypoint. A null from PickNextWaypoint only comes while retreating, and
				// the check below then breaks out before that null is used.
				if(Vector3.Distance(waypointPosition, transform.position) <= pickNextWaypointDistance){
					curWayPoint = PickNextWaypoint(curWayPoint);
				}
				
				if(Global.DragonState == DragonState.Retreating){
					break;
				}
				
				if(CanSeeTarget() && TimeToFireAgainOK()){
					yield return StartCoroutine("AttackPlayer");
				}
	
				MoveTowards(waypointPosition, speed);
	
				yield return null;
			}
		}
		
	}


    /// <summary>
    /// With waitToShootAgain 2 and a shot at 10.0 s, this gives false at 11.5 s and true from 12.0
    /// s on.
    /// </summary>
    bool TimeToFireAgainOK()
    {
		
		if((Time.time - recentlyFiredTime) < waitToShootAgain){
			return false;
		}
		
		return true;
		
	}

	bool CanSeeTarget(){

		// Seeing means only being in range, off cooldown and not retreating; no line of sight is
		// tested.
		if(Vector3.Distance(transform.position, chaseTarget.position) > attackRange) return false;
		
		if(!TimeToFireAgainOK() || Global.DragonState == DragonState.Retreating){
			return false;
		}
		
		return true;
		
	}
	
	
	IEnumerator AttackPlayer(){
		
		// Player Attacking
		if(Global.DragonState == DragonState.Retreating){
			yield break;
		}
		
		isAttacking = true;
		
		if(dragonFireEmitter!=null && dragonFireEmitter.emit == false){
			dragonFireEmitter.emit = true;
			dragonFireEmitter.Emit();
		}

		// The roar plays at most once per dragon.
		if(hasGrowled == false) {
			if(!AudioController.IsPlaying("DragonRoar2")) {
				AudioController.Play("DragonRoar2");
			}
			hasGrowled = true;
		}
		
		Vector3 lastVisiblePlayerPosition = chaseTarget.position;
	
		while(true){
			
			if(CanSeeTarget()){
				
				if (chaseTarget == null) { yield break; }
				
				float distance = Vector3.Distance(transform.position, chaseTarget.position);
	
				// Closer than dontComeCloserRange, the dragon heads for its nearest waypoint
				// instead, which pulls it back from the target.
				if(distance > dontComeCloserRange){
					
					lastVisiblePlayerPosition = chaseTarget.position;
					
				}else{
					
					AutoWayPoint curWayPoint = AutoWayPoint.FindClosest(transform.position);
					
					lastVisiblePlayerPosition = curWayPoint.transform.position;
					
				}
				
				MoveTowards(lastVisiblePlayerPosition, attackingFlySpeed);
				
				Vector3 forward = transform.TransformDirection(Vector3.forward);
				Vector3 targetDirection = lastVisiblePlayerPosition - transform.position;
				
				// The y part is dropped, so only the horizontal heading is compared. With
				// shootAngle 1, the target must be within 1 degree of straight ahead.
				targetDirection.y = 0;
				float angle = Vector3.Angle(targetDirection, forward);
				
				if(enableShooting && distance < shootRange && angle < shootAngle){
					yield return StartCoroutine("Shoot");
				}
				
			}else{
				// After a shot, the cooldown makes CanSeeTarget false, so the dragon flies toward
				// the last seen position for up to 1 s. It then finds the target still unseen, and
				// AttackPlayer ends, handing control back to Patrol.
				yield return StartCoroutine("SearchPlayer", lastVisiblePlayerPosition);
				if(!CanSeeTarget()){
					yield break;
				}
			}
	
			yield return null;
		}
	
	}
	
	IEnumerator Shoot(){
		
		if(enableShooting == false) yield break;
		if(shootTarget == null) yield break;
		
		aimingToShoot = true;
		animation.CrossFade("aerialattack", 0.30f);

		// For delayShootTime seconds the dragon keeps closing on the chase target while the attack
		// animation blends in. aimingToShoot makes MoveTowards face shootTarget during this time.
		float timeout = delayShootTime;

		while(timeout > 0){
		
			MoveTowards(chaseTarget.transform.position, attackingFlySpeed);
			timeout -= Time.deltaTime;
			
			yield return null;
		}
		
		if(transform!=null && shootTarget != null && shootTarget.transform != null){
			BroadcastMessage( "Fire" );
			AudioController.Play("FireBall", 1.0f);
			// The aiming flag and the cooldown change only when the fire message actually goes
			// out.
			aimingToShoot = false;
			recentlyFiredTime = Time.time;
		}

	}

	
	IEnumerator SearchPlayer(Vector3 position){
	
		if(Global.DragonState == DragonState.Retreating){
			yield break;
		}
	
		// The search lasts one second of game time, or less if the target comes back into view.
		float timeout = 1f;

		while(timeout > 0){
		
			MoveTowards(position, speed);
			
			if(CanSeeTarget()){
				yield break;
			}
			
			timeout -= Time.deltaTime;
	
			yield return null;
		}
		
	}

	void ResetRoar()
    {

		if(dragonFireEmitter==null) return;
		
	}
	
	void RotateTowards(Vector3 position){
		
		if(Global.DragonState == DragonState.Retreating){
			return;
		}
		
		Vector3 direction = position - transform.position;
		direction.y = 0;
		
		if(direction.magnitude < 0.1f){
			return;
		}
		
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed*Time.deltaTime);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		
	}
	
	void MoveTowards(Vector3 position, float moveSpeed){
		
		// When the game is paused with a time scale of 0, the dragon doesn't move.
		if(Time.timeScale == 0){
			return;
		}
		
		if(Global.DragonState == DragonState.Retreating){
			return;
		}
		
		Vector3 direction = position - transform.position;
		
		if(direction.magnitude < 0.5){
			// This SendMessage has no DontRequireReceiver option, unlike the one at the end of the
			// method.
			SendMessage("SetSpeed", 0.5f);
			return;
		}

		if(aimingToShoot && shootTarget != null && shootTarget.transform != null) {
			direction = shootTarget.transform.position - transform.position;
			// While aiming, the dragon turns toward shootTarget, and rotationSpeed stays at 3
			// afterwards.
			rotationSpeed=3.0f;
		}
		
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed*Time.deltaTime);
		// Pitch and roll are cleared so the dragon stays level and turns only about y.
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		
		
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		
		float dot = Vector3.Dot(forward, direction.normalized);
		dot = Mathf.Clamp01(dot);

		// The speed factor is how well the dragon faces its goal, floored at 0.5. moveSpeed is in
		// units per 1/60 s, scaled by the frame time: at 0.5, facing sideways gives 15 units a second.
		if(dot < 0.5f) dot = 0.5f;

		// The dragon moves along its own forward axis, not straight at the goal, so it arcs in as
		// it turns. For example, facing the goal at moveSpeed 0.5 and 60 fps gives 0.5 × 1 ×
		// (1/60) × 60 = 0.5 units a frame.
		direction = forward * moveSpeed * dot * Time.deltaTime * 60;
		
		CharacterController controller = GetComponent(typeof(CharacterController)) as CharacterController;
		controller.Move(direction);
		
		SendMessage("SetSpeed", moveSpeed * dot, SendMessageOptions.DontRequireReceiver);
		
	}
	
	AutoWayPoint PickNextWaypoint(AutoWayPoint currentWaypoint){
		
		if(Global.DragonState == DragonState.Retreating){
			return null;
		}
		
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		AutoWayPoint tempWayPoint = currentWaypoint;
		// -10 is below any dot product of unit vectors, so the first usable neighbour always wins.
		// If there is none, the current waypoint is returned.
		float tempHeuristic = -10;
		
		foreach(AutoWayPoint neighbourWaypoint in currentWaypoint.connected){
			
			if(neighbourWaypoint == null){
				continue;
			}
			
			Vector3 neighbourForward = Vector3.Normalize(neighbourWaypoint.transform.position - transform.position);
			
			// The neighbour most in line with the current heading wins, so the dragon tends to
			// keep flying straight. A waypoint dead ahead scores 1 and one behind scores -1.
			float heuristic = Vector3.Dot(neighbourForward, forward);
			if(heuristic > tempHeuristic && neighbourWaypoint != currentWaypoint){
				tempHeuristic = heuristic;
				tempWayPoint = neighbourWaypoint;
			}
		}
		
		return tempWayPoint;
	}
	
	float originalRotation;
	
	void LateUpdate(){
		

		// The offset is global. The first dragon to reach this applies it and then clears it, so
		// the others don't get it.
		if(Global.DragonOffsetY == 0 ){
			return;
		}
		
		Vector3 newPos = transform.position;
		newPos.y = newPos.y + Global.DragonOffsetY;
		transform.position = newPos;
		Global.DragonOffsetY = 0;
		
	}
	   
	void OnTriggerEnter(Collider other)
    {
		

		// Matching is by object name prefix, not by tag.
		if (other.gameObject.name.StartsWith("DragonCeiling")) {
			animation.CrossFade("walk");
		}
		
	}
	

	
}
