// The start: builds the scene, then runs the player loop on commands typed one a line, until the
// end of input or Application.Quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scene.Build();
		// One step runs before any input is read, so the freshly activated scene has already had a
		// step when the first command arrives.
		Player.Step();
		string line;
		// Quit is checked before reading, so no further line is consumed once a quit has been
		// requested. End of input gives null and also ends the loop.
		while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
			Execute(line, Console.Out);
	}

	/// <summary>Runs one command: click X Y, click NAME, key escape, wait SECONDS or show.</summary>
	public static void Execute(string line, TextWriter output)
	{
		// The line splits into at most two parts, the command word and the rest. For example
		// "click  play label" gives "click" and "play label".
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1].Trim() : "";
		string[] numbers = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y, seconds;
		switch (words.Length > 0 ? words[0] : "")
		{
			case "click":
				// Two invariant-culture numbers are world coordinates. Anything else is taken
				// whole as an object name, so "click 1 x" looks for an object named "1 x".
				if (numbers.Length == 2 && float.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					Click(new Vector3(x, y, 0));
				else
				{
					// The first active object with exactly that name wins, in Player.Objects
					// order.
					GameObject target = Player.Objects.FirstOrDefault(go => go.activeInHierarchy && go.name == argument);
					if (target == null) output.WriteLine("no active object named " + argument);
					else Click(target.transform.position);
				}
				break;
			case "key":
				// Only escape is accepted; any other key falls through to the help line.
				if (argument != "escape") goto default;
				Player.Key(KeyCode.Escape);
				Player.Step();
				break;
			case "wait":
				if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) goto default;
				// Steps run at 60 a second, so "wait 0.5" runs 30 steps. A zero or negative wait
				// runs none, and a quit stops the loop early.
				for (int i = 0; i < Math.Round(seconds * 60) && !Player.QuitRequested; i++) Player.Step();
				break;
			case "show":
				Show(output);
				break;
			default:
				output.WriteLine("commands: click X Y | click NAME | key escape | wait SECONDS | show");
				break;
		}
	}

	/// <summary>
	/// Converts the world point to screen pixels with Camera.main, then runs one step so the click
	/// takes effect before the next command.
	/// </summary>
	static void Click(Vector3 world)
	{
		Player.Click(Camera.main.WorldToScreenPoint(world));
		Player.Step();
	}

	/// <summary>Each visible text and sprite with its place, then the sounds playing.</summary>
	public static void Show(TextWriter output)
	{
		// An object whose scale along x or y through the hierarchy is zero counts as hidden.
		foreach (GameObject go in Player.Objects.Where(o => o.activeInHierarchy && o.transform.lossyScale.x != 0 && o.transform.lossyScale.y != 0))
		{
			Vector3 p = go.transform.position;
			string place = string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", p.x, p.y);
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			tk2dSprite sprite = go.GetComponent<tk2dSprite>();
			// Newlines are escaped so that each entry stays on one output line.
			if (text != null && text.text != "") output.WriteLine("text " + go.name + " \"" + text.text.Replace("\n", "\\n") + "\" " + place);
			if (sprite != null) output.WriteLine("sprite " + go.name + " " + sprite.spriteName + " " + place);
		}
		// Audio sources are taken from every object, active or not, as long as they are playing.
		foreach (AudioSource source in Player.Objects.SelectMany(o => o.GetComponents<AudioSource>()).Where(s => s.isPlaying))
			output.WriteLine(string.Format(CultureInfo.InvariantCulture, "sound {0} volume {1} mute {2}", source.clip.name, source.volume, source.mute));
	}
}
