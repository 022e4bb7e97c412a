// A stand-in for the Unity engine: input, time, screen and text output, with no renderer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		F1
	}

	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float> ();
		static HashSet<string> held = new HashSet<string> (), heldBefore = new HashSet<string> ();

		// The host's part: the axes and the keys and buttons held during the frame to come.
		public static void SetFrame (Dictionary<string, float> frameAxes, HashSet<string> frameHeld)
		{
			axes = frameAxes;
			heldBefore = held;
			held = frameHeld;
		}

		public static float GetAxis (string axisName) => axes.TryGetValue (axisName, out float value) ? value : 0;
		public static bool GetKey (string name) => held.Contains (name);
		public static bool GetKey (KeyCode key) => GetKey (key.ToString ());
		public static bool GetButton (string buttonName) => held.Contains (buttonName);
		public static bool GetButtonUp (string buttonName) => heldBefore.Contains (buttonName) && !held.Contains (buttonName);
	}

	public static class Time
	{
		// Every frame is one fixed step.
		public static float deltaTime => 0.02f;
	}

	public static class Screen
	{
		public static int width => 800;
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class GUI
	{
		public static void Label (Rect position, string text) => Console.WriteLine (text);
	}

	public static class GUILayout
	{
		public static void Label (string text) => Console.WriteLine (text);
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);
	}

	public class AddComponentMenuAttribute : Attribute
	{
		public AddComponentMenuAttribute (string menuName)
		{
		}
	}
}
