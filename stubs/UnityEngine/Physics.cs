// Stand-in for Unity's engine (physics, not rebuilt: bodies keep their fields and move by their
// velocity; trigger boxes report bodies entering them), written for this project's scripts; not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public static class Physics
	{
		public static int solverIterationCount = 6;

		static HashSet<(Collider, Rigidbody)> inside = new HashSet<(Collider, Rigidbody)>();

		internal static void Reset()
		{
			solverIterationCount = 6;
			inside.Clear();
		}

		// After FixedUpdate: bodies that are not kinematic move by their velocity; then each enabled
		// trigger collider sends OnTriggerEnter once per entry of a body from another hierarchy.
		internal static void Step(GameObject[] objects)
		{
			float dt = Time.fixedDeltaTime;
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Collider> triggers = new List<Collider>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (c.destroyed) continue;
					if (c is Rigidbody) bodies.Add((Rigidbody)c);
					else if (c is Collider && ((Collider)c).isTrigger && ((Collider)c).enabled) triggers.Add((Collider)c);
				}
			}
			foreach (Rigidbody rb in bodies)
			{
				rb.ClampSpin();
				// Unlike Unity, the position changes only by velocity times the step, so
				// useGravity, mass, angularVelocity and contacts have no effect on where a body
				// goes.
				if (!rb.isKinematic) rb.transform.position = rb.transform.position + rb.velocity * dt;
			}
			HashSet<(Collider, Rigidbody)> now = new HashSet<(Collider, Rigidbody)>();
			foreach (Collider trigger in triggers)
			{
				Transform triggerRoot = trigger.transform.root;
				foreach (Rigidbody rb in bodies)
				{
					if (rb.transform.root == triggerRoot || !trigger.Contains(rb.transform.position)) continue;
					now.Add((trigger, rb));
					if (inside.Contains((trigger, rb))) continue;
					Collider other = rb.gameObject.GetComponent<Collider>();
					Host.SendTrigger(trigger.gameObject, other != null ? other : trigger);
				}
			}
			inside = now;
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		public float maxAngularVelocity = 7f;
		public float mass = 1f;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity = velocity + Change(force, mode);
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			angularVelocity = angularVelocity + Change(torque, mode);
			ClampSpin();
		}

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return f * (dt / mass);
				case ForceMode.Acceleration: return f * dt;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		internal void ClampSpin()
		{
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public PhysicMaterial material;

		internal virtual bool Contains(Vector3 point) { return false; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The world box: center and size scaled by the lossy scale, axis-aligned.
		internal override bool Contains(Vector3 point)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 s = Vector3.Scale(size, transform.lossyScale);
			return Math.Abs(point.x - c.x) <= Math.Abs(s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(s.y) / 2 && Math.Abs(point.z - c.z) <= Math.Abs(s.z) / 2;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Contains(Vector3 point)
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return Vector3.Distance(point, transform.TransformPoint(center)) <= r;
		}
	}

	// Never sent: there are no contacts.
	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public float breakForce = float.PositiveInfinity;
		public float breakTorque = float.PositiveInfinity;
	}

	public sealed class ConfigurableJoint : Joint
	{
	}
}
