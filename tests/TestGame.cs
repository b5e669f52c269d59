using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the host does, with saves in a fresh temporary folder and a seeded random
/// generator, and drives it through the host's commands.
/// </summary>
public static class TestGame
{
	public static GameHost host;
	private static StringWriter output;

	public static GameHost Boot()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "spacezoo-tests", Guid.NewGuid().ToString());
		Directory.CreateDirectory(Application.persistentDataPath);
		UnityEngine.Random.InitState(1);
		// The tracker is a static singleton; a new player process starts with it empty.
		SRStatsTracker.Instance.clearStats();
		output = new StringWriter();
		host = new GameHost(output);
		host.Boot();
		return host;
	}

	public static void BootEngineOnly()
	{
		Boot();
		FPWorld.Create(16f);
	}

	/// <summary>
	/// Runs one host command and returns what it printed.
	/// </summary>
	public static string Run(string command)
	{
		int start = output.GetStringBuilder().Length;
		host.Execute(command);
		return output.ToString().Substring(start);
	}

	public static List<string> Show(string filter = null)
	{
		return Futile.DescribeScreen(filter);
	}

	/// <summary>
	/// Clicks the visible button listed under this text; fails the test when there is none.
	/// </summary>
	public static void ClickText(string text)
	{
		foreach (string line in Show())
		{
			int at = line.LastIndexOf(" @ ");
			if (line.StartsWith("button ") && at > 0 && line.Substring(7, at - 7) == text)
			{
				string[] point = line.Substring(at + 3).Split(',');
				Run("click " + point[0] + " " + point[1]);
				return;
			}
		}
		throw new InvalidOperationException("No button \"" + text + "\" on screen:\n" + string.Join("\n", Show()));
	}
}
