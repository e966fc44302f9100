using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: it loads Intro and plays the game from typed commands, one a line. Time passes only in
/// frames of 1/60 s: `wait S` runs S seconds of them, `touch` and `release` one each.
/// </summary>
public static class Program
{
	private static readonly Vector2 screenCentre = new Vector2(Screen.width / 2, Screen.height / 2);

	public static void Main()
	{
		Host.Begin(Scenes.PrefsFile);
		Social.Open(Scenes.BoardsFile);
		Scenes.Register();
		Host.LoadScene("Intro");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Do(line);
		}
		PlayerPrefs.Save();
	}

	public static void Do(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		switch (words[0])
		{
		case "wait":
			Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "touch":
		case "release":
			Host.SetTouch(words[0] == "touch", screenCentre);
			Host.Frame();
			break;
		case "tap":
			Tap(words[1], words.Length > 2 ? words[2] : null);
			break;
		case "pause":
		case "resume":
			Host.SendToAll("OnApplicationPause", words[0] == "pause");
			break;
		case "look":
			Look();
			break;
		default:
			Host.output("commands: wait S, touch, release, tap NAME [ARG], pause, resume, look");
			break;
		}
	}

	// A UI button: the public method of that name on the scene's behaviour that has it.
	private static void Tap(string name, string arg)
	{
		foreach (GameObject go in Host.Live())
		{
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public);
				if (m != null && go.activeInHierarchy && m.DeclaringType.Assembly != typeof(Host).Assembly)
				{
					ParameterInfo[] ps = m.GetParameters();
					m.Invoke(b, ps.Length == 0 ? null : new[] { Convert.ChangeType(arg, ps[0].ParameterType, CultureInfo.InvariantCulture) });
					return;
				}
			}
		}
		Host.output("no button " + name);
	}

	private static void Look()
	{
		Host.output("scene: " + Host.loadedLevel);
		foreach (GameObject go in Host.Live())
		{
			Text text = go.GetComponent<Text>();
			Image image = go.GetComponent<Image>();
			if (go.activeInHierarchy && text && text.enabled)
			{
				Host.output("text: " + text.text);
			}
			if (go.activeInHierarchy && image && image.sprite)
			{
				Host.output("image: " + image.sprite.name);
			}
		}
	}
}
