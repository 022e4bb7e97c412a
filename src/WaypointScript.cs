/*
 * Fills the static waypoints table that the cars read. Children of WaypointsOuter go to indices
 * from 0 and children of WaypointsInner to indices from 1000, and each is deactivated once stored.
 */
using System;
using UnityEngine; 

[Serializable]
public class WaypointScript : MonoBehaviour
{
	public static int Length;
	public static Transform[] waypoints = new Transform[2000];

	public void Start ()
	{
		GameObject waypointContainer = GameObject.Find ("WaypointsOuter");
		var myWaypoints = waypointContainer.GetComponentsInChildren (typeof(Transform));
		int index = -1;
		foreach (Transform tr  in  myWaypoints) 
		{ 
			// GetComponentsInChildren also returns the container's own Transform first, so index
			// starts at -1 to skip it.
			if (index > -1) 
			{ 
				waypoints [index] = tr.transform; 
				tr.active = false;
			} 
			
			index = index + 1; 
		}

		GameObject waypointContainer2 = GameObject.Find ("WaypointsInner");
		var myWaypoints2 = waypointContainer2.GetComponentsInChildren (typeof(Transform));
		index = -1;
		foreach (Transform tr  in  myWaypoints2) 
		{ 
			if (index > -1) 
			{ 
				waypoints [index+1000] = tr.transform; 
				tr.active = false;
			} 
			
			index = index + 1; 
		}
		
		// Length is the inner container's child count, and both lanes use it.
		Length = index;
	}
}
