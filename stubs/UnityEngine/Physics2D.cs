// Stand-in for the Unity 4.6 engine (UnityEngine): plain 2D physics. Gravity and impulses move bodies
// that are not kinematic; colliders that start to overlap send OnTriggerEnter2D or OnCollisionEnter2D.
// There is no collision response.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 velocity;
		public float mass = 1;
		public float gravityScale = 1;

		// A kinematic body takes no force; a force acts over one step, an impulse at once.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (!isKinematic)
			{
				velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
			}
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal Rigidbody2D attachedBody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body)
					{
						return body;
					}
				}
				return null;
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	/// <summary>
	/// Its points' box is its shape.
	/// </summary>
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points;

		/// <summary>
		/// The points are offset by the transform's position only, leaving out rotation and scale.
		/// Unity's polygon collider turns and scales with its transform.
		/// </summary>
		internal void Box(out Vector2 min, out Vector2 max)
		{
			Vector2 at = transform.position;
			min = max = points[0];
			foreach (Vector2 p in points)
			{
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
			min += at;
			max += at;
		}
	}

	public class Collision2D
	{
		public GameObject gameObject { get; private set; }
		public Vector2 relativeVelocity { get; private set; }

		internal Collision2D(GameObject other, Vector2 relativeVelocity)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
		}
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			return Host.layers.IndexOf(layerName);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		private static readonly HashSet<int> ignored = new HashSet<int>();
		private static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			foreach (int key in new[] { layer1 * 32 + layer2, layer2 * 32 + layer1 })
			{
				if (ignore)
				{
					ignored.Add(key);
				}
				else
				{
					ignored.Remove(key);
				}
			}
		}

		internal static void Clear()
		{
			ignored.Clear();
			touching.Clear();
		}

		internal static void Step(GameObject[] objects, float deltaTime)
		{
			List<Collider2D> colliders = new List<Collider2D>();
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				if (body && !body.isKinematic)
				{
					body.velocity += gravity * body.gravityScale * deltaTime;
					go.transform.position += (Vector3) (body.velocity * deltaTime);
				}
				foreach (Component c in go.components)
				{
					if (c is Collider2D && ((Collider2D) c).enabled)
					{
						colliders.Add((Collider2D) c);
					}
				}
			}

			// Only pairs that start to touch produce a message. Unity also sends the Stay and Exit
			// messages, which this stub never sends.
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			List<KeyValuePair<Collider2D, Collider2D>> entered = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (a.gameObject != b.gameObject && !Ignored(a, b) && Overlap(a, b))
					{
						KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
						now.Add(pair);
						now.Add(new KeyValuePair<Collider2D, Collider2D>(b, a));
						if (!touching.Contains(pair))
						{
							entered.Add(pair);
						}
					}
				}
			}
			touching = now;

			foreach (KeyValuePair<Collider2D, Collider2D> pair in entered)
			{
				Collider2D a = pair.Key, b = pair.Value;
				if (a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy && !Ignored(a, b))
				{
					Contact(a, b);
				}
			}
		}

		private static bool Ignored(Collider2D a, Collider2D b)
		{
			return ignored.Contains(a.gameObject.layer * 32 + b.gameObject.layer);
		}

		private static void Contact(Collider2D a, Collider2D b)
		{
			// Trigger messages go out here even when neither object has a Rigidbody2D. Unity sends
			// them only when at least one of the two has one.
			if (a.isTrigger || b.isTrigger)
			{
				Host.Send(a.gameObject, "OnTriggerEnter2D", b);
				Host.Send(b.gameObject, "OnTriggerEnter2D", a);
				return;
			}
			Rigidbody2D bodyA = a.attachedBody, bodyB = b.attachedBody;
			bool movesA = bodyA && !bodyA.isKinematic, movesB = bodyB && !bodyB.isKinematic;
			if (!movesA && !movesB)
			{
				return;
			}
			Vector2 va = bodyA ? bodyA.velocity : Vector2.zero;
			Vector2 vb = bodyB ? bodyB.velocity : Vector2.zero;
			Host.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject, va - vb));
			Host.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject, vb - va));
		}

		private static bool Overlap(Collider2D a, Collider2D b)
		{
			CircleCollider2D circle = a as CircleCollider2D ?? b as CircleCollider2D;
			Collider2D other = circle == a ? b : a;
			Vector2 min, max;
			if (circle == null)
			{
				Vector2 min2, max2;
				((PolygonCollider2D) a).Box(out min, out max);
				((PolygonCollider2D) b).Box(out min2, out max2);
				return min.x < max2.x && min2.x < max.x && min.y < max2.y && min2.y < max.y;
			}
			Vector2 c = circle.transform.position;
			CircleCollider2D otherCircle = other as CircleCollider2D;
			if (otherCircle != null)
			{
				return (c - (Vector2) otherCircle.transform.position).magnitude < circle.radius + otherCircle.radius;
			}
			((PolygonCollider2D) other).Box(out min, out max);
			Vector2 near = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
			return (c - near).magnitude < circle.radius;
		}
	}
}
