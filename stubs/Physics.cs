// Stands in for the Unity engine's physics, plainly: rigidbodies moved each frame, box-shaped colliders,
// OnTriggerEnter on the first overlap, and Physics.Raycast.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {
	public enum ForceMode { VelocityChange }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += torque; }
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		internal abstract Vector3 LocalSize { get; }

		/// <summary>The world box around the collider's corners.</summary>
		internal (N.Vector3 min, N.Vector3 max) Bounds() {
			N.Vector3 min = new N.Vector3(float.MaxValue), max = new N.Vector3(float.MinValue);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f);
				N.Vector3 p = transform.TransformPoint(center + (Vector3)((N.Vector3)corner * LocalSize));
				min = N.Vector3.Min(min, p);
				max = N.Vector3.Max(max, p);
			}
			return (min, max);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalSize { get { return size; } }
	}

	/// <summary>Moves only where Move takes it, and counts as a moving collider for triggers.</summary>
	public class CharacterController : Collider {
		public float radius = 0.5f;
		public float height = 2f;

		public Vector3 velocity { get; private set; }

		/// <summary>
		/// The controller is treated as a box as wide as its diameter and as tall as height, unlike
		/// Unity, whose CharacterController is a capsule.
		/// </summary>
		internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, height, radius * 2f); } }

		/// <summary>
		/// Only shifts the transform, with no collision or sliding, unlike Unity, whose Move stops
		/// the controller against colliders.
		/// </summary>
		public void Move(Vector3 motion) {
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>The nearest enabled collider along the ray; one that the ray starts inside is not hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Colliders()) {
				// Hits are tested against each collider's axis-aligned world box, so a rotated box
				// is hit as its larger enclosing box, unlike Unity, which tests the rotated shape
				// itself.
				var (min, max) = c.Bounds();
				float enter = 0f, exit = maxDistance;
				for (int axis = 0; axis < 3; axis++) {
					float o = ((N.Vector3)ray.origin)[axis], d = ((N.Vector3)ray.direction)[axis];
					if (MathF.Abs(d) < 1e-8f) {
						exit = o < min[axis] || o > max[axis] ? -1f : exit;
						continue;
					}
					float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter > 0f && enter <= exit && enter < hitInfo.distance) {
					hitInfo = new RaycastHit { collider = c, distance = enter };
				}
			}
			return hitInfo.collider != null;
		}

		static List<Collider> Colliders() {
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
		}

		static bool Moves(Collider c) { return c is CharacterController || c.GetComponent<Rigidbody>() != null; }

		internal static void Step(float dt) {
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) {
				rb.velocity += rb.useGravity ? gravity * dt : Vector3.zero;
				rb.transform.position += rb.velocity * dt;
				rb.transform.rotation = Quaternion.Euler(rb.angularVelocity * (dt * 180f / Mathf.PI)) * rb.transform.rotation;
			}
			List<Collider> colliders = Colliders();
			var bounds = colliders.ToDictionary(c => c, c => c.Bounds());
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && (Moves(a) || Moves(b)) && Overlap(bounds[a], bounds[b])) {
						now.Add((a, b));
					}
				}
			}
			foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList()) {
				Trigger(a, b);
				Trigger(b, a);
			}
			touching = now;
		}

		static bool Overlap((N.Vector3 min, N.Vector3 max) a, (N.Vector3 min, N.Vector3 max) b) {
			var (aMin, aMax) = a;
			var (bMin, bMax) = b;
			return aMin.X <= bMax.X && bMin.X <= aMax.X && aMin.Y <= bMax.Y && bMin.Y <= aMax.Y && aMin.Z <= bMax.Z && bMin.Z <= aMax.Z;
		}

		/// <summary>Sent to every script of the object, enabled or not, as the engine does.</summary>
		static void Trigger(Collider self, Collider other) {
			foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList()) {
				m.Send("OnTriggerEnter", other);
			}
		}
	}
}
