using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The game played through the host's frame loop, one short run a job. Every web request of the
/// test run goes to a small statistics server inside the test, set as the HTTP proxy before the
/// first request, since the game's HttpClient takes the proxy once.
/// </summary>
public class EndToEndTests
{
	private static readonly TcpListener statsServer = new TcpListener(IPAddress.Loopback, 0);
	private static readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
	private static volatile string reply = "OK:1:0.2.2";

	[ModuleInitializer]
	internal static void StartStatsServer()
	{
		statsServer.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)statsServer.LocalEndpoint).Port);
		new Thread(() =>
		{
			while (true)
			{
				using TcpClient client = statsServer.AcceptTcpClient();
				StreamReader reader = new StreamReader(client.GetStream());
				string requestLine = reader.ReadLine();
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				if (requestLine == null) continue;
				byte[] body = Encoding.ASCII.GetBytes(reply);
				client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
				client.GetStream().Write(body);
				requests.Enqueue(requestLine.Split(' ')[1]);
			}
		}) { IsBackground = true }.Start();
	}

	[Fact]
	public void TitleLeadsToLevelMenuWithOnlyLevelOneOpen()
	{
		TestGame.Boot();
		Assert.Contains("music obnetix-song-buvuno", TestGame.Show());
		TestGame.ClickText("Start");
		Assert.Contains(TestGame.Show(), line => line.StartsWith("label Welcome aboard, pilot."));
		TestGame.ClickText("X");

		List<string> screen = TestGame.Show();
		Assert.Contains("label Outer Ring Habitats @ 318,-178", screen);
		Assert.Contains("button 1 @ -120,30", screen);
		Assert.DoesNotContain(screen, line => line.StartsWith("button 2 @"));
	}

	[Fact]
	public void WinningLevelOneSavesTheScoreAndUnlocksLevelTwo()
	{
		startLevelOne();
		flyRightToSuccess();

		List<string> screen = TestGame.Show();
		Assert.Contains("label Ring Sector A : Fern Dome @ 319,-179", screen);
		Assert.Contains("label Score: " + PlayerPrefs.GetInt("preferenceMissionLevelScoreM1L1") + " @ 319,179", screen);
		Assert.True(PlayerPrefs.GetInt("preferenceMissionLevelScoreM1L1") > 0);
		Assert.Equal(1, PlayerPrefs.GetInt("preferenceMissionLevelUnlocked1:2"));

		TestGame.Run("click -64 8");
		Assert.Contains("button 2 @ 120,-30", TestGame.Show());
	}

	[Fact]
	public void RunningOutOfTimeFailsTheLevelAndUnlocksNothing()
	{
		startLevelOne();
		// Level 1 allows 20 seconds.
		TestGame.Run("frames 1210");

		Assert.Contains("label FAILURE @ 0,-1", TestGame.Show());
		Assert.Equal(0, PlayerPrefs.GetInt("preferenceMissionLevelUnlocked1:2"));
		Assert.False(PlayerPrefs.HasKey("preferenceMissionLevelScoreM1L1"));

		TestGame.Run("click -48 8");
		Assert.Contains("button 1 @ -120,30", TestGame.Show());
		Assert.DoesNotContain(TestGame.Show(), line => line.StartsWith("button 2 @"));
	}

	[Fact]
	public void LevelEndReportsStatisticsOnlyWhenTheyAreOn()
	{
		// A player name of its own keeps late reports of earlier tests out of the count.
		Predicate<string> levelReport = url => url.Contains("&GL=") && url.Contains("&Player=StatsCheck");
		startLevelOne();
		SRPlayerSaveData.setPreferenceString("preferencePlayerName", "StatsCheck");
		SRPlayerSaveData.setPreferenceBool("preferenceStatistics", false);
		flyRightToSuccess();
		waitFor(() => false, 30);
		Assert.DoesNotContain(requests.ToArray(), levelReport);

		startLevelOne();
		SRPlayerSaveData.setPreferenceString("preferencePlayerName", "StatsCheck");
		flyRightToSuccess();
		Assert.True(waitFor(() => Array.Exists(requests.ToArray(), levelReport)));
		Assert.Contains("&GM=1&GL=1&GS=1&GV=Y&", Array.Find(requests.ToArray(), levelReport));
	}

	[Fact]
	public void TitleShowsTheUpdateButtonOnlyForANewerVersion()
	{
		// Counted before the boot, whose first frame already sends the request.
		int served = requests.Count;
		TestGame.Boot();
		Assert.True(waitFor(() => requests.Count > served));
		waitFor(() => false, 20);
		Assert.Equal(3, TestGame.Show().FindAll(line => line.StartsWith("button ")).Count);

		reply = "OK:2:0.3.0";
		TestGame.Boot();
		Assert.True(waitFor(() => TestGame.Show().Exists(line => line.EndsWith(" v0.3.0\\nis now Available! @ 0,0"))));
		reply = "OK:1:0.2.2";

		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		TestGame.Run("click 0 0");
		Console.SetOut(console);
		Assert.Contains("OpenURL: http://game-downloads.example/#Downloads", printed.ToString());
	}

	[Fact]
	public void NextLevelAfterTheLastLevelShowsAbout()
	{
		startLevelOne();
		flyRightToSuccess();
		TestGame.Run("click 0 8");
		Assert.Contains("label Ring Sector B : Ice Caverns @ 319,-179", TestGame.Show());
		TestGame.ClickText("X");
		TestGame.ClickText("Relative");
		flyRightToSuccess();

		TestGame.Run("click 0 8");
		Assert.Contains("button Title @ 0,-160", TestGame.Show());
	}

	[Fact]
	public void TwinStickJoystickThrustsWithTheLeftStickAndAimsWithTheRight()
	{
		TestGame.Boot();
		TestGame.ClickText("Settings");
		// The Twin Stick-Joystick toggle
		TestGame.Run("click 42 -89");
		TestGame.ClickText("Title");
		TestGame.Run("joystick Pad");
		startLevelOneFromTitle();

		TestGame.Run("axis LeftHorizontal 1");
		TestGame.Run("axis RightHorizontal 1");
		TestGame.Run("frames 300");
		Assert.Contains("label SUCCESS @ 0,-1", TestGame.Show());
	}

	private static void startLevelOne()
	{
		TestGame.Boot();
		startLevelOneFromTitle();
	}

	private static void startLevelOneFromTitle()
	{
		TestGame.ClickText("Start");
		TestGame.ClickText("X");
		TestGame.ClickText("1");
		TestGame.ClickText("X");
		TestGame.ClickText("Relative");
	}

	// Both levels lay the target animals and then the exit to the right of the spawn.
	private static void flyRightToSuccess()
	{
		TestGame.Run("mouse 150 0");
		TestGame.Run("down ForwardThruster");
		for (int i = 0; i < 60 && !TestGame.Show().Contains("label SUCCESS @ 0,-1"); i++)
		{
			TestGame.Run("frames 20");
		}
		TestGame.Run("up ForwardThruster");
		Assert.Contains("label SUCCESS @ 0,-1", TestGame.Show());
	}

	// Web replies arrive in wall time, so frames run with short pauses until the condition holds.
	private static bool waitFor(Func<bool> condition, int tries = 300)
	{
		for (int i = 0; i < tries; i++)
		{
			if (condition()) return true;
			Thread.Sleep(10);
			TestGame.Run("frames 1");
		}
		return condition();
	}
}
