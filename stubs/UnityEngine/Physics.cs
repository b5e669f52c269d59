// Stand-in for Unity's 3D physics, used in the z = 0 plane: rigidbodies moved by forces and drag,
// sphere and box colliders, contacts reported by OnCollisionEnter, raycasts and sphere overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public Vector3 velocity;
		public bool isKinematic;
		public bool freezeRotation;
		public float maxAngularVelocity = 7f;
		public CollisionDetectionMode collisionDetectionMode;

		// Forces waiting for the next step: per second, and at once.
		internal Vector3 acceleration;
		internal Vector3 velocityChange;

		private void Awake()
		{
			Physics.bodies.Add(this);
		}

		public Vector3 position
		{
			get { return transform.position; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// Unity clamps a tiny mass, so a massless body takes forces as if it weighed 1.
			float m = mass > 0f ? mass : 1f;
			if (mode == ForceMode.Force) acceleration += force / m;
			else if (mode == ForceMode.Acceleration) acceleration += force;
			else if (mode == ForceMode.Impulse) velocityChange += force / m;
			else velocityChange += force;
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AddForce(rotation * force, mode);
		}

		// Rotation changes only where scripts set it.
		public void AddTorque(float x, float y, float z)
		{
		}
	}

	public abstract class Collider : Component
	{
		private void Awake()
		{
			Physics.colliders.Add(this);
		}

		internal bool live
		{
			get { return this && gameObject.activeInHierarchy; }
		}

		internal Rigidbody body
		{
			get { return GetComponent<Rigidbody>(); }
		}

		// The point of this collider nearest to p, in the plane.
		internal abstract Vector2 Closest(Vector2 p);

		// Distance along the unit direction to where the ray enters, or -1 for a miss or a start
		// inside.
		internal abstract float Entry(Vector2 origin, Vector2 direction);

		internal Vector2 centre
		{
			get { return new Vector2(transform.position.x, transform.position.y); }
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Vector2 Closest(Vector2 p)
		{
			Vector2 d = p - centre;
			float length = d.magnitude;
			return length <= radius ? p : centre + d * (radius / length);
		}

		internal override float Entry(Vector2 origin, Vector2 direction)
		{
			Vector2 d = origin - centre;
			float b = d.x * direction.x + d.y * direction.y;
			float c = d.x * d.x + d.y * d.y - radius * radius;
			float disc = b * b - c;
			if (c <= 0f || b > 0f || disc < 0f) return -1f;
			return -b - Mathf.Sqrt(disc);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);

		// The box's own axes, turned with its object.
		internal Vector2 axisX
		{
			get { Vector3 r = transform.rotation * Vector3.right; return new Vector2(r.x, r.y); }
		}

		internal Vector2 axisY
		{
			get { Vector2 r = axisX; return new Vector2(-r.y, r.x); }
		}

		internal Vector2 ToLocal(Vector2 p)
		{
			Vector2 d = p - centre, u = axisX, v = axisY;
			return new Vector2(d.x * u.x + d.y * u.y, d.x * v.x + d.y * v.y);
		}

		internal override Vector2 Closest(Vector2 p)
		{
			Vector2 l = ToLocal(p);
			float x = Math.Clamp(l.x, -size.x / 2f, size.x / 2f), y = Math.Clamp(l.y, -size.y / 2f, size.y / 2f);
			return centre + axisX * x + axisY * y;
		}

		internal override float Entry(Vector2 origin, Vector2 direction)
		{
			Vector2 o = ToLocal(origin), u = axisX, v = axisY;
			Vector2 d = new Vector2(direction.x * u.x + direction.y * u.y, direction.x * v.x + direction.y * v.y);
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y, h = (i == 0 ? size.x : size.y) / 2f;
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (oi < -h || oi > h) return -1f;
					continue;
				}
				float t1 = (-h - oi) / di, t2 = (h - oi) / di;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter >= 0f && enter <= exit ? enter : -1f;
		}

		// Half the box's width along the given axis.
		internal float Extent(Vector2 axis)
		{
			Vector2 u = axisX, v = axisY;
			return (Mathf.Abs(axis.x * u.x + axis.y * u.y) * size.x + Mathf.Abs(axis.x * v.x + axis.y * v.y) * size.y) / 2f;
		}
	}

	public class Collision
	{
		public Collider collider;

		public Collision(Collider other)
		{
			collider = other;
		}

		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Collider collider;

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	public static class Physics
	{
		internal static List<Rigidbody> bodies = new List<Rigidbody>();
		internal static List<Collider> colliders = new List<Collider>();
		private static bool[,] ignored = new bool[32, 32];
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static void ResetWorld()
		{
			bodies.Clear();
			colliders.Clear();
			touching.Clear();
			ignored = new bool[32, 32];
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector2 o = new Vector2(origin.x, origin.y), d = new Vector2(direction.x, direction.y).normalized;
			float nearest = maxDistance;
			foreach (Collider c in colliders)
			{
				if (!c.live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = c.Entry(o, d);
				if (t >= 0f && t <= nearest)
				{
					nearest = t;
					Vector2 p = o + d * t;
					hitInfo = new RaycastHit { distance = t, point = new Vector3(p.x, p.y, 0f), collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			Vector2 p = new Vector2(position.x, position.y);
			return colliders.FindAll(c => c.live && (c.Closest(p) - p).magnitude <= radius).ToArray();
		}

		public static void Simulate(float dt)
		{
			bodies.RemoveAll(b => !b);
			colliders.RemoveAll(c => !c);

			foreach (Rigidbody b in bodies)
			{
				if (!b.isKinematic && b.gameObject.activeInHierarchy)
				{
					b.velocity += b.acceleration * dt + b.velocityChange;
					b.velocity *= Math.Max(0f, 1f - b.drag * dt);
					Vector3 p = b.transform.position + b.velocity * dt;
					b.transform.position = new Vector3(p.x, p.y, 0f);
				}
				b.acceleration = Vector3.zero;
				b.velocityChange = Vector3.zero;
			}

			// Every live collider against every live collider that moves, each pair once.
			List<Collider> live = colliders.FindAll(c => c.live);
			List<bool> moves = live.ConvertAll(Moves);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> started = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				Collider a = live[i];
				if (!moves[i]) continue;
				for (int j = 0; j < live.Count; j++)
				{
					Collider b = live[j];
					if (j == i || (j < i && moves[j]) || !Meets(a, b)) continue;
					(Collider, Collider) pair = j < i ? (b, a) : (a, b);
					now.Add(pair);
					if (!touching.Contains(pair)) started.Add(pair);
				}
			}
			touching = now;

			// A contact is reported only while both are still in play when its turn comes, so an
			// object taken out by an earlier contact of this step gets no later one.
			foreach ((Collider a, Collider b) in started)
			{
				if (!Meets(a, b)) continue;
				a.gameObject.SendMessage("OnCollisionEnter", new Collision(b), SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnCollisionEnter", new Collision(a), SendMessageOptions.DontRequireReceiver);
			}
		}

		private static bool Moves(Collider c)
		{
			Rigidbody b = c.body;
			return b != null && !b.isKinematic;
		}

		private static bool Meets(Collider a, Collider b)
		{
			if (!a.live || !b.live || a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer]) return false;
			BoxCollider boxA = a as BoxCollider, boxB = b as BoxCollider;
			if (boxA == null || boxB == null)
			{
				// A sphere meets anything whose nearest point to its centre lies within its radius.
				SphereCollider s = (boxA == null ? a : b) as SphereCollider;
				Collider other = s == a ? b : a;
				return (other.Closest(s.centre) - s.centre).magnitude <= s.radius;
			}
			// Two turned boxes meet unless one of their four axes separates them.
			Vector2 gap = boxB.centre - boxA.centre;
			foreach (Vector2 axis in new[] { boxA.axisX, boxA.axisY, boxB.axisX, boxB.axisY })
			{
				if (Mathf.Abs(gap.x * axis.x + gap.y * axis.y) > boxA.Extent(axis) + boxB.Extent(axis)) return false;
			}
			return true;
		}
	}
}
