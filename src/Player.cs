/*
 * Drives a car along two waypoint lanes held by WaypointScript, with outer-lane points indexed
 * from 0 and inner-lane points from 1000. Each physics step steers toward the current waypoint,
 * pushes forward at a speed set by the scroll wheel, advances to the next point when close, and
 * counts laps. Taking a sharp turn too fast starts a crash. The car is then lifted above the point
 * it was heading for, moved there and set down before driving on.
 */
using System;
using UnityEngine;

[Serializable]
public class Player : MonoBehaviour
{
	public float startSpeed = 0;
	public float minimumSpeed = 0;
	public float maximumSpeed = 14;
	public float scrollSpeed = 20;
	public float rotationSpeed = 45;
	public float movePadding = 2;
	
	public float breakForce = 12;
	public float breakRotation = 20;
	public float breakDistance = 4;
	public float breakIncrement = 2;
	public float breakResetSpeed = 0;
	public float brokenDrag = 0;
	public float normalDrag = 5;
	public float fixRaiseHeight = 3;
	public float fixSpeed = 10;
	
	private float speed;
	/// <summary>
	/// Starts aimed at the inner lane's first point. Car1Laps starting at -1 makes that first pass
	/// count as lap 0.
	/// </summary>
	private int currentWaypoint = 1000;
	private int nextWaypoint = 0;
	private int previousWaypoint = 0;
	private float breakTime = 0;
	private Transform tr;
	private bool isBroken = false;
	private bool isFixing = false;
	private Vector3 fixVector;
	private int i;
	private bool bChangedLane = false;

	private int Car1Laps = -1;
	private bool bLapTrigger = false;

	public void Start ()
	{
		speed = startSpeed;
		tr = transform;
		
		if (!rigidbody)
			Debug.Log ("Please assign a rigidbody to the player object");
		else
			rigidbody.freezeRotation = true;
	}
	
