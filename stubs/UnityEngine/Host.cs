// Stand-in for the Unity 4.6 engine (UnityEngine): the player loop, scenes, coroutines, messages, time,
// input, prefs and resources. Host is the stand-in's own side, used only by the example and the tests:
// it registers scenes and prefabs, runs frames and sets the next frame's touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		public static Action<string> output = Console.WriteLine;
		// Layer names by number: the engine's eight, then the project's as the host adds them.
		public static readonly List<string> layers = new List<string>();
		public static string resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public float wakeAt;
			public int frame;
			public bool done;
		}

		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<string, Func<GameObject>> prefabMakers = new Dictionary<string, Func<GameObject>>();
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		private static readonly List<GameObject> live = new List<GameObject>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static int building;
		internal static bool makingPrefab;
		internal static string pendingLevel;

		public static string loadedLevel { get; private set; }
		private static int frameCount;

		/// <summary>
		/// Starts the engine afresh: no objects, scenes, prefabs, coroutines or layer rules, time at zero,
		/// and the prefs read from the given file.
		/// </summary>
		public static void Begin(string prefsFile)
		{
			foreach (GameObject go in Live())
			{
				Destroy(go, 0);
			}
			scenes.Clear();
			prefabMakers.Clear();
			prefabs.Clear();
			routines.Clear();
			doomed.Clear();
			pendingLevel = null;
			loadedLevel = null;
			frameCount = 0;
			Time.timeScale = 1;
			Time.time = 0;
			Time.deltaTime = 0;
			Time.realtimeSinceStartup = 0;
			Input.wantDown = false;
			Input.Advance();
			Physics2D.Clear();
			layers.Clear();
			layers.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" });
			PlayerPrefs.Open(prefsFile);
		}

		public static void AddScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void AddPrefab(string path, Func<GameObject> make)
		{
			prefabMakers[path] = make;
		}

		/// <summary>
		/// Builds an object that is no part of any scene: it is only cloned.
		/// </summary>
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			makingPrefab = true;
			GameObject root = new GameObject(name);
			build(root);
			makingPrefab = false;
			return root;
		}

		public static void SetTouch(bool down, Vector2 position, bool mouse = false)
		{
			Input.wantDown = down;
			Input.wantPosition = position;
			Input.wantMouse = mouse;
		}

		public static void SendToAll(string methodName, object value)
		{
			foreach (GameObject go in Live())
			{
				if (go.activeInHierarchy)
				{
					Send(go, methodName, value);
				}
			}
		}

		/// <summary>
		/// Loads a scene at once: every object not kept by DontDestroyOnLoad goes, the scene is built,
		/// then each of its objects wakes.
		/// </summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in Live())
			{
				if (go.transform.parentTransform == null && !go.dontDestroy)
				{
					Destroy(go, 0);
				}
			}
			loadedLevel = name;
			output("scene: " + name);
			building++;
			scenes[name]();
			building--;
			foreach (GameObject go in Live())
			{
				if (go.activeInHierarchy)
				{
					Enable(go, false);
				}
			}
		}

		public static void Run(float seconds, float step = 1f / 60f)
		{
			for (float t = 0; t < seconds - step / 2; t += step)
			{
				Frame(step);
			}
		}

		/// <summary>
		/// One frame of the given real time: Start, Update, coroutines, animators, LateUpdate, physics,
		/// then delayed destroys and a scene asked for by LoadLevel.
		/// </summary>
		public static void Frame(float realStep = 1f / 60f)
		{
			frameCount++;
			Time.realtimeSinceStartup += realStep;
			Time.deltaTime = Math.Min(realStep, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.Advance();

			GameObject[] objects = Live();
			foreach (MonoBehaviour b in Running(objects, false))
			{
				if (!b.started)
				{
					b.started = true;
					Call(b, "Start", null, false);
				}
			}
			foreach (MonoBehaviour b in Running(objects, true))
			{
				Call(b, "Update", null, false);
			}
			foreach (Routine r in routines.ToArray())
			{
				if (!r.done && r.frame < frameCount && Time.time >= r.wakeAt)
				{
					Step(r);
				}
			}
			routines.RemoveAll(r => r.done);
			foreach (GameObject go in objects)
			{
				Animator a = go.GetComponent<Animator>();
				if (a && a.enabled && go.activeInHierarchy)
				{
					a.Tick(Time.deltaTime);
				}
			}
			foreach (MonoBehaviour b in Running(objects, true))
			{
				Call(b, "LateUpdate", null, false);
			}
			// Physics steps once a frame here, after LateUpdate and with the frame's scaled
			// deltaTime, and there is no FixedUpdate. Unity steps physics in fixed steps ahead of
			// Update.
			Physics2D.Step(Live(), Time.deltaTime);

			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
			{
				if (Time.time >= d.Value)
				{
					doomed.Remove(d);
					Destroy(d.Key, 0);
				}
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		private static IEnumerable<MonoBehaviour> Running(GameObject[] objects, bool started)
		{
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b && b.awoken && b.enabled && go.activeInHierarchy && (b.started || !started))
					{
						yield return b;
					}
				}
			}
		}

		public static GameObject[] Live()
		{
			return live.ToArray();
		}

		internal static void Register(GameObject go)
		{
			if (!go.isPrefab)
			{
				live.Add(go);
			}
		}

		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(root.transform, list);
			return list;
		}

		private static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform child in t.children)
			{
				Collect(child, list);
			}
		}

		#region life cycle

		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && building == 0 && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy)
			{
				Wake(b, false);
			}
		}

		private static void Wake(MonoBehaviour b, bool again)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
				if (b.enabled && !b.destroyed)
				{
					Call(b, "OnEnable", null, false);
				}
			}
			else if (again && b.enabled)
			{
				Call(b, "OnEnable", null, false);
			}
		}

		private static void Enable(GameObject go, bool again)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b && go.activeInHierarchy)
				{
					Wake(b, again);
				}
			}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.isActive == value)
			{
				return;
			}
			List<GameObject> tree = Tree(go);
			List<GameObject> wasActive = tree.FindAll(g => g.activeInHierarchy);
			go.isActive = value;
			if (go.isPrefab || building > 0)
			{
				return;
			}
			if (value)
			{
				foreach (GameObject g in tree)
				{
					if (g.activeInHierarchy)
					{
						Enable(g, true);
					}
				}
				return;
			}
			foreach (GameObject g in wasActive)
			{
				foreach (Component c in g.components.ToArray())
				{
					if (c is Rigidbody2D)
					{
						// The body leaves the simulation; it comes back at rest.
						((Rigidbody2D) c).velocity = Vector2.zero;
					}
					else if (c is MonoBehaviour && ((MonoBehaviour) c).awoken && ((MonoBehaviour) c).enabled)
					{
						Call(c, "OnDisable", null, false);
					}
				}
			}
			foreach (Routine r in routines)
			{
				if (!r.owner.gameObject.activeInHierarchy)
				{
					r.done = true;
				}
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (!obj)
			{
				return;
			}
			if (delay > 0)
			{
				doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
				return;
			}
			// A zero delay removes the object and its whole tree from the live list at once.
			// Unity's Object.Destroy waits until the end of the current frame.
			GameObject go = obj as GameObject;
			if (go == null)
			{
				obj.destroyed = true;
				((Component) obj).gameObject.components.Remove((Component) obj);
			}
			else
			{
				Transform parent = go.transform.parentTransform;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
				foreach (GameObject g in Tree(go))
				{
					g.destroyed = true;
					foreach (Component c in g.components)
					{
						c.destroyed = true;
					}
					live.Remove(g);
				}
			}
			foreach (Routine r in routines)
			{
				if (!r.owner)
				{
					r.done = true;
				}
			}
		}

		#endregion

		#region messages

		internal static void Send(GameObject go, string methodName, object value)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed)
				{
					Call(c, methodName, value, value != null);
				}
			}
		}

		/// <summary>
		/// Calls a method found by name, private ones included; a missing method is no error.
		/// </summary>
		internal static object Call(Component target, string methodName, object value, bool hasValue)
		{
			MethodInfo m = Method(target.GetType(), methodName);
			if (m == null)
			{
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type type = ps[0].ParameterType;
				object arg = !hasValue ? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null)
					: type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
				args = new object[] { arg };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		private static MethodInfo Method(Type type, string methodName)
		{
			string key = type.FullName + "." + methodName;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (candidate.Name == methodName && candidate.GetParameters().Length <= 1)
						{
							m = candidate;
							break;
						}
					}
				}
				methods[key] = m;
			}
			return m;
		}

		#endregion

		#region coroutines

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			Routine r = new Routine();
			r.owner = owner;
			r.body = body;
			r.name = name;
			routines.Add(r);
			Step(r);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Routine r in routines)
			{
				if (r.owner == owner && r.name == name)
				{
					r.done = true;
				}
			}
		}

		private static void Step(Routine r)
		{
			r.frame = frameCount;
			if (!r.body.MoveNext())
			{
				r.done = true;
				return;
			}
			// Each coroutine keeps its own wake time, so one WaitForSeconds can serve many.
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.wakeAt = wait == null ? 0 : Time.time + wait.seconds;
		}

		#endregion

		#region cloning and resources

		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasMakingPrefab = makingPrefab;
			makingPrefab = false;
			building++;
			GameObject copy = CloneTree(source, map);
			building--;
			makingPrefab = wasMakingPrefab;
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields((Component) pair.Key, (Component) pair.Value, map);
				}
			}
			foreach (GameObject g in Tree(copy))
			{
				if (g.activeInHierarchy)
				{
					Enable(g, false);
				}
			}
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.name);
			map[source] = g;
			g.tag = source.tag;
			g.layer = source.layer;
			g.isActive = source.isActive;
			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					if (c is RectTransform)
					{
						g.Attach(new RectTransform());
					}
					map[c] = g.transform;
					continue;
				}
				Component d = (Component) Activator.CreateInstance(c.GetType(), true);
				g.Attach(d);
				map[c] = d;
			}
			foreach (Transform child in source.transform.children)
			{
				Transform t = CloneTree(child.gameObject, map).transform;
				t.parentTransform = g.transform;
				g.transform.children.Add(t);
			}
			return g;
		}

		/// <summary>
		/// Scripts keep their public and [SerializeField] fields, engine components all their state;
		/// references into the cloned hierarchy point at the clones.
		/// </summary>
		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool script = from is MonoBehaviour;
			Type stop = from is Transform ? typeof(Transform) : script ? typeof(MonoBehaviour) : from is Behaviour ? typeof(Behaviour) : typeof(Component);
			for (Type t = from.GetType(); t != stop; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (!script || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
					{
						// Arrays of plain values, lists and other field objects pass to the clone
						// as the same instance the original holds, and Object references inside a
						// list are not remapped. Unity's Instantiate gives the clone its own
						// copies.
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
				}
			}
			if (from is Transform)
			{
				((Transform) to).localPosition = ((Transform) from).localPosition;
				((Transform) to).localRotation = ((Transform) from).localRotation;
			}
			if (from is Behaviour)
			{
				((Behaviour) to).isEnabled = ((Behaviour) from).isEnabled;
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null && map.TryGetValue(o, out mapped))
			{
				return mapped;
			}
			Array array = value as Array;
			if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array) array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			return value;
		}

		internal static Object LoadResource(string path)
		{
			GameObject prefab;
			Func<GameObject> make;
			if (!prefabs.TryGetValue(path, out prefab) && prefabMakers.TryGetValue(path, out make))
			{
				prefab = make();
				prefabs[path] = prefab;
			}
			if (prefab != null)
			{
				return prefab;
			}
			// Anything not registered as a prefab is looked for only as a PNG file. It comes back
			// as a Texture2D with only its name, width and height set, while Unity's
			// Resources.Load returns the asset itself, of any type.
			string file = Path.Combine(resourcesFolder, path + ".png");
			if (!File.Exists(file))
			{
				return null;
			}
			// A PNG gives its width and height in the header, big-endian, from byte 16.
			byte[] head = new byte[24];
			using (FileStream s = File.OpenRead(file))
			{
				s.ReadExactly(head);
			}
			Texture2D tex = new Texture2D();
			tex.name = Path.GetFileNameWithoutExtension(file);
			tex.width = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
			tex.height = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
			return tex;
		}

		#endregion
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// Real time moves only as Host.Frame adds each frame's step, not with the clock as in
		/// Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float maximumDeltaTime { get; set; } = 1f / 3f;

		// Frames here are all of one length, so the smoothed step is the step itself.
		public static float smoothDeltaTime
		{
			get { return deltaTime; }
		}
	}

	public enum RuntimePlatform { OSXEditor, IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>
		/// Setting this does nothing here; frames come at whatever step Host.Run or Host.Frame is
		/// given.
		/// </summary>
		public static int targetFrameRate;

		public static RuntimePlatform platform
		{
			// Fixed at Android, where Unity reports the platform the game is running on.
			get { return RuntimePlatform.Android; }
		}

		public static void LoadLevel(string name)
		{
			Host.pendingLevel = name;
		}

		// The device's browser.
		public static void OpenURL(string url)
		{
			// Prints the URL instead of opening it, as Unity would.
			Host.output("URL: " + url);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 and settable, where Unity's Screen.width and Screen.height are
		/// read-only properties giving the real screen size.
		/// </summary>
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.output(message == null ? "Null" : message.ToString());
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private static string file;

		internal static void Open(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				values[parts[0]] = parts[1] == "i" ? (object) int.Parse(parts[2], CultureInfo.InvariantCulture)
					: float.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int) v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float) v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values)
			{
				lines.Add(pair.Key + "\t" + (pair.Value is int ? "i" : "f") + "\t" + ((IFormattable) pair.Value).ToString(null, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(file, lines);
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Host.LoadResource(path);
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>
	/// One finger, or the mouse's left button, as the host set it for the frame.
	/// </summary>
	public static class Input
	{
		internal static bool wantDown;
		internal static bool wantMouse;
		internal static Vector2 wantPosition;
		private static bool touchDown;
		private static bool mouseDown;
		private static bool mouseWasDown;
		private static Touch touch;

		public static int touchCount { get; private set; }
		public static Vector3 mousePosition { get; private set; }

		public static Touch GetTouch(int index)
		{
			// The index is ignored, so any index gives the one touch; Unity throws for an index
			// outside touchCount.
			return touch;
		}

		public static bool GetMouseButtonDown(int button)
		{
			// Only button 0 can be down here, so buttons 1 and 2 always read false, unlike in
			// Unity.
			return button == 0 && mouseDown && !mouseWasDown;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && !mouseDown && mouseWasDown;
		}

		internal static void Advance()
		{
			bool down = wantDown && !wantMouse;
			// At most one finger exists here, so touchCount is 0 or 1; Unity counts every finger
			// on the screen.
			touchCount = down || touchDown ? 1 : 0;
			if (touchCount > 0)
			{
				Touch t = new Touch();
				t.phase = !touchDown ? TouchPhase.Began : !down ? TouchPhase.Ended
					: wantPosition != touch.position ? TouchPhase.Moved : TouchPhase.Stationary;
				t.position = wantPosition;
				t.deltaPosition = touchDown ? wantPosition - touch.position : Vector2.zero;
				t.deltaTime = Time.deltaTime;
				touch = t;
			}
			touchDown = down;
			mouseWasDown = mouseDown;
			mouseDown = wantDown && wantMouse;
			mousePosition = wantPosition;
		}
	}
}
