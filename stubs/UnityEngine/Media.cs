// Stand-in for the Unity 4.6 engine (UnityEngine): animators, audio, cameras, renderers, materials,
// textures, sprites and particles. They keep their state only: nothing sounds or is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A clip event as the host gives it: at a time into the clip, a function called by name with an
	/// optional argument.
	/// </summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public object argument;

		public AnimationEvent(float time, string functionName, object argument = null)
		{
			this.time = time;
			this.functionName = functionName;
			this.argument = argument;
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		// The host's clips: their events by the trigger that plays them; "" is the entry clip, played
		// when the animator starts.
		public Dictionary<string, AnimationEvent[]> clips = new Dictionary<string, AnimationEvent[]>();
		[NonSerialized] private Dictionary<string, bool> parameters = new Dictionary<string, bool>();
		[NonSerialized] private List<AnimationEvent> pending = new List<AnimationEvent>();
		[NonSerialized] private float clock;
		[NonSerialized] private bool entered;

		public void SetTrigger(string name)
		{
			parameters[name] = true;
			Play(name);
		}

		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return parameters.TryGetValue(name, out value) && value;
		}

		// A clip that starts takes the place of the one playing.
		private void Play(string clip)
		{
			AnimationEvent[] events;
			if (clips.TryGetValue(clip, out events))
			{
				pending = events.OrderBy(e => e.time).ToList();
				clock = 0;
			}
		}

		internal void Tick(float deltaTime)
		{
			if (!entered)
			{
				entered = true;
				Play("");
			}
			clock += deltaTime * speed;
			while (pending.Count > 0 && pending[0].time <= clock && gameObject.activeInHierarchy)
			{
				AnimationEvent e = pending[0];
				pending.RemoveAt(0);
				Host.Send(gameObject, e.functionName, e.argument);
			}
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public float pitch = 1;
		public AudioClip clip;
		// The clip it played last, by Play or PlayOneShot.
		public AudioClip lastClip;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			lastClip = clip;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			lastClip = clip;
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public Color backgroundColor;

		public float aspect
		{
			get { return (float) Screen.width / Screen.height; }
		}

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.Live())
				{
					Camera c = go.GetComponent<Camera>();
					if (c && c.enabled && go.CompareTag("MainCamera") && go.activeInHierarchy)
					{
						return c;
					}
				}
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		// The drawn size, centred on the object.
		public Vector3 size;

		public Bounds bounds
		{
			get { return new Bounds(transform.position, size); }
		}
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			colors.TryGetValue(propertyName, out c);
			return c;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
	}

	// Named after its texture.
	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			s.name = texture.name;
			return s;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Clear()
		{
		}
	}
}
