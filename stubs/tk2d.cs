// Stand-in for the 2D Toolkit plug-in: the sprite, the sprite animator and the UI manager as the scripts
// use them. Nothing is drawn: a sprite keeps its name and sorting order, an animator its clip time.
using System;
using System.Reflection;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public string spriteName;
	[SerializeField] private int sortingOrder;

	public int SortingOrder
	{
		get { return sortingOrder; }
		set { sortingOrder = value; }
	}

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	// Seconds of the clip played so far.
	public float clipTime;

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		clipTime += deltaTime;
	}
}

/// <summary>
/// Keeps tk2dUITime going, as the toolkit's UI manager does: it inits it on waking and updates it every
/// frame. tk2dUITime came with the game's scripts, so it is reached by name.
/// </summary>
public class tk2dUIManager : MonoBehaviour
{
	void Awake()
	{
		CallUITime("Init");
	}

	void Update()
	{
		CallUITime("Update");
	}

	private static void CallUITime(string method)
	{
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type t = a.GetType("tk2dUITime");
			if (t != null)
			{
				t.GetMethod(method).Invoke(null, null);
				return;
			}
		}
	}
}
