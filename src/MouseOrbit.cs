/*
 * Orbits the camera around a target. Mouse motion turns yaw and pitch, and keypad plus and minus
 * change the orbit distance within MinDistance and MaxDistance. Each LateUpdate then places the
 * camera on a sphere around the target, facing it.
 */
using System;
using UnityEngine; 

[Serializable]
[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class MouseOrbit : MonoBehaviour {
	
	
	public Transform target; 
	public float distance = 10.0f; 
	public float DistanceIncrements = 0.5f;
	public int MinDistance = 1;
	public int MaxDistance = 50;
	public float xSpeed = 250.0f; 
	public float ySpeed = 120.0f;
	public int yMinLimit = -20; 
	public int yMaxLimit = 80;

	
	
	/// <summary>
	/// Yaw (x) and pitch (y) in degrees. Start seeds them from the camera's starting rotation so
	/// the first frame does not snap.
	/// </summary>
	private float x = 0.0f; 
	private float y = 0.0f;
	
	
	public void Start() 
	{ 
		Vector3 angles = transform.eulerAngles; 
		x = angles.y; 
		y = angles.x;
		
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	} 
	public void LateUpdate() { 
		
		if(target) { 
			
			// Axis input is scaled by a fixed 0.02 rather than by frame time.
			x += Input.GetAxis("Mouse X") * xSpeed * 0.02f; 
			y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
			y = ClampAngle (y, yMinLimit, yMaxLimit); 
			
			Quaternion rotation = Quaternion.Euler (y, x, 0.0f); 
			// The position uses the distance from before the key checks below, so a zoom step
			// shows only on the next frame.
			Vector3 position = rotation * new Vector3 (0.0f, 0.0f, -distance) + target.position;
			
			if (Input.GetKey ("[+]")) {
				distance -= DistanceIncrements;
				if (distance < MinDistance)
					distance = MinDistance;
				
			}
			if (Input.GetKey ("[-]")) {
				distance += DistanceIncrements;
				if (distance > MaxDistance)
					distance = MaxDistance;
			}
			
			if (Input.GetKey (KeyCode.F1)) {
				Vector3 targetPosition = target.position;
				targetPosition.x = 10;
				target.position = targetPosition;
				
				
			}
			
			transform.rotation = rotation; 
			transform.position = position; 
			
		} 
	}
	/// <summary>
	/// Wraps by at most one turn, then clamps: -370 becomes -10, which lies within -20..80 and
	/// stays; 100 clamps to 80.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max) {
		
		
		if (angle < -360) 
			angle += 360; 
		if (angle > 360) 
			angle -= 360; 
		return Mathf.Clamp (angle, min, max); 
	}
}
