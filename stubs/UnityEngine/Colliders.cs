// Stand-in for UnityEngine's Collider, BoxCollider and WheelCollider (Unity is not on this machine): boxes in the object's space, a raycast wheel.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static List<Collider> all = new List<Collider>();
		internal Vector3 lc, ls = Vector3.one;
		public bool enabled = true, isTrigger;
		PhysicMaterial mat;

		public Collider() { all.Add(this); }

		public PhysicMaterial material => mat ?? (mat = new PhysicMaterial());

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(lc), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(lc + Vector3.Scale(ls, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f))));
				return b;
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) => Hit(ray.origin, ray.direction.normalized, distance, out hitInfo);

		internal bool Hit(Vector3 o, Vector3 d, float max, out RaycastHit hit)
		{
			hit = default;
			Transform t = transform;
			Vector3 lo = t.InverseTransformPoint(o), ld = t.InverseTransformPoint(o + d) - lo;
			lo -= lc;
			float near = 0, far = max, sign = 0;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float p = lo[i], v = ld[i], e = ls[i] * 0.5f;
				if (Mathf.Abs(v) < 1e-9f)
				{
					if (p < -e || p > e) return false;
					continue;
				}
				float t1 = (-e - p) / v, t2 = (e - p) / v, s = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
				if (t1 > near) { near = t1; axis = i; sign = s; }
				if (t2 < far) far = t2;
				if (near > far) return false;
			}
			if (axis < 0) return false;
			hit.point = o + d * near;
			hit.distance = near;
			hit.normal = t.TransformDirection(axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign));
			hit.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		/// <summary>
		/// The centre and size can only be set here; Unity's BoxCollider also lets them be read.
		/// </summary>
		public Vector3 center { set => lc = value; }
		public Vector3 size { set => ls = value; }
	}

	public struct WheelHit
	{
		public Vector3 point, normal;
		public float force, forwardSlip, sidewaysSlip;
		public Collider collider;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f, suspensionDistance = 0.1f, motorTorque, brakeTorque, steerAngle;
		public float rpm { get; private set; }
		internal bool grounded;
		WheelHit last;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = last;
			return grounded;
		}

		internal void Drive(float dt, Rigidbody b, int wheels)
		{
			Transform t = transform;
			Vector3 up = t.up, p = t.position;
			float len = suspensionDistance + radius;
			grounded = Physics.Cast(p, -up, len, -5, out RaycastHit h, b);
			if (!grounded) return;
			float m = b.mass / wheels, g = Physics.gravity.magnitude;
			// Stiffness comes from the body's share of mass and gravity, not from a spring the
			// user sets as on Unity's WheelCollider. For mass 1000 on 4 wheels, g 9.81,
			// suspensionDistance 0.1 and dt 0.02 this gives min(250·9.81/0.05, 0.5·250/0.0004) =
			// min(49050, 312500) = 49050.
			float k = Mathf.Min(m * g / (0.5f * Mathf.Max(suspensionDistance, 0.05f)), 0.5f * m / (dt * dt));
			float c = Mathf.Min(1.4f * Mathf.Sqrt(k * m), m / dt);
			Vector3 n = h.normal, v = b.GetPointVelocity(p);
			float load = Mathf.Clamp(k * (len - h.distance) - c * Vector3.Dot(v, n), 0, 4 * m * Mathf.Max(g, 9.81f));
			Vector3 f = Quaternion.AngleAxis(steerAngle, up) * t.forward;
			f = (f - n * Vector3.Dot(f, n)).normalized;
			Vector3 s = Vector3.Cross(n, f);
			float vf = Vector3.Dot(v, f), vs = Vector3.Dot(v, s);
			float want = motorTorque / radius - Mathf.Sign(vf) * Mathf.Min(brakeTorque / radius, m * Mathf.Abs(vf) / dt);
			float drive = Mathf.Clamp(want, -load, load), side = Mathf.Clamp(-0.5f * vs * m / dt, -load, load);
			rpm = vf / (2 * Mathf.PI * radius) * 60;
			last = new WheelHit { point = h.point, normal = n, force = load, collider = h.collider, forwardSlip = (want - drive) / Mathf.Max(load, 1), sidewaysSlip = vs };
			b.AddForceAtPosition(n * load + f * drive + s * side, p, ForceMode.Force);
		}
	}
}
