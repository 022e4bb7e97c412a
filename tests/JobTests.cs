/*
 * Tests the race end to end. Each test gets its own Race, feeds it input lines through Run, and
 * reads the results from the car and camera transforms, the waypoint table, or the GUI text
 * captured by Shown. Nearest and DriveTo turn a car's positions into the run of waypoint indices
 * it passes: 0 to 29 for the outer lane and 1000 to 1029 for the inner one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scripts share static state, so every test is in this one class, which xunit runs one test at
// a time, each on a scene of its own.
public class JobTests
{
	/// <summary>
	/// xunit makes a new instance for each test, so this runs Race's constructor once per test,
	/// which builds the scene and starts both cars and the camera.
	/// </summary>
	readonly Race race = new Race ();

	Transform Car1 => race.car1.transform;

	string Shown (string label)
	{
		// Gui prints its labels through Console, so Console.Out is swapped for a StringWriter
		// while it runs, then put back.
		TextWriter stdout = Console.Out;
		var gui = new StringWriter ();
		Console.SetOut (gui);
		race.Gui ();
		Console.SetOut (stdout);
		// The label is escaped so it matches literally. The value is the first run of non-space
		// characters after it, so "Speed = 14" gives "14", and a missing label gives "".
		return Regex.Match (gui.ToString (), Regex.Escape (label) + @"(\S+)").Groups [1].Value;
	}

	/// <summary>
	/// When two points are equally near, the first in the order 0, 1000, 1, 1001, … wins, because
	/// OrderBy keeps that order for ties.
	/// </summary>
	static int Nearest (Transform car) => Enumerable.Range (0, 30).SelectMany (i => new[] { i, i + 1000 })
		.OrderBy (i => Vector3.Distance (car.position, WaypointScript.waypoints [i].position)).First ();

	// Runs frames of the input until the car is nearest the point, and returns the points it was
	// nearest on the way, in order.
	List<int> DriveTo (Transform car, int point, string input = "1")
	{
		// Only changes are added, so the list holds each point once for every visit, however many
		// frames the car stays near it.
		var passed = new List<int> { Nearest (car) };
		for (int frame = 0; passed.Last () != point; frame++) {
			// The 6000-frame cap makes a car that never arrives fail the test instead of looping
			// forever.
			Assert.True (frame < 6000, "never reached " + point + ", passed " + string.Join (" ", passed));
			race.Run (input);
			int nearest = Nearest (car);
			if (nearest != passed.Last ())
				passed.Add (nearest);
		}
		return passed;
	}

	[Fact]
	public void StartGathersBothLanesInOrderAndHidesThePoints ()
	{
		Assert.Equal (30, WaypointScript.Length);
		foreach (int i in Enumerable.Range (0, 30))
			foreach ((int index, string lane) in new[] { (i, "WaypointsOuter"), (i + 1000, "WaypointsInner") }) {
				Transform point = WaypointScript.waypoints [index];
				Assert.Equal ((i.ToString (), lane, false), (point.gameObject.name, point.parent.gameObject.name, point.active));
			}
		Assert.Null (WaypointScript.waypoints [30]);
		Assert.Null (WaypointScript.waypoints [1030]);
	}

	[Fact]
	public void TheWheelSetsSpeedWithinZeroAndFourteen ()
	{
		race.Run ("1; Mouse ScrollWheel=-0.1");
		// One frame at -0.1 gives 2, and ten more would reach 22, so the 14 that follows shows the
		// upper clamp. The later 0 shows the lower one.
		Assert.Equal ("2", Shown ("Speed = "));
		race.Run ("10; Mouse ScrollWheel=-0.1");
		Assert.Equal ("14", Shown ("Speed = "));
		race.Run ("1; Mouse ScrollWheel=0.1");
		Assert.Equal ("12", Shown ("Speed = "));
		race.Run ("10; Mouse ScrollWheel=0.1");
		Assert.Equal ("0", Shown ("Speed = "));
	}

	[Fact]
	public void Car1DrivesItsLanePointByPointAndWraps ()
	{
		// Five frames at -0.1 give speed 10, at 2 a frame. Car 1 starts on point 1000, so the
		// first list begins there.
		race.Run ("5; Mouse ScrollWheel=-0.1");
		Assert.Equal (Enumerable.Range (1000, 30), DriveTo (Car1, 1029));
		Assert.Equal (new[] { 1029, 1000, 1001 }, DriveTo (Car1, 1001));
	}

	[Fact]
	public void Fire1SwapsLanesOnceAtTheSwapPointsUntilReleased ()
	{
		race.Run ("5; Mouse ScrollWheel=-0.1");
		// Heading for 1001, the car swaps to the outer lane's point 1.
		Assert.Equal (new[] { 1000, 1, 2 }, DriveTo (Car1, 2, "1; Fire1").TakeLast (3));
		Assert.Equal ("0", Shown ("Car 1 - Lap Counter: "));
		// One frame with nothing held releases Fire1, and Input.GetButtonUp reports the release on
		// this frame.
		race.Run ("1");
		// Held again from 2 on, it does nothing until point 12, then stays on the inner lane past 1014.
		List<int> passed = DriveTo (Car1, 1015, "1; Fire1");
		Assert.Equal (Enumerable.Range (2, 10), passed.Take (10));
		Assert.All (passed.Skip (10), point => Assert.InRange (point, 1011, 1015));
	}

	[Fact]
	public void EachCarCountsOneLapARound ()
	{
		race.Run ("5; Mouse ScrollWheel=-0.1");
		Assert.Equal (("0", "0"), (Shown ("Car 1 - Lap Counter: "), Shown ("Car 2 - Lap Counter: ")));
		DriveTo (Car1, 1029);
		DriveTo (Car1, 1000);
		Assert.Equal ("1", Shown ("Car 1 - Lap Counter: "));
		// The 1000 frames give Car 2 time to finish a lap on its own.
		race.Run ("1000");
		Assert.Equal (("1", "1"), (Shown ("Car 1 - Lap Counter: "), Shown ("Car 2 - Lap Counter: ")));
	}

	[Fact]
	public void TooFastAtACornerCar1CrashesAndIsPutBackOnIt ()
	{
		// Seven frames at -0.1 reach the top speed of 14.
		race.Run ("7; Mouse ScrollWheel=-0.1");
		for (int frame = 0; Shown ("isCrashed = ") == "False"; frame++) {
			Assert.True (frame < 2000);
			race.Run ("1");
		}
		// Point 10 begins the second side, so inner point 1010 is the corner at (46, 0, 4).
		Vector3 corner = WaypointScript.waypoints [1010].position;
		Assert.InRange (Vector3.Distance (Car1.position, corner), 2, 4);
		Assert.Equal ("0", Shown ("Speed = "));
		race.Run ("99");
		Assert.Equal (0, Car1.position.y);
		float closest = float.MaxValue;
		for (int frame = 0; Shown ("isCrashed = ") == "True"; frame++) {
			Assert.True (frame < 500);
			race.Run ("1");
			// closest records how near the car comes to the spot 3 units above the corner on its
			// way back down.
			closest = Math.Min (closest, Vector3.Distance (Car1.position, corner + Vector3.up * 3));
		}
		Assert.True (closest < 0.1f);
		Assert.True (Vector3.Distance (Car1.position, corner) < 0.01f);
		race.Run ("5; Mouse ScrollWheel=-0.1");
		DriveTo (Car1, 1011);
	}

	[Fact]
	public void Car2DrivesItsLaneAtSpeedTenOnItsOwn ()
	{
		Transform car2 = race.car2.transform;
		// Car 1 at speed 10 keeps pace with it on the first straight.
		race.Run ("1; Mouse ScrollWheel=-0.5");
		// After 49 frames to settle, the x each car covers over the next 50 must match to three
		// decimals.
		race.Run ("49");
		float car1From = Car1.position.x, car2From = car2.position.x;
		race.Run ("50");
		Assert.Equal (Car1.position.x - car1From, car2.position.x - car2From, 3);
		Assert.Equal (Enumerable.Range (1, 29), DriveTo (car2, 29));
		Assert.Equal (new[] { 29, 0 }, DriveTo (car2, 0));
	}

	[Fact]
	public void TheCameraOrbitsAndZoomsRoundCar1AndF1MovesIt ()
	{
		Transform camera = race.orbit.transform;
		race.Run ("2; Mouse X=1");
		// Two frames at Mouse X=1 give a yaw of 10 degrees.
		Assert.Equal (10, camera.eulerAngles.y, 3);
		race.Run ("50; Mouse Y=-1");
		// Pitch stops at 80 going one way and at -20 going the other, which eulerAngles reads as
		// 340.
		Assert.Equal (80, camera.eulerAngles.x, 3);
		race.Run ("50; Mouse Y=1");
		Assert.Equal (340, camera.eulerAngles.x, 3);
		Assert.Equal (10, Vector3.Distance (camera.position, Car1.position), 3);
		race.Run ("30; [+]");
		// Zooming in stops at a distance of 1 and zooming out at 50.
		Assert.Equal (1, Vector3.Distance (camera.position, Car1.position), 3);
		race.Run ("200; [-]");
		Assert.Equal (50, Vector3.Distance (camera.position, Car1.position), 3);
		race.Run ("1; F1");
		Assert.Equal (10, Car1.position.x);
		// Beyond a full turn the angle is shifted by one turn before the clamp.
		Assert.Equal (40, MouseOrbit.ClampAngle (400, -20, 80));
		// -370 + 360 = -10 lies within -20 to 80 and so is kept, while 400 - 360 = 40 is kept the
		// same way.
		Assert.Equal (-10, MouseOrbit.ClampAngle (-370, -20, 80));
	}
}
