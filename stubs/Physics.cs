// Stand-in for UnityEngine's 2D and 3D physics components. There is no physics engine: bodies hold
// their values, colliders their bounds, and the host delivers collisions and triggers as messages.
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// AddForce changes velocity inside the call and never checks isKinematic, where Unity applies
	/// forces during its physics step and not to kinematic bodies. Bounds come from fixed shapes,
	/// not a simulation.
	/// </summary>
	public enum ForceMode2D { Force, Impulse }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool isKinematic;

		public void AddForce (Vector2 force) { AddForce (force, ForceMode2D.Force); }

		public void AddForce (Vector2 force, ForceMode2D mode)
		{
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic;

		public void AddForce (Vector3 force) { AddForce (force, ForceMode.Force); }

		public void AddForce (Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Impulse)
				velocity += force / mass;
			else if (mode == ForceMode.VelocityChange)
				velocity += force;
			else
				velocity += (mode == ForceMode.Force ? force / mass : force) * Time.fixedDeltaTime;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		protected virtual Vector2 Size { get { return Vector2.zero; } }

		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				Vector2 size = Size;
				return new Bounds (transform.position + Vector3.Scale (s, offset), new Vector3 (Mathf.Abs (size.x * s.x), Mathf.Abs (size.y * s.y), 0));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		protected override Vector2 Size { get { return size; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		protected override Vector2 Size { get { return new Vector2 (radius * 2, radius * 2); } }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2 (-0.5f, -0.5f), new Vector2 (0.5f, -0.5f), new Vector2 (0.5f, 0.5f), new Vector2 (-0.5f, 0.5f) };

		protected override Vector2 Size {
			get { return new Vector2 (points.Max (p => p.x) - points.Min (p => p.x), points.Max (p => p.y) - points.Min (p => p.y)); }
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point, normal;
	}

	/// <summary>What the host delivers with OnCollisionEnter2D/Stay2D/Exit2D.</summary>
	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;

		/// <summary>Host call: a collision with the other collider, one contact for each normal.</summary>
		public Collision2D (Collider2D other, params Vector2[] normals)
		{
			collider = other;
			// Every contact point is set to the other collider's position, not to an actual
			// touching point as in Unity.
			contacts = normals.Select (n => new ContactPoint2D { normal = n, point = other.transform.position }).ToArray ();
		}

		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point, normal;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }

		public static implicit operator bool (RaycastHit2D hit) { return hit.collider != null; }
	}
}
