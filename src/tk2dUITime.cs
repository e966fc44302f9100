using UnityEngine;

public static class tk2dUITime
{
	private static double lastRealTime; // hi-precision, not affected by pausing
	private static float _deltaTime = 1.0f / 60.0f;

	public static float deltaTime
	{
		get { return _deltaTime; }
	}

	public static void Init()
	{
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime;
	}

	public static void Update()
	{
		double curRealTime = Time.realtimeSinceStartup;

		// have to use this hack with "real" deltaTime, because standard time pausing framework changes Time.deltaTime
		if (Time.timeScale < 0.001f) // time stopped or NGUI-base pause
		{
			// While paused, wall-clock time is used, capped at 1/15 s so a long stall gives one
			// bounded step instead of a jump.
			_deltaTime = Mathf.Min(1.0f / 15.0f, (float) (curRealTime - lastRealTime));
		}
		else // time running
		{
			// Undoes timeScale: 0.008 s at scale 0.5 gives 0.016 s. The branch above keeps this
			// from dividing by near zero.
			_deltaTime = Time.deltaTime / Time.timeScale; // "raw" deltaTime (unscaled)
		}

		lastRealTime = curRealTime;
	}
}
