// A stand-in for the Unity engine: game objects, their components and a plain physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public static implicit operator bool (Object o) => !ReferenceEquals (o, null);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => (Rigidbody)gameObject.components.Find (c => c is Rigidbody);

		public bool active {
			get => gameObject.active;
			set => gameObject.active = value;
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.Euler (0, 0, 0);
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform = value;
				value.children.Add (this);
			}
		}

		// Unity's angles: z, then x, then y, each from 0 to 360, read off where the axes point.
		public Vector3 eulerAngles {
			get {
				Vector3 f = rotation * Vector3.forward, r = rotation * new Vector3 (1, 0, 0), u = rotation * Vector3.up;
				return new Vector3 (Degrees (MathF.Asin (Mathf.Clamp (-f.y, -1, 1))), Degrees (MathF.Atan2 (f.x, f.z)), Degrees (MathF.Atan2 (r.y, u.y)));
			}
			set => rotation = Quaternion.Euler (value.x, value.y, value.z);
		}

		static float Degrees (float radians) => radians < 0 ? radians / Quaternion.Degree + 360 : radians / Quaternion.Degree;

		public void LookAt (Transform target) => LookAt (target.position);
		public void LookAt (Vector3 point) => rotation = Quaternion.LookRotation (point - position);
		public void Translate (Vector3 translation) => position += rotation * translation;
	}

	public class GameObject : Object
	{
		static readonly List<GameObject> all = new List<GameObject> ();
		internal readonly List<Component> components = new List<Component> ();
		public string name;
		public bool active = true;
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			all.Add (this);
		}

		// The newest active object of that name, so that a scene built again hides the one before.
		public static GameObject Find (string name) => all.FindLast (g => g.active && g.name == name);

		public T AddComponent<T> () where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add (component);
			return component;
		}

		// Its own components first, then its descendants', depth first, in the order they were added.
		public Component[] GetComponentsInChildren (Type type)
		{
			var found = components.FindAll (type.IsInstanceOfType);
			foreach (Transform child in transform.children)
				found.AddRange (child.gameObject.GetComponentsInChildren (type));
			return found.ToArray ();
		}
	}

	public enum ForceMode
	{
		Acceleration
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody> ();
		public bool freezeRotation;
		public float drag;
		Vector3 velocity, acceleration;

		public Rigidbody ()
		{
			bodies.Add (this);
		}

		// The acceleration is given in the body's own axes.
		public void AddRelativeForce (float x, float y, float z, ForceMode mode) => acceleration += transform.rotation * new Vector3 (x, y, z);

		internal void Step (float step)
		{
			velocity = (velocity + acceleration * step) * Mathf.Clamp (1 - drag * step, 0, 1);
			transform.position += velocity * step;
			acceleration = new Vector3 ();
		}
	}

	public static class Physics
	{
		// No gravity and no collisions: each body's force and drag change its velocity, which moves it.
		public static void Simulate (float step) => Rigidbody.bodies.ForEach (body => body.Step (step));
	}
}
