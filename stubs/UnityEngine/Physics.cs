// Stand-in for Unity's physics (UnityEngine): no simulation. Colliders have world bounding boxes;
// queries (Raycast, BoxCast, OverlapBoxNonAlloc) test those boxes and the layer masks. Contacts are
// the host's part: it calls OnTriggerEnter/Exit and OnCollisionEnter as the engine would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		/// <summary>
		/// This stub knows only Unity's built-in layer names. A layer named in a project's settings
		/// gives -1 from NameToLayer and is dropped by GetMask, where Unity would resolve it.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string n) { int i = Array.IndexOf(names, n); return i >= 0 ? i : -1; }
		public static string LayerToName(int l) => l >= 0 && l < names.Length ? names[l] : "";
		public static int GetMask(params string[] layers) => layers.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public struct ContactPoint { public Vector3 point { get; internal set; } public Vector3 normal { get; internal set; } }

	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public Vector3 relativeVelocity { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Collision() { }
		/// <summary>
		/// The single contact's normal is always up in this stub. Unity reports the actual contact
		/// normal.
		/// </summary>
		public Collision(Collider c, Vector3 point) { collider = c; contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } }; }
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get => isEnabled; set => isEnabled = value; }
		public bool isTrigger { get; set; }
		public Vector3 center { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		public PhysicMaterial material { get; set; }
		protected virtual Vector3 LocalSize => Vector3.one;
		/// <summary>
		/// This stub treats every shape as its local box, spheres and capsules included, so a
		/// rotated sphere's bounds grow here. Unity keeps a sphere's bounds at the sphere's size.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				// world axis-aligned box around the collider's rotated, scaled box
				Vector3 h = LocalSize * 0.5f, c = transform.TransformPoint(center);
				Vector3 ext = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = transform.TransformVector(new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					ext = Vector3.Max(ext, new Vector3(Math.Abs(corner.x), Math.Abs(corner.y), Math.Abs(corner.z)));
				}
				return new Bounds(c, ext * 2);
			}
		}
		/// <summary>
		/// This stub clamps to the bounding box, not to the collider's actual surface as Unity
		/// does. A point inside the box comes back unchanged.
		/// </summary>
		public Vector3 ClosestPoint(Vector3 p) { Bounds b = bounds; return Vector3.Min(Vector3.Max(p, b.min), b.max); }
		public Vector3 ClosestPointOnBounds(Vector3 p) => ClosestPoint(p);
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Physics.Test(this, ray, maxDistance, out hit);
	}
	public class BoxCollider : Collider { public Vector3 size { get; set; } = Vector3.one; protected override Vector3 LocalSize => size; }
	public class SphereCollider : Collider { public float radius { get; set; } = 0.5f; protected override Vector3 LocalSize => Vector3.one * radius * 2; }
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2;
		public int direction { get; set; } = 1;
		protected override Vector3 LocalSize { get { Vector3 s = Vector3.one * radius * 2; s[direction] = Math.Max(height, radius * 2); return s; } }
	}
	/// <summary>
	/// This class has no LocalSize override, so a mesh collider counts as a unit box in this stub
	/// whatever its sharedMesh.
	/// </summary>
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
	public class PhysicMaterial : Object { }

	public struct WheelHit { public Collider collider; public Vector3 point; public float forwardSlip, sidewaysSlip; }
	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
	public struct JointSpring { public float spring, damper, targetPosition; }
	public struct JointLimits { public float min, max, bounciness; }
	public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }

	public class WheelCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		public float rpm { get; set; }
		public float mass { get; set; } = 20;
		public float suspensionDistance { get; set; } = 0.3f;
		/// <summary>
		/// In this stub isGrounded is settable and never computed, and GetGroundHit leaves the hit
		/// empty. In Unity isGrounded is read-only and comes from the wheel's ground contact.
		/// </summary>
		public bool isGrounded { get; set; } = true;
		public WheelFrictionCurve forwardFriction { get; set; }
		public WheelFrictionCurve sidewaysFriction { get; set; }
		public JointSpring suspensionSpring { get; set; }
		public bool GetGroundHit(out WheelHit hit) { hit = default; return isGrounded; }
		public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public Vector3 anchor { get; set; }
		public Vector3 connectedAnchor { get; set; }
		public Vector3 axis { get; set; } = Vector3.right;
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		public float breakForce { get; set; } = float.PositiveInfinity;
		public bool enableCollision { get; set; }
	}
	public class HingeJoint : Joint
	{
		public bool useSpring { get; set; }
		public bool useLimits { get; set; }
		public bool useMotor { get; set; }
		public JointSpring spring { get; set; }
		public JointLimits limits { get; set; }
		public JointMotor motor { get; set; }
		public float angle { get; set; }
	}
	public class FixedJoint : Joint { }

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	// holds velocity and flags; moves nothing by itself
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;
		public Vector3 centerOfMass { get; set; }
		public float maxAngularVelocity { get; set; } = 7;
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		/// <summary>
		/// ForceMode.Force and Acceleration leave velocity unchanged in this stub, and the
		/// relative, torque and explosion force methods below do nothing. Unity applies all of them
		/// at the next physics step.
		/// </summary>
		public void AddForce(Vector3 f, ForceMode mode) { if (mode == ForceMode.VelocityChange) velocity += f; else if (mode == ForceMode.Impulse) velocity += f / mass; }
		public void AddRelativeForce(Vector3 f) { }
		public void AddTorque(Vector3 t) { }
		public void AddExplosionForce(float force, Vector3 position, float radius) { }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void Sleep() { velocity = Vector3.zero; }
		public void WakeUp() { }
		/// <summary>
		/// This stub returns velocity as it is and ignores angularVelocity. Unity adds the
		/// rotational part for a point away from the centre of mass.
		/// </summary>
		public Vector3 GetPointVelocity(Vector3 p) => velocity;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		static IEnumerable<Collider> Colliders(int mask) => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0);

		internal static bool Test(Collider c, Ray ray, float max, out RaycastHit hit)
		{
			hit = default;
			// as Unity: a ray starting inside a collider does not hit it
			if (c.bounds.Contains(ray.origin) || !c.bounds.IntersectRay(ray, out float d) || d > max) return false;
			// The normal is always the reversed ray direction in this stub, not the surface normal
			// that Unity reports.
			hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(new Ray(origin, direction), out _, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), out _, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) => Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default;
			bool any = false;
			foreach (Collider c in Colliders(layerMask))
				if (Test(c, ray, maxDistance, out RaycastHit h) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
			return any;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) =>
			Colliders(layerMask).Select(c => Test(c, ray, maxDistance, out RaycastHit h) ? (RaycastHit?)h : null).Where(h => h.HasValue).Select(h => h.Value).OrderBy(h => h.distance).ToArray();

		// the box swept along the direction: tested as the ray from its centre against each collider's box grown by the half extents
		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hit, Quaternion orientation, float maxDistance, int layerMask)
		{
			hit = default;
			bool any = false;
			Vector3 ext = Extents(halfExtents, orientation);
			var ray = new Ray(center, direction);
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				b.extents += ext;
				if (b.IntersectRay(ray, out float d) && d <= maxDistance && (!any || d < hit.distance))
				{
					hit = new RaycastHit { collider = c, distance = d, point = c.ClosestPoint(ray.GetPoint(d)), normal = -ray.direction };
					any = true;
				}
			}
			return any;
		}
		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hit, Quaternion orientation, float maxDistance) => BoxCast(center, halfExtents, direction, out hit, orientation, maxDistance, DefaultRaycastLayers);

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
		{
			var box = new Bounds(center, Extents(halfExtents, orientation) * 2);
			return Colliders(layerMask).Where(c => c.bounds.Intersects(box)).ToArray();
		}
		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask)
		{
			Collider[] found = OverlapBox(center, halfExtents, orientation, layerMask);
			int n = Math.Min(found.Length, results.Length);
			Array.Copy(found, results, n);
			return n;
		}
		/// <summary>
		/// This stub tests a box with half size r, so colliders near the box's corners count. Unity
		/// tests the true sphere.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 p, float r, int layerMask) => OverlapBox(p, Vector3.one * r, Quaternion.identity, layerMask);
		public static Collider[] OverlapSphere(Vector3 p, float r) => OverlapSphere(p, r, AllLayers);
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }

		static Vector3 Extents(Vector3 h, Quaternion q)
		{
			Vector3 e = Vector3.zero;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = q * new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
				e = Vector3.Max(e, new Vector3(Math.Abs(c.x), Math.Abs(c.y), Math.Abs(c.z)));
			}
			return e;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>What was drawn: one entry a call.</summary>
		public static readonly List<string> drawn = new List<string>();
		public static void DrawLine(Vector3 a, Vector3 b) { drawn.Add("Line " + a + " " + b); }
		public static void DrawWireCube(Vector3 c, Vector3 s) { drawn.Add("WireCube " + c + " " + s); }
		public static void DrawCube(Vector3 c, Vector3 s) { drawn.Add("Cube " + c + " " + s); }
		public static void DrawWireSphere(Vector3 c, float r) { drawn.Add("WireSphere " + c + " " + r); }
		public static void DrawSphere(Vector3 c, float r) { drawn.Add("Sphere " + c + " " + r); }
	}
}
