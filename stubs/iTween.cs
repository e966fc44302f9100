// Stand-in for the iTween plug-in: Hash, MoveTo, MoveAdd, ShakePosition and PointOnPath as the scripts call
// them. Each tween is a component on its target that moves it in scaled time, sends "oncomplete" to the
// target when done and then removes itself.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, spring }

	private enum Kind { MoveTo, MoveAdd, Shake }

	private Hashtable args;
	private Kind kind;
	private EaseType ease;
	private bool isLocal;
	private bool begun;
	private float time;
	private float delay;
	private float elapsed;
	private Vector3 from;
	private Vector3 to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveTo);
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.MoveAdd);
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Shake);
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.kind = kind;
		tween.time = Number(args, "time", 1);
		tween.delay = Number(args, "delay", 0);
		tween.isLocal = args["islocal"] is bool && (bool) args["islocal"];
		tween.ease = args["easetype"] is EaseType ? (EaseType) args["easetype"] : EaseType.easeOutExpo;
	}

	private static float Number(Hashtable args, string key, float otherwise)
	{
		return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : otherwise;
	}

	private Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set
		{
			if (isLocal)
			{
				transform.localPosition = value;
			}
			else
			{
				transform.position = value;
			}
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed < delay)
		{
			return;
		}
		if (!begun)
		{
			// The values are taken when the tween begins, after its delay.
			begun = true;
			from = Position;
			Vector3 given = new Vector3(Number(args, "x", kind == Kind.MoveTo ? from.x : 0), Number(args, "y", kind == Kind.MoveTo ? from.y : 0), Number(args, "z", kind == Kind.MoveTo ? from.z : 0));
			to = kind == Kind.MoveAdd ? from + given : given;
		}
		float t = Mathf.Clamp01((elapsed - delay) / time);
		if (kind == Kind.Shake)
		{
			// Random offsets up to the amounts given, dying away, then back where it was.
			Vector3 offset = new Vector3(Random.Range(-to.x, to.x), Random.Range(-to.y, to.y), Random.Range(-to.z, to.z));
			Position = from + offset * (1 - t);
		}
		else
		{
			Position = from + (to - from) * Ease(t);
		}
		if (t < 1)
		{
			return;
		}
		Destroy(this);
		if (args.ContainsKey("oncomplete"))
		{
			gameObject.SendMessage((string) args["oncomplete"]);
		}
	}

	private float Ease(float t)
	{
		if (t >= 1)
		{
			return 1;
		}
		// spring overshoots and settles; easeOutExpo starts fast and slows down.
		return ease == EaseType.spring ? 1 - Mathf.Cos(t * 3.5f * Mathf.PI) * (1 - t) * (1 - t) : 1 - Mathf.Pow(2, -10 * t);
	}

	/// <summary>
	/// A Catmull-Rom curve through the points' positions: 0 gives the first point and 1 the last.
	/// </summary>
	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		int n = path.Length;
		Vector3[] p = new Vector3[n + 2];
		for (int i = 0; i < n; i++)
		{
			p[i + 1] = path[i].position;
		}
		// Mirrored points beyond the ends let the curve start and end on the path's own points.
		p[0] = p[1] + (p[1] - p[2]);
		p[n + 1] = p[n] + (p[n] - p[n - 1]);

		int sections = n - 1;
		float s = Mathf.Clamp01(percent) * sections;
		int k = System.Math.Min((int) s, sections - 1);
		float u = s - k;
		Vector3 a = p[k], b = p[k + 1], c = p[k + 2], d = p[k + 3];
		return 0.5f * (b * 2 + (c - a) * u + (a * 2 - b * 5 + c * 4 - d) * (u * u) + (b * 3 - a - c * 3 + d) * (u * u * u));
	}
}
