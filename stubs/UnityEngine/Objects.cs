// Stand-in for the Unity 4.6 engine (UnityEngine): objects, game objects, components, behaviours and
// transforms. A plain stand-in that lets the game's scripts run here; it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	public enum Space { World, Self }

	public class Object
	{
		private string objectName;
		internal bool destroyed;

		// As in the engine, a destroyed object tests false and equals null.
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
			{
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		// A component goes by its game object's name.
		public string name
		{
			get { return this is Component ? ((Component) this).gameObject.name : objectName; }
			// Setting name on a component stores it in objectName, which the getter never reads
			// for components, so the rename has no effect here. In Unity it renames the
			// component's game object.
			set { objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Host.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Host.Clone(original);
			Transform t = copy is GameObject ? ((GameObject) copy).transform : ((Component) copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj, float t = 0)
		{
			Host.Destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component) target).gameObject;
			go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Host.Live())
			{
				if (go.activeInHierarchy)
				{
					T found = go.GetComponent<T>();
					if (found)
					{
						return found;
					}
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isActive = true;
		internal bool dontDestroy;
		internal bool isPrefab;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isPrefab = Host.makingPrefab;
			Attach(new Transform());
			Host.Register(this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return isActive; }
		}

		public bool activeInHierarchy
		{
			get { return isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			Host.SetActive(this, value);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			if (c is Transform)
			{
				// A RectTransform takes the place of the plain Transform, keeping the hierarchy.
				Transform old = transform;
				Transform t = (Transform) c;
				transform = t;
				if (old != null)
				{
					components[components.IndexOf(old)] = t;
					t.localPosition = old.localPosition;
					t.localRotation = old.localRotation;
					t.children.AddRange(old.children);
					foreach (Transform child in old.children)
					{
						child.parentTransform = t;
					}
					t.parentTransform = old.parentTransform;
					if (t.parentTransform != null)
					{
						List<Transform> siblings = t.parentTransform.children;
						siblings[siblings.IndexOf(old)] = t;
					}
					return;
				}
			}
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T) Activator.CreateInstance(typeof(T), true);
			Attach(c);
			Host.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T) (object) c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.FindAll(c => c is T).ConvertAll(c => (T) (object) c).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject go in Host.Tree(this))
			{
				if (go.activeInHierarchy && go.GetComponent<T>() != null)
				{
					return go.GetComponent<T>();
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Host.Tree(this))
			{
				if (go == this || go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is T)
						{
							found.Add((T) (object) c);
						}
					}
				}
			}
			return found.ToArray();
		}

		public bool CompareTag(string tag)
		{
			// Any string is compared as given here, while Unity raises an error for a tag that the
			// project does not define.
			return this.tag == tag;
		}

		public void SendMessage(string methodName, object value = null)
		{
			Host.Send(this, methodName, value);
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.Live())
			{
				// The whole name is compared, so a path such as "Parent/Child" finds nothing
				// unless an object has that exact name. Unity reads a slash as a path through the
				// hierarchy.
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public bool CompareTag(string tag)
		{
			return gameObject.CompareTag(tag);
		}

		public AudioSource audio
		{
			get { return gameObject.audio; }
		}

		public Renderer renderer
		{
			get { return gameObject.renderer; }
		}

		public Camera camera
		{
			get { return gameObject.camera; }
		}
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value != isEnabled)
				{
					isEnabled = value;
					if (this is MonoBehaviour && gameObject.activeInHierarchy && ((MonoBehaviour) this).awoken)
					{
						Host.Call(this, value ? "OnEnable" : "OnDisable", null, false);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Host.StartCoroutine(this, routine, null);
		}

		public void StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = (IEnumerator) Host.Call(this, methodName, value, value != null);
			Host.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			// World values here combine only the parents' rotations and positions, with no scale.
			// Unity also applies each parent's scale.
			get { return parentTransform == null ? localPosition : parentTransform.rotation * localPosition + parentTransform.position; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = p;
				rotation = r;
			}
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(xAngle, yAngle, zAngle);
			if (relativeTo == Space.Self)
			{
				localRotation = localRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// These rect values are only stored, so setting them does not move the transform. In
		/// Unity, anchoredPosition and the offsets place it within its parent's rect.
		/// </summary>
		public Vector2 anchoredPosition { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
	}
}
