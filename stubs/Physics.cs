// Stand-in for the engine's physics (PhysX in Unity 4): plain, not a physics engine. Colliders are
// world axis-aligned boxes; raycasts, OverlapSphere, rigidbodies that fall and stop at what they
// hit, trigger and collision messages, the CharacterController's Move, and NavMeshAgents walking
// straight to their destination.
// Engine.Frame calls Physics.Simulate after each FixedUpdate pass.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		/// <summary>As in the engine: the rigidbody's transform when the collider has one, else the collider's.</summary>
		public Transform transform { get { var rb = rigidbody; return rb != null ? rb.transform : collider != null ? collider.transform : null; } }
	}

	public class Collision {
		public Collider collider { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
	}

	/// <summary>A world axis-aligned box.</summary>
	internal struct Box {
		public Vector3 lo, hi;
		public Box(Vector3 center, Vector3 extents) { lo = center - extents; hi = center + extents; }
		public float Lo(int a) { return Physics.Get(lo, a); }
		public float Hi(int a) { return Physics.Get(hi, a); }
		public Box Moved(Vector3 d) { return new Box { lo = lo + d, hi = hi + d }; }
		/// <summary>Overlapping by more than eps on every axis but skip (a negative eps: within -eps).</summary>
		public bool Overlaps(Box o, float eps, int skip = -1) {
			for (int a = 0; a < 3; a++)
				if (a != skip && (Hi(a) - eps <= o.Lo(a) || o.Hi(a) - eps <= Lo(a))) return false;
			return true;
		}
		public Vector3 Closest(Vector3 p) {
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}
		/// <summary>Slab test: the distance along the unit direction d to the face the ray enters, and its normal; none when o is inside.</summary>
		public bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n) {
			t = 0; n = Vector3.zero;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			bool inside = true;
			for (int a = 0; a < 3; a++) {
				float oa = Physics.Get(o, a), da = Physics.Get(d, a);
				inside &= oa > Lo(a) && oa < Hi(a);
				if (Mathf.Abs(da) < 1e-9f) {
					if (oa < Lo(a) || oa > Hi(a)) return false;
					continue;
				}
				float t1 = (Lo(a) - oa) / da, t2 = (Hi(a) - oa) / da;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > near) { near = t1; axis = a; }
				if (t2 < far) far = t2;
			}
			if (inside || axis < 0 || near > far || near < 0) return false;
			t = near;
			n = Physics.With(Vector3.zero, axis, Physics.Get(d, axis) > 0 ? -1 : 1);
			return true;
		}
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>The rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (var t = transform; t != null; t = t.parent) {
					var rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return WorldBox().Closest(position); }

		internal bool Live { get { return enabled && !destroyed && owner != null && owner.InScene && owner.activeInHierarchy; } }
		internal virtual Box WorldBox() { return new Box(transform.position, Vector3.zero); }
		internal bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n) { return WorldBox().Cast(o, d, out t, out n); }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>The box around the scaled, turned box.</summary>
		internal override Box WorldBox() {
			Vector3 s = transform.lossyScale;
			Quaternion r = transform.rotation;
			Vector3 e = Physics.Abs(r * new Vector3(size.x * s.x * 0.5f, 0, 0)) + Physics.Abs(r * new Vector3(0, size.y * s.y * 0.5f, 0)) + Physics.Abs(r * new Vector3(0, 0, size.z * s.z * 0.5f));
			return new Box(transform.TransformPoint(center), e);
		}
	}

	/// <summary>An upright capsule, as a box, moved only by Move and SimpleMove.</summary>
	public class CharacterController : Collider {
		public float height { get; set; } = 2;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
		[field: NonSerialized] public bool isGrounded { get; private set; }
		[field: NonSerialized] public Vector3 velocity { get; private set; }
		[NonSerialized] float fallSpeed;

		internal override Box WorldBox() {
			Vector3 s = Physics.Abs(transform.lossyScale);
			float r = radius * Mathf.Max(s.x, s.z), h = Mathf.Max(height * s.y * 0.5f, r);
			return new Box(transform.TransformPoint(center), new Vector3(r, h, r));
		}

		/// <summary>Moves by motion (along y, then x, then z) up to the first solid collider; enters triggers on the way.</summary>
		public CollisionFlags Move(Vector3 motion) {
			if (!Live) return CollisionFlags.None;
			Physics.Prune();
			var all = Physics.Colliders();
			var solids = new List<Collider>();
			var boxes = new List<Box>();
			foreach (var c in all)
				if (!c.isTrigger && c != this && !Physics.Related(c.transform, transform)) { solids.Add(c); boxes.Add(c.WorldBox()); }
			var blockers = new List<(int, int)>();
			Vector3 moved = Physics.Sweep(new[] { WorldBox() }, motion, boxes, blockers, out var flags, out _);
			transform.position += moved;
			Box box = WorldBox();
			bool grounded = (flags & CollisionFlags.Below) != 0;
			if (!grounded && motion.y <= 0)
				foreach (var b in boxes) {
					float gap = box.Lo(1) - b.Hi(1);
					if (gap >= -Physics.Eps && gap <= Physics.Skin && box.Overlaps(b, Physics.Eps, 1)) { grounded = true; break; }
				}
			isGrounded = grounded;
			velocity = Time.deltaTime > 0 ? moved / Time.deltaTime : Vector3.zero;
			foreach (var c in all)
				if (c.isTrigger && c != this && !Physics.Related(c.transform, transform) && box.Overlaps(c.WorldBox(), Physics.Eps))
					Physics.Trigger(this, c);
			return flags;
		}

		/// <summary>Moves at speed along the ground, falling under gravity while not grounded.</summary>
		public bool SimpleMove(Vector3 speed) {
			float dt = Time.deltaTime;
			if (isGrounded) fallSpeed = 0;
			fallSpeed += Physics.gravity.y * dt;
			Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
			if (isGrounded) fallSpeed = 0;
			return isGrounded;
		}
	}

	public class Rigidbody : Component {
		[field: NonSerialized] public Vector3 velocity { get; set; }
		[field: NonSerialized] public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }

		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		/// <summary>Changes the velocity at once, as the force would over one fixed step.</summary>
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) {
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		/// <summary>As AddForce; the spin an off-centre push would give is left out.</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		/// <summary>
		/// Pushes away from explosionPosition (lowered by upwardsModifier, which lifts the push) with
		/// explosionForce falling off linearly to nothing at explosionRadius (no falloff for radius 0).
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) {
			var col = GetComponent<Collider>();
			Vector3 com = col != null && col.Live ? (col.WorldBox().lo + col.WorldBox().hi) * 0.5f : transform.position;
			float dist = (com - explosionPosition).magnitude;
			if (explosionRadius > 0 && dist > explosionRadius) return;
			Vector3 dir = (com - (explosionPosition - new Vector3(0, upwardsModifier, 0))).normalized;
			AddForce(dir * (explosionForce * (explosionRadius > 0 ? 1 - dist / explosionRadius : 1)), mode);
		}
	}

	/// <summary>Walks straight at the destination across the XZ plane (no navmesh, no obstacles), stepped with physics.</summary>
	public class NavMeshAgent : Behaviour {
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		[field: NonSerialized] public Vector3 velocity { get; private set; }
		[NonSerialized] Vector3 target;
		[NonSerialized] bool hasTarget, stopped;

		public bool SetDestination(Vector3 target) { this.target = target; hasTarget = true; stopped = false; return true; }
		public void Stop() { Stop(false); }
		public void Stop(bool stopUpdates) { stopped = true; velocity = Vector3.zero; }
		public void Resume() { stopped = false; }

		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

		internal void Tick(float dt) {
			velocity = Vector3.zero;
			if (!hasTarget || stopped) return;
			Vector3 to = Flat(target - transform.position);
			float dist = to.magnitude;
			if (dist <= stoppingDistance || dist < 1e-4f) return;
			Vector3 dir = to / dist;
			velocity = dir * speed;
			if (updatePosition) transform.position += dir * Mathf.Min(speed * dt, dist - stoppingDistance);
			if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
		}
	}

	public static partial class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2), AllLayers = ~0;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		internal const float Eps = 1e-4f, Skin = 0.02f, Friction = 0.6f;
		static readonly int[] AxisOrder = { 1, 0, 2 };
		static readonly HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>(new Same());
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(new Same());

		/// <summary>Pairs of the same colliders (a destroyed collider equals null, so not by ==).</summary>
		sealed class Same : IEqualityComparer<(Collider, Collider)> {
			public bool Equals((Collider, Collider) x, (Collider, Collider) y) { return ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2); }
			public int GetHashCode((Collider, Collider) p) { return p.Item1.GetInstanceID() * 31 + p.Item2.GetInstanceID(); }
		}

		/// <summary>Forgets touching pairs and restores gravity.</summary>
		internal static void Reset() { triggers.Clear(); contacts.Clear(); gravity = new Vector3(0, -9.81f, 0); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		/// <summary>The nearest collider (triggers too) on layerMask the ray enters within distance; one the ray starts inside is passed.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			float len = direction.magnitude;
			if (len < 1e-6f) return false;
			Vector3 d = direction / len;
			bool found = false;
			foreach (var c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.Cast(origin, d, out float t, out Vector3 n) || t > distance || found && t >= hitInfo.distance) continue;
				found = true;
				hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		/// <summary>As in Unity 4: the colliders whose bounding boxes come within radius.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			var list = new List<Collider>();
			foreach (var c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && (c.WorldBox().Closest(position) - position).sqrMagnitude <= radius * radius) list.Add(c);
			return list.ToArray();
		}

		/// <summary>
		/// One fixed step: each non-kinematic rigidbody falls and moves by its velocity, stopping at the
		/// first solid collider it meets (OnCollisionEnter to both, once per contact); every rigidbody
		/// entering a trigger sends OnTriggerEnter to both; NavMeshAgents walk.
		/// </summary>
		internal static void Simulate(float dt) {
			Prune();
			foreach (var go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is Rigidbody rb && !rb.destroyed && go.activeInHierarchy) Step(rb, dt);
			foreach (var go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.components.ToArray())
						if (c is NavMeshAgent agent && agent.enabled && !agent.destroyed) agent.Tick(dt);
		}

		static void Step(Rigidbody rb, float dt) {
			var all = Colliders();
			var own = all.FindAll(c => c.attachedRigidbody == rb);
			if (!rb.isKinematic) {
				Vector3 v = rb.velocity;
				if (rb.useGravity) v += gravity * dt;
				if (rb.drag > 0) v *= Mathf.Clamp01(1 - rb.drag * dt);
				var movers = own.FindAll(c => !c.isTrigger);
				var solids = all.FindAll(c => !c.isTrigger && c.attachedRigidbody != rb && !Related(c.transform, rb.transform));
				var blockers = new List<(int, int)>();
				Vector3 moved = Sweep(movers.ConvertAll(c => c.WorldBox()).ToArray(), v * dt, solids.ConvertAll(c => c.WorldBox()), blockers, out var flags, out int axes);
				rb.transform.position += moved;
				Vector3 w = rb.angularVelocity;
				if (w.sqrMagnitude > 0) rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * rb.transform.rotation;
				var hits = new List<(Collider, Collider)>();
				foreach (var (m, s) in blockers)
					if (contacts.Add(Key(movers[m], solids[s]))) hits.Add((movers[m], solids[s]));
				if (hits.Count > 0) rb.velocity = Vector3.zero;
				else {
					// Resting or sliding on what it already touches: the blocked parts of the velocity go, and friction slows it on the ground.
					for (int a = 0; a < 3; a++) if ((axes & 1 << a) != 0) v = With(v, a, 0);
					if ((flags & CollisionFlags.Below) != 0) {
						Vector3 flat = new Vector3(v.x, 0, v.z);
						float speed = flat.magnitude, slow = Friction * Mathf.Abs(gravity.y) * dt;
						if (speed > 0) v -= flat * (Mathf.Min(slow, speed) / speed);
					}
					rb.velocity = v;
				}
				foreach (var (mine, other) in hits) {
					var otherRb = other.attachedRigidbody;
					Vector3 rel = v - (otherRb != null ? otherRb.velocity : Vector3.zero);
					Send(mine, "OnCollisionEnter", new Collision { collider = other, relativeVelocity = rel });
					Send(other, "OnCollisionEnter", new Collision { collider = mine, relativeVelocity = -rel });
				}
			}
			foreach (var mine in own) {
				if (!mine.Live) continue;
				Box box = mine.WorldBox();
				foreach (var other in all)
					if ((mine.isTrigger || other.isTrigger) && other.Live && other.attachedRigidbody != rb && !Related(other.transform, rb.transform) && box.Overlaps(other.WorldBox(), Eps))
						Trigger(mine, other);
			}
		}

		/// <summary>
		/// Moves the boxes by motion one axis at a time (y, x, z), each stopping where one would first
		/// enter a solid box; a solid a box is already inside is passed through. Returns the
		/// displacement; blockers gets the (mover, solid) pairs that stopped it, axes the blocked axes.
		/// </summary>
		internal static Vector3 Sweep(Box[] movers, Vector3 motion, List<Box> solids, List<(int, int)> blockers, out CollisionFlags flags, out int axes) {
			flags = CollisionFlags.None;
			axes = 0;
			Vector3 done = Vector3.zero;
			foreach (int a in AxisOrder) {
				float m = Get(motion, a), free = Mathf.Abs(m);
				if (m == 0) continue;
				for (int i = 0; i < movers.Length; i++)
					for (int j = 0; j < solids.Count; j++) free = Mathf.Min(free, Gap(movers[i].Moved(done), solids[j], a, m));
				if (free < Mathf.Abs(m)) {
					axes |= 1 << a;
					flags |= a != 1 ? CollisionFlags.Sides : m < 0 ? CollisionFlags.Below : CollisionFlags.Above;
					for (int i = 0; i < movers.Length; i++)
						for (int j = 0; j < solids.Count; j++)
							if (Gap(movers[i].Moved(done), solids[j], a, m) <= free + Eps && !blockers.Contains((i, j))) blockers.Add((i, j));
				}
				done = With(done, a, m > 0 ? free : -free);
			}
			return done;
		}

		/// <summary>
		/// How far box can go along axis a (sign of m) before entering solid; infinite when it never does.
		/// A box sunk into a face with its centre still outside (a turning box grows) goes no deeper.
		/// </summary>
		static float Gap(Box box, Box solid, int a, float m) {
			if (!box.Overlaps(solid, Eps, a)) return float.PositiveInfinity;
			float gap = m > 0 ? solid.Lo(a) - box.Hi(a) : box.Lo(a) - solid.Hi(a);
			float centre = (box.Lo(a) + box.Hi(a)) * 0.5f;
			if (gap < -Eps && (m > 0 ? centre <= solid.Lo(a) : centre >= solid.Hi(a))) return 0;
			return gap < -Eps ? float.PositiveInfinity : Mathf.Max(gap, 0);
		}

		/// <summary>Sends OnTriggerEnter to both the first time the pair overlaps.</summary>
		internal static void Trigger(Collider a, Collider b) {
			if (!triggers.Add(Key(a, b))) return;
			Send(a, "OnTriggerEnter", b);
			Send(b, "OnTriggerEnter", a);
		}

		/// <summary>Drops the pairs that no longer touch, so they may enter again.</summary>
		internal static void Prune() {
			triggers.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live || !p.Item1.WorldBox().Overlaps(p.Item2.WorldBox(), Eps));
			contacts.RemoveWhere(p => !p.Item1.Live || !p.Item2.Live || p.Item1.isTrigger || p.Item2.isTrigger || !p.Item1.WorldBox().Overlaps(p.Item2.WorldBox(), -Skin));
		}

		/// <summary>To the collider's object, and to its rigidbody's object when that is another.</summary>
		static void Send(Collider to, string message, object value) {
			Messages.SendTo(to.gameObject, message, value);
			var rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) Messages.SendTo(rb.gameObject, message, value);
		}

		/// <summary>The enabled colliders of active scene objects.</summary>
		internal static List<Collider> Colliders() {
			var list = new List<Collider>();
			foreach (var go in Engine.SceneObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.components) if (c is Collider col && col.Live) list.Add(col);
			return list;
		}

		/// <summary>One is the other or under it.</summary>
		internal static bool Related(Transform a, Transform b) { return Under(a, b) || Under(b, a); }
		static bool Under(Transform t, Transform root) {
			for (; t != null; t = t.parent) if (ReferenceEquals(t, root)) return true;
			return false;
		}

		static (Collider, Collider) Key(Collider a, Collider b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }
		internal static float Get(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }
		internal static Vector3 With(Vector3 v, int a, float x) {
			if (a == 0) v.x = x; else if (a == 1) v.y = x; else v.z = x;
			return v;
		}
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}
}
