// The start: does the Unity player's part. Boot builds the scene's one object with the Futile and
// SRSpaceZoo behaviours; Execute runs the text commands of DESIGN.md (frames, input, show, quit).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public class GameHost
{
	private TextWriter output;

	public GameHost(TextWriter output)
	{
		this.output = output;
	}

	public void Boot()
	{
		EngineLoop.Reset();
		GameObject main = new GameObject("Main");
		main.AddComponent<Futile>();
		main.AddComponent<SRSpaceZoo>();
		EngineLoop.RunFrame();
	}

	/// <summary>
	/// Runs one command line; false once the command is quit.
	/// </summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string rest = line.Trim().Substring(words[0].Length).Trim();

		switch (words[0])
		{
			case "frames":
				for (int i = int.Parse(words[1]); i > 0; i--) EngineLoop.RunFrame();
				break;
			case "mouse":
				moveMouse(words);
				break;
			case "click":
				moveMouse(words);
				Input.SetMouseButton(0, true);
				EngineLoop.RunFrame();
				Input.SetMouseButton(0, false);
				EngineLoop.RunFrame();
				break;
			case "down":
				Input.SetButton(words[1], true);
				break;
			case "up":
				Input.SetButton(words[1], false);
				break;
			case "key":
				Input.PressKey(words[1]);
				EngineLoop.RunFrame();
				break;
			case "type":
				Input.inputString = rest.Replace("\\b", "\b").Replace("\\n", "\n");
				EngineLoop.RunFrame();
				break;
			case "joystick":
				Input.AddJoystick(rest);
				break;
			case "axis":
				Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
				break;
			case "show":
				foreach (string shown in Futile.DescribeScreen(rest.Length > 0 ? rest : null)) output.WriteLine(shown);
				break;
			case "quit":
				PlayerPrefs.Save();
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	// Screen points from the centre, y up, to the 1280x720 pixels Input.mousePosition holds.
	private void moveMouse(string[] words)
	{
		float x = float.Parse(words[1], CultureInfo.InvariantCulture);
		float y = float.Parse(words[2], CultureInfo.InvariantCulture);
		Input.mousePosition = new Vector3(640 + 2 * x, 360 + 2 * y, 0);
	}
}
