/*
 * Drives a second car on the same waypoint lanes with the same steering, crash and recovery logic
 * as the first car. It has no lane switching or scroll-wheel control: speed starts at startSpeed
 * and is changed only by a crash. The car begins at outer-lane point 1 and counts a lap each time
 * its target reaches point 1 or 1000.
 */
using System; 
using UnityEngine; 

[Serializable]
public class Player2 : MonoBehaviour
{
	public float startSpeed = 10;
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
	/// Starting at 1 counts the first lap at once, taking Car2Laps from -1 to 0.
	/// </summary>
	private int currentWaypoint = 1;
	private int nextWaypoint = 0;
	private int previousWaypoint = 0;
	private float breakTime = 0;
	private Transform tr;
	private bool isBroken = false;
	private bool isFixing = false;
	private Vector3 fixVector;
	private int i;
	private bool bChangedLane = false;

	private int Car2Laps = -1;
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
		
		//beginlaptrigger
		if (currentWaypoint == 1000 || currentWaypoint == 1)
		{
			// The target stays at 1 or 1000 for many steps, so the flag allows one count per pass.
			// It re-arms once the target reaches 2 or 1001.
			if(bLapTrigger == false)
			{
				Car2Laps++;
				bLapTrigger = true;
			}

			
		}
		if (currentWaypoint == 1001 || currentWaypoint == 2)
		{
			bLapTrigger = false;
		}
		//endlaptrigger


		tr.rotation = Quaternion.Lerp (tr.rotation, playerRotation, Time.deltaTime * rotationSpeed);
		
		// Force is applied only while intact; after a crash, recovery waits for breakTime to run
		// out.
		if (!isBroken)
			rigidbody.AddRelativeForce (0, 0, speed, ForceMode.Acceleration);
		else if (breakTime <= 0) {
			tr.LookAt (WaypointScript.waypoints [currentWaypoint]);
			
			if (isFixing) {
				// Rise to fixVector's height first, then move straight toward it; within 0.1 units
				// the sinking phase takes over.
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
				// Sinks until level with the previous waypoint, then snaps onto it and resumes
				// driving.
				tr.Translate (-Vector3.up * fixSpeed * Time.deltaTime);
				if ((tr.position.y <= WaypointScript.waypoints [PreviousWaypoint ()].position.y)) {
					tr.position = WaypointScript.waypoints [PreviousWaypoint ()].position;
					isBroken = false;
					isFixing = false;
				}
			}
			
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
		// The turn at the current point, between the incoming and outgoing segments.
		float turnAngle = Quaternion.Angle (angle, nextAngle);
		
		if (!isBroken) {
			// Returns early unless a crash condition holds: facing more than 175 degrees away from
			// the outgoing segment, or speed above breakForce with a turn above breakRotation
			// within breakDistance of the point.
			if ((Quaternion.Angle (tr.rotation, nextAngle) <= 175)
			    && (speed <= breakForce || turnAngle <= breakRotation || Vector3.Distance (tr.position, WaypointScript.waypoints [currentWaypoint].position) >= breakDistance))
				return;
			currentWaypoint = NextWaypoint ();
			isBroken = true;
			isFixing = true;
			breakTime = breakIncrement;
			// currentWaypoint has just advanced, so fixVector lies fixRaiseHeight above the point
			// the car was heading for.
			fixVector = WaypointScript.waypoints [PreviousWaypoint ()].position;
			fixVector.y = fixVector.y + fixRaiseHeight;
			speed = breakResetSpeed;
		}
	}
	
	/// <summary>
	/// Wraps each lane past its last index back to 0 or 1000, using the shared Length.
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
	
	/// <summary>
	/// Steps back one index; index 0 wraps to Length - 1.
	/// </summary>
	public int PreviousWaypoint ()
	{
		previousWaypoint = currentWaypoint - 1;
		if (previousWaypoint < 0)
			previousWaypoint = (WaypointScript.Length - 1);
		
		if ((previousWaypoint >= 1000) && (previousWaypoint < 2000) && (previousWaypoint >= 1000 + WaypointScript.Length)) 
			previousWaypoint = (1000 + i);
		
		return previousWaypoint;
	}

	public void OnGUI()
	{
		// The label is anchored to the top-right corner and is 150 pixels wide.
		GUI.Label (new Rect (Screen.width - 150, 0, 150, 50), "Car 2 - Lap Counter: " + Car2Laps);
	}
}
