// Stand-in for UnityEngine's Physics, Rigidbody and their small types (Unity is not on this machine): plain steps, box contacts, raycasts.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, VelocityChange = 2 }

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f, staticFriction = 0.6f;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
	}

	public class Rigidbody : Component
	{
		internal static List<Rigidbody> all = new List<Rigidbody>();
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		Vector3 it, dvs, dv, dws, dw;

		public Rigidbody() { all.Add(this); }

		public Vector3 position => transform.position;
		public Quaternion rotation => transform.rotation;
		public Vector3 worldCenterOfMass => transform.position + transform.rotation * centerOfMass;

		public Vector3 inertiaTensor
		{
			get
			{
				if (it.sqrMagnitude > 0) return it;
				Vector3 s = Vector3.one;
				foreach (Collider c in GetComponentsInChildren<Collider>())
					if (!(c is WheelCollider) && c.attachedRigidbody == this) { s = Vector3.Scale(c.ls, c.transform.lossyScale); break; }
				return new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12);
			}
			set => it = value;
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Force) dvs += force / mass; else dv += force;
		}

		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (mode != ForceMode.Force)
			{
				dw += torque;
				return;
			}
			Quaternion r = transform.rotation;
			Vector3 l = Quaternion.Inverse(r) * torque, i = inertiaTensor;
			dws += r * new Vector3(l.x / Mathf.Max(i.x, 1e-4f), l.y / Mathf.Max(i.y, 1e-4f), l.z / Mathf.Max(i.z, 1e-4f));
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		/// <summary>
		/// The transform moves at once, while Unity's MovePosition (and MoveRotation) on a body
		/// takes effect during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
		/// <summary>
		/// Bodies never sleep in this stub and WakeUp does nothing, while Unity reports a resting
		/// body as sleeping until something wakes it.
		/// </summary>
		public bool IsSleeping() => false;
		public void WakeUp() { }

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity = (velocity + dvs * dt + dv + (useGravity ? Physics.gravity * dt : Vector3.zero)) * Mathf.Max(0, 1 - drag * dt);
				angularVelocity = (angularVelocity + dws * dt + dw) * Mathf.Max(0, 1 - angularDrag * dt);
				float w = angularVelocity.magnitude;
				if (w > 7) { angularVelocity *= 7 / w; w = 7; }
				Transform t = transform;
				Quaternion r = t.rotation;
				Vector3 com = t.position + r * centerOfMass + velocity * dt;
				if (w > 0)
				{
					r = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * r;
					float n = Mathf.Sqrt(Quaternion.Dot(r, r));
					t.rotation = r = new Quaternion(r.x / n, r.y / n, r.z / n, r.w / n);
				}
				t.position = com - r * centerOfMass;
			}
			dvs = dv = dws = dw = Vector3.zero;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(new PairEq());
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>(new PairEq());

		class PairEq : IEqualityComparer<(Collider, Collider)>
		{
			public bool Equals((Collider, Collider) a, (Collider, Collider) b) => ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
			public int GetHashCode((Collider, Collider) p) => RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = -5)
			=> Cast(origin, direction, distance, layerMask, out _, null);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5)
			=> Cast(origin, direction, distance, layerMask, out hitInfo, null);

		internal static bool Cast(Vector3 o, Vector3 d, float max, int mask, out RaycastHit hit, Rigidbody skip)
		{
			hit = default;
			bool any = false;
			d = d.normalized;
			foreach (Collider c in Collider.all)
				if (c != null && !(c is WheelCollider) && c.enabled && c.gameObject.active && (mask & 1 << c.gameObject.layer) != 0
					&& (skip == null || !c.isTrigger && c.attachedRigidbody != skip) && c.Hit(o, d, max, out RaycastHit h))
				{
					hit = h;
					max = h.distance;
					any = true;
				}
			return any;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
			else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
		}

		static bool Dyn(Rigidbody r) => r != null && !r.isKinematic;

		static void Msg(Collider c, string method, object arg)
		{
			if (c == null) return;
			GameObject g = c.gameObject;
			if (g.active) Engine.Send(g, method, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != g && r.gameObject.active) Engine.Send(r.gameObject, method, arg);
		}

		static Collision Hit(Collider other, Vector3 rel, Vector3 point, Vector3 normal)
			=> new Collision { collider = other, relativeVelocity = rel, contacts = new[] { new ContactPoint { point = point, normal = normal } } };

		internal static void Simulate(float dt)
		{
			Collider.all.RemoveAll(c => c == null);
			Rigidbody.all.RemoveAll(r => r == null);
			ignored.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
			var cs = new List<Collider>();
			var rbs = new List<Rigidbody>();
			var ws = new List<WheelCollider>();
			foreach (Collider c in Collider.all)
				if (c.enabled && c.gameObject.active)
				{
					if (c is WheelCollider w) { if (Dyn(w.attachedRigidbody)) ws.Add(w); else w.grounded = false; }
					else { cs.Add(c); rbs.Add(c.attachedRigidbody); }
				}
			foreach (WheelCollider w in ws)
			{
				Rigidbody b = w.attachedRigidbody;
				w.Drive(dt, b, ws.FindAll(x => x.attachedRigidbody == b).Count);
			}
			foreach (Rigidbody r in Rigidbody.all)
				if (r.gameObject.active) r.Step(dt);

			var bs = new Bounds?[cs.Count];
			var now = new Dictionary<(Collider, Collider), bool>(new PairEq());
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = rbs[i], rb = rbs[j];
					bool trigger = a.isTrigger || b.isTrigger;
					// A trigger pair is still checked and messaged when neither side has a
					// Rigidbody, while Unity sends trigger messages only when at least one of the
					// two has one.
					if (ReferenceEquals(ra, rb) || !trigger && !Dyn(ra) && !Dyn(rb) || ignored.Contains((a, b))) continue;
					Bounds A = bs[i] ??= a.bounds, B = bs[j] ??= b.bounds;
					// Each collider is treated as its world-space bounding box and the overlap is
					// resolved along one world axis, while Unity tests each collider's own shape.
					Vector3 lo = Vector3.Max(A.min, B.min), hi = Vector3.Min(A.max, B.max), o = hi - lo;
					if (o.x <= 0 || o.y <= 0 || o.z <= 0) continue;
					bool was = touching.ContainsKey((a, b));
					now[(a, b)] = trigger;
					if (trigger)
					{
						string m = was ? "OnTriggerStay" : "OnTriggerEnter";
						Msg(a, m, b);
						Msg(b, m, a);
						continue;
					}
					int k = o.y < 0.25f || o.y <= o.x && o.y <= o.z ? 1 : o.x <= o.z ? 0 : 2;
					Vector3 n = k == 0 ? Vector3.right : k == 1 ? Vector3.up : Vector3.forward;
					if (A.center[k] < B.center[k]) n = -n;
					float wa = Dyn(ra) ? 1 / ra.mass : 0, wb = Dyn(rb) ? 1 / rb.mass : 0;
					Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
					Vector3 push = n * (o[k] / (wa + wb));
					if (wa > 0) { ra.transform.position += push * wa; bs[i] = new Bounds(A.center + push * wa, A.size); }
					if (wb > 0) { rb.transform.position -= push * wb; bs[j] = new Bounds(B.center - push * wb, B.size); }
					float vn = Vector3.Dot(va - vb, n);
					// Only the approaching speed along the contact normal is removed: no friction
					// or bounce is applied here, while Unity also applies friction and bounciness
					// from the colliders' materials.
					if (vn < 0)
					{
						if (wa > 0) ra.velocity -= n * (vn * wa / (wa + wb));
						if (wb > 0) rb.velocity += n * (vn * wb / (wa + wb));
					}
					string cm = was ? "OnCollisionStay" : "OnCollisionEnter";
					Vector3 p = (lo + hi) * 0.5f;
					Msg(a, cm, Hit(b, vb - va, p, n));
					Msg(b, cm, Hit(a, va - vb, p, -n));
				}
			// Only trigger pairs get an exit message; colliding pairs that separate get no
			// OnCollisionExit here, unlike Unity, which sends one.
			foreach (var e in touching)
				if (e.Value && !now.ContainsKey(e.Key))
				{
					Msg(e.Key.Item1, "OnTriggerExit", e.Key.Item2);
					Msg(e.Key.Item2, "OnTriggerExit", e.Key.Item1);
				}
			touching = now;
		}
	}
}
