// Engine stand-in: plain physics. Bodies fall and move by their velocity; colliders are the boxes of their objects' scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		bool sleeping;

		public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			sleeping = false;
			float dt = Engine.FrameTime;
			switch (mode)
			{
				// Velocity changes at once, scaled by the frame time, whereas Unity applies the
				// force during its next physics step.
				case ForceMode.Force: velocity += force * (dt / mass); break;
				case ForceMode.Acceleration: velocity += force * dt; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddRelativeTorque(float x, float y, float z)
		{
			sleeping = false;
			angularVelocity += transform.TransformDirection(new Vector3(x, y, z)) * (Engine.FrameTime / mass);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 d = transform.position - from;
			float falloff = explosionRadius > 0 ? Mathf.Clamp01(1 - d.magnitude / explosionRadius) : 1;
			AddForce((d.sqrMagnitude > 0 ? d.normalized : Vector3.up) * explosionForce * falloff);
		}

		internal void Integrate(float dt)
		{
			if (sleeping || isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			transform.position += velocity * dt;
			if (!freezeRotation && angularVelocity.sqrMagnitude > 0)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}

		internal override void CopyTo(Component copy)
		{
			var r = (Rigidbody)copy;
			r.velocity = velocity; r.mass = mass; r.useGravity = useGravity; r.isKinematic = isKinematic; r.freezeRotation = freezeRotation; r.sleeping = sleeping;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.rigidbody) return t.gameObject.rigidbody;
				return null;
			}
		}
		/// <summary>
		/// Each collider is a world-axis box the size of its object's scale, unlike Unity's actual
		/// collider shapes and rotations.
		/// </summary>
		internal Vector3 min { get { return transform.position - Abs(transform.lossyScale) / 2; } }
		internal Vector3 max { get { return transform.position + Abs(transform.lossyScale) / 2; } }
		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
		internal override void CopyTo(Component copy) { ((Collider)copy).isTrigger = isTrigger; ((Collider)copy).enabled = enabled; }
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// Always false here, whereas Unity reports whether the last Move touched ground.
		/// </summary>
		public bool isGrounded { get { return false; } }
		/// <summary>
		/// The motion is applied in full with no collision, whereas Unity's Move slides along and
		/// stops at colliders.
		/// </summary>
		public void Move(Vector3 motion) { transform.position += motion; }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
		public Collider otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject;
		public Rigidbody rigidbody;
		public Transform transform { get { return collider.transform; } }
		public Vector3 impactForceSum;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
		public Vector3 normal;
		public Transform transform { get { return collider.transform; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); touching.Clear(); }

		static List<Collider> Colliders()
		{
			// CharacterControllers are left out, so here they neither collide nor get hit by
			// Raycast, unlike in Unity.
			return Engine.Active().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed && !(c is CharacterController)).ToList();
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Engine.Active().SelectMany(g => g.components).OfType<Rigidbody>().ToList()) body.Integrate(dt);
			List<Collider> cs = Colliders();
			// A contact lasts while the boxes touch; a body resting on a collider with no rigidbody stays on it.
			touching.RemoveWhere(p => !cs.Contains(p.Item1) || !cs.Contains(p.Item2) || !Overlap(p.Item1, p.Item2, out _, out _, Slack));
			// A lasting contact sends no Stay message and a broken one sends no Exit message,
			// unlike Unity's OnCollisionStay, OnCollisionExit, OnTriggerStay and OnTriggerExit.
			foreach (var (a, b) in touching)
				if (Overlap(a, b, out Vector3 normal, out float depth, 0) && !a.isTrigger && !b.isTrigger) Stop(a, b, normal, depth);
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || touching.Contains((a, b))) continue;
					if (!Overlap(a, b, out Vector3 normal, out float depth, 0)) continue;
					touching.Add((a, b));
					Contact(a, b, ra, rb, normal, depth);
				}
		}

		const float Slack = 1e-3f;

		// normal points from b to a, along the axis of least penetration.
		static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth, float slack)
		{
			normal = Vector3.up; depth = float.MaxValue;
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			for (int k = 0; k < 3; k++)
			{
				float d = Math.Min(amax[k], bmax[k]) - Math.Max(amin[k], bmin[k]);
				if (d <= -slack) return false;
				if (d < depth)
				{
					depth = d;
					float sign = (amin[k] + amax[k]) >= (bmin[k] + bmax[k]) ? 1 : -1;
					normal = new Vector3(k == 0 ? sign : 0, k == 1 ? sign : 0, k == 2 ? sign : 0);
				}
			}
			return true;
		}

		static void Contact(Collider a, Collider b, Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
		{
			if (a.isTrigger || b.isTrigger)
			{
				Engine.Send(a.gameObject, "OnTriggerEnter", b);
				Engine.Send(b.gameObject, "OnTriggerEnter", a);
				return;
			}
			bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
			Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
			float mu = da && db ? ra.mass * rb.mass / (ra.mass + rb.mass) : da ? ra.mass : db ? rb.mass : 0;
			Vector3 impulse = (va - vb) * mu;
			Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) / 2;
			Stop(a, b, normal, depth);
			if (da && db) { ra.WakeUp(); rb.WakeUp(); }
			Engine.Send(a.gameObject, "OnCollisionEnter", Hit(b, rb, impulse, point, normal));
			Engine.Send(b.gameObject, "OnCollisionEnter", Hit(a, ra, impulse, point, -normal));
		}

		// A body meeting a non-trigger collider with no rigidbody stops on it.
		static void Stop(Collider a, Collider b, Vector3 normal, float depth)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			// When both colliders have rigidbodies neither is pushed out, so two moving bodies
			// pass through each other, which Unity's solver does not allow.
			Rigidbody body = rb == null ? ra : ra == null ? rb : null;
			if (body == null || body.isKinematic) return;
			body.transform.position += (body == ra ? normal : -normal) * depth;
			body.velocity = Vector3.zero;
		}

		static Collision Hit(Collider other, Rigidbody otherBody, Vector3 impulse, Vector3 point, Vector3 normal)
		{
			return new Collision
			{
				collider = other, gameObject = other.gameObject, rigidbody = otherBody, impactForceSum = impulse,
				contacts = new[] { new ContactPoint { point = point, normal = normal, otherCollider = other } }
			};
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				float enter = 0, exit = float.MaxValue;
				Vector3 min = c.min, max = c.max;
				bool miss = false;
				for (int k = 0; k < 3 && !miss; k++)
				{
					if (Math.Abs(d[k]) < 1e-8f) { miss = origin[k] < min[k] || origin[k] > max[k]; continue; }
					float t1 = (min[k] - origin[k]) / d[k], t2 = (max[k] - origin[k]) / d[k];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
					miss = enter > exit;
				}
				bool inside = origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y && origin.z > min.z && origin.z < max.z;
				if (miss || inside || enter > best) continue;
				best = enter; found = true;
				// The hit normal stays zero in this stub, whereas Unity gives the surface normal.
				hitInfo = new RaycastHit { collider = c, distance = enter, point = origin + d * enter };
			}
			return found;
		}

		// The engine sends OnMouseDown to the object under the mouse.
		internal static void MouseDown()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			if (Raycast(ray.origin, ray.direction, out RaycastHit hit, float.MaxValue))
				hit.collider.gameObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		}
	}
}
