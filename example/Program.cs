// The host's part, which the Unity engine plays in a game: it builds the scene, runs the frames on
// an input script and prints the GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Race
{
	public readonly Player car1;
	public readonly Player2 car2;
	public readonly MouseOrbit orbit;
	public int frames;

	public Race ()
	{
		// Each lane has 30 points round a rectangle, 10 to a long side and 5 to a short one, so that
		// point i of one lane lies beside point i of the other. The outer lane is 50 by 25 and the
		// inner one lies 4 inside it; every corner turns 90°.
		int[] sideCounts = { 10, 5, 10, 5 };
		foreach (string lane in new[] { "WaypointsOuter", "WaypointsInner" }) {
			var container = new GameObject (lane);
			float inset = lane == "WaypointsInner" ? 4 : 0;
			int index = 0;
			for (int side = 0; side < 4; side++) {
				Vector3 from = Corner (side, inset), to = Corner (side + 1, inset);
				for (int step = 0; step < sideCounts [side]; step++) {
					var point = new GameObject ((index++).ToString ());
					point.transform.parent = container.transform;
					point.transform.position = from + (to - from) * (step / (float)sideCounts [side]);
				}
			}
		}
		new GameObject ("Waypoints").AddComponent<WaypointScript> ().Start ();

		car1 = Car<Player> ("Car 1", WaypointScript.waypoints [1000].position);
		car2 = Car<Player2> ("Car 2", WaypointScript.waypoints [0].position);
		orbit = new GameObject ("Camera").AddComponent<MouseOrbit> ();
		orbit.target = car1.transform;
		car1.Start ();
		car2.Start ();
		orbit.Start ();
	}

	static Vector3 Corner (int side, float inset)
	{
		side %= 4;
		return new Vector3 (side == 1 || side == 2 ? 50 - inset : inset, 0, side >= 2 ? 25 - inset : inset);
	}

	static T Car<T> (string name, Vector3 position) where T : MonoBehaviour, new()
	{
		var car = new GameObject (name);
		car.transform.position = position;
		car.AddComponent<Rigidbody> ().drag = 5;
		return car.AddComponent<T> ();
	}

	// A line of the input script: a count of frames, then the inputs held during them, separated by
	// ';': "Axis Name=value" for an axis, or the name of a key or button.
	public void Run (string line)
	{
		string[] parts = line.Split (';');
		var axes = new Dictionary<string, float> ();
		var held = new HashSet<string> ();
		for (int i = 1; i < parts.Length; i++) {
			string[] input = parts [i].Trim ().Split ('=');
			if (input.Length == 2)
				axes [input [0]] = float.Parse (input [1], CultureInfo.InvariantCulture);
			else
				held.Add (input [0]);
		}
		for (int n = int.Parse (parts [0]); n > 0; n--) {
			Input.SetFrame (axes, held);
			car1.FixedUpdate ();
			car2.FixedUpdate ();
			Physics.Simulate (Time.deltaTime);
			orbit.LateUpdate ();
			frames++;
		}
	}

	public void Gui ()
	{
		car1.OnGUI ();
		car2.OnGUI ();
	}

	public static void Main (string[] args)
	{
		var race = new Race ();
		foreach (string line in File.ReadLines (args [0])) {
			if (line.Trim () == "" || line.StartsWith ("#"))
				continue;
			race.Run (line);
			race.Gui ();
			Console.WriteLine ($"frame {race.frames}: car 1 {race.car1.transform.position}, car 2 {race.car2.transform.position}, camera {race.orbit.transform.position}");
		}
	}
}
