using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Each test starts from an empty scene, no PlayerPrefs, and the console captured.</summary>
public abstract class SceneTest
{
	protected readonly StringWriter console = new StringWriter();

	protected SceneTest()
	{
		Player.Clear();
		PlayerPrefs.DeleteAll();
		Console.SetOut(console);
	}

	/// <summary>Builds the start's scene; unless it is a first run, the tutorial was seen before.</summary>
	protected static void Start(bool firstRun = false)
	{
		if (!firstRun) PlayerPrefs.SetInt("hasPlayedTutorial", 1);
		Scene.Build();
		Player.Step();
	}

	protected static string Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string command in commands) Program.Execute(command, output);
		return output.ToString();
	}

	protected static string Show() { return Run("show"); }
	protected static void Wait(float seconds) { Run(FormattableString.Invariant($"wait {seconds}")); }
	protected static void Click(float x, float y) { Run(FormattableString.Invariant($"click {x} {y}")); }

	protected static Game Game { get { return SingletonBehaviour<Game>.Instance; } }

	/// <summary>A level of the given top rows with empty rows below: 14 rows, of 8 and 7 slots in turn.</summary>
	protected static string Level(params string[] rows)
	{
		return string.Join("\n", rows.Concat(Enumerable.Range(rows.Length, 14 - rows.Length).Select(i => i % 2 == 0 ? "--------" : "-------")));
	}

	/// <summary>Opens the game screen from the menu on these levels, the first one saved.</summary>
	protected static void Play(params string[] levels)
	{
		Game.levels = levels.Select((text, i) => new TextAsset(text) { name = "level" + i }).ToArray();
		Run("click play");
		Wait(0.5f);
	}

	protected static Ball[] Balls
	{
		get { return Player.Objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Ball>()).Where(b => b != null).ToArray(); }
	}

	protected static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