	public void FixedUpdate ()
	{
		breakTime -= Time.deltaTime;
		
		// player rotation
		Quaternion playerRotation = Quaternion.LookRotation (WaypointScript.waypoints [currentWaypoint].position - tr.position);
		// The wheel axis, scaled by scrollSpeed, is subtracted from speed, and the result is held
		// within minimumSpeed..maximumSpeed.
		speed = Mathf.Clamp (speed - Input.GetAxis ("Mouse ScrollWheel") * scrollSpeed, minimumSpeed, maximumSpeed);

		//testing: change waypoint
		if (Input.GetButton ("Fire1")) {
			// Lane switches happen only at points 1, 12, 14 and 25 of either lane, by adding or
			// removing 1000. bChangedLane allows one switch per press, so the second check cannot
			// undo the first in the same step. The flag clears when Fire1 is released.
			if(bChangedLane == false)
			if (currentWaypoint == 1001 || currentWaypoint == 1012 || currentWaypoint == 1014 || currentWaypoint == 1025) {
				currentWaypoint = currentWaypoint - 1000;
				bChangedLane = true;
			}
			if(bChangedLane == false)
			if (currentWaypoint == 1 || currentWaypoint == 12 || currentWaypoint == 14 || currentWaypoint == 25) {
				currentWaypoint = currentWaypoint + 1000;
				bChangedLane = true;
			}
		}

		if(Input.GetButtonUp("Fire1"))
			bChangedLane = false;
		//end

		if (currentWaypoint == 1000 || currentWaypoint == 1)
		{
			// The target stays at 1000 or 1 for many steps, so the flag allows one count per pass
			// until the target reaches 1002 or 2, past the change of lanes between 1001 and 1.
			if(bLapTrigger == false)
			{
				Car1Laps++;
				bLapTrigger = true;
			}
		}
		if (currentWaypoint == 1002 || currentWaypoint == 2)
		{
			bLapTrigger = false;
		}

		// Rotation is blended toward the waypoint each step; freezeRotation in Start keeps physics
		// from turning the body.
		tr.rotation = Quaternion.Lerp (tr.rotation, playerRotation, Time.deltaTime * rotationSpeed);
		
		// While broken, no force is applied, and the recovery below waits until breakTime, set to
		// breakIncrement on a crash, has run out.
		if (!isBroken)
			rigidbody.AddRelativeForce (0, 0, speed, ForceMode.Acceleration);
		else if (breakTime <= 0) {
			tr.LookAt (WaypointScript.waypoints [currentWaypoint]);
			
			if (isFixing) {
				// Recovery has two phases: first rise to fixVector's height, then move toward it
				// until within 0.1 units. After that, sink until level with the previous waypoint
				// and snap onto it.
				if (tr.position.y < fixVector.y) {
					tr.Translate (Vector3.up * fixSpeed * Time.deltaTime);
				} else {
					tr.LookAt (fixVector);
					tr.Translate (Vector3.forward * fixSpeed * Time.deltaTime);
					tr.LookAt (WaypointScript.waypoints [currentWaypoint]);
					if (Vector3.Distance (tr.position, fixVector) < 0.1f
						)
						isFixing = false;
				}
			} else {
				tr.Translate (-Vector3.up * fixSpeed * Time.deltaTime);
				if ((tr.position.y <= WaypointScript.waypoints [PreviousWaypoint ()].position.y)) {
					tr.position = WaypointScript.waypoints [PreviousWaypoint ()].position;
					isBroken = false;
					isFixing = false;
				}
			}
			
			// Pitch is zeroed so that LookAt toward a higher or lower point does not tilt the car.
			tr.eulerAngles = new Vector3 (0f, tr.eulerAngles.y, tr.eulerAngles.z);
		}
		
		// waypoint routine
		if (Vector3.Distance (transform.position, WaypointScript.waypoints [currentWaypoint].position) < movePadding) {
			currentWaypoint = NextWaypoint ();
			isBroken = false;
		}
		
		//  breaking routine
		Quaternion angle = Quaternion.LookRotation (WaypointScript.waypoints [currentWaypoint].position - WaypointScript.waypoints [PreviousWaypoint ()].position);
		Quaternion nextAngle = Quaternion.LookRotation (WaypointScript.waypoints [NextWaypoint ()].position - WaypointScript.waypoints [currentWaypoint].position);
		float turnAngle = Quaternion.Angle (angle, nextAngle);
		
		if (!isBroken) {
			// A crash needs either the car facing more than 175 degrees away from the outgoing
			// segment, or all three of: speed above breakForce, turn above breakRotation, and
			// distance to the point under breakDistance. With the defaults, speed 14, a 30 degree
			// turn and 3 units away gives a crash.
			if ((Quaternion.Angle (tr.rotation, nextAngle) <= 175)
			    && (speed <= breakForce || turnAngle <= breakRotation || Vector3.Distance (tr.position, WaypointScript.waypoints [currentWaypoint].position) >= breakDistance))
				return;
			// The crash skips to the next point, so the new previous point is the one the car was
			// heading for, and fixVector sits fixRaiseHeight above it.
			currentWaypoint = NextWaypoint ();
			isBroken = true;
			isFixing = true;
			breakTime = breakIncrement;
			fixVector = WaypointScript.waypoints [PreviousWaypoint ()].position;
			fixVector.y = fixVector.y + fixRaiseHeight;
			speed = breakResetSpeed;
		}
	}
	
	/// <summary>
	/// Wraps each lane past its last index using the shared Length: with Length 30, 29 becomes 0
	/// and 1029 becomes 1000. Also stores the result in the nextWaypoint field.
	/// </summary>
	public int NextWaypoint ()
	{
		nextWaypoint = currentWaypoint + 1;
		if ((nextWaypoint < 1000) && (nextWaypoint >= WaypointScript.Length))
			nextWaypoint = 0;
		
		if ((nextWaypoint >= 1000) && (nextWaypoint >= 1000 + WaypointScript.Length))
			nextWaypoint = 1000;
		
		return nextWaypoint;
	}

	public int PreviousWaypoint ()
	{
		previousWaypoint = currentWaypoint - 1;
		// Each lane's first point steps back to its last: 0 to Length - 1, 1000 to 1000 + Length - 1.
		if (previousWaypoint < 0)
			previousWaypoint = (WaypointScript.Length - 1);
		
		if (previousWaypoint == 999) 
			previousWaypoint = (1000 + WaypointScript.Length - 1);
		
		return previousWaypoint;
	}

	/// <summary>
	/// Shows speed, crash state and lap count as plain labels.
	/// </summary>
	public void OnGUI()
	{
		GUILayout.Label ("Speed = " + speed);
		GUILayout.Label ("isCrashed = " + isBroken);
		GUILayout.Label ("Car 1 - Lap Counter: " + Car1Laps);
	}
}
