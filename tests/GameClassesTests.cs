using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own classes as their callers use them: first-start saves and names, the settings
/// page, saved boosts and totals, health and movement through SendMessage, the input chooser,
/// bullet trails, animated sprites and the camera's shake.
/// </summary>
public class GameClassesTests
{
	// The screen point of the first visible item listed as `item` (e.g. "label Music Volume").
	static float[] pointOf(string item)
	{
		foreach (string line in TestGame.Show())
			if (line.StartsWith(item + " @ "))
			{
				string[] xy = line.Substring(item.Length + 3).Split(',');
				return new float[] { float.Parse(xy[0]), float.Parse(xy[1]) };
			}
		throw new Xunit.Sdk.XunitException(item + " not on screen:\n" + string.Join("\n", TestGame.Show()));
	}

	static Player newPlayer()
	{
		FContainer layer = new FContainer();
		Futile.stage.AddChild(layer);
		Player player = new Player(layer, new FParticleSystem(10), Vector2.zero, 1f);
		layer.AddChild(player);
		return player;
	}

	[Fact]
	public void FirstStartSavesDefaultsAndAGeneratedName()
	{
		TestGame.Boot();
		Assert.True(SRPlayerSaveData.getPreferenceBool("preferenceStatistics"));
		Assert.True(SRPlayerSaveData.getPreferenceBool("preferenceRelativeControls"));
		Assert.Equal(6f / 11f, FSoundManager.soundSource.volume, 4);
		Assert.Equal(5f / 11f, FSoundManager.musicSource.volume, 4);

		string name = SRPlayerSaveData.getPreferenceString("preferencePlayerName");
		Assert.Matches("^[A-Z][a-z]{4,19}$", name);
		// As the high-scores panel's "Generate Name" makes them: 5 to 20 letters, capitalised.
		for (int i = 0; i < 1000; i++)
			Assert.Matches("^[A-Z][a-z]{4,19}$", new SRMarkovChainNames(2, 5).getRandomName());
	}

	[Fact]
	public void SettingsPageSavesAndAppliesCheckboxAndSlider()
	{
		TestGame.Boot();
		TestGame.ClickText("Settings");
		// Controls stand 14 points right of their right-anchored labels and 2 below; slider
		// buttons 8 apart from 0.
		float[] statistics = pointOf("label High Scores & Statistics");
		TestGame.Run("click " + (statistics[0] + 14) + " " + (statistics[1] - 2));
		float[] sound = pointOf("label Sound Volume");
		TestGame.Run("click " + (sound[0] + 14 + 3 * 8) + " " + (sound[1] - 2));

		Assert.False(SRPlayerSaveData.getPreferenceBool("preferenceStatistics"));
		Assert.Equal(3, SRPlayerSaveData.getPreferenceInt("preferenceSoundVolume"));
		Assert.Equal(3f / 11f, FSoundManager.soundSource.volume, 4);
		// With statistics off the level's report is not sent at all (a null address logs an error).
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			SRSpaceZoo.instance.sendStatsMessage();
			TestGame.Run("frames 3");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.DoesNotContain("invalid request URI", log.ToString());

		TestGame.ClickText("Title");
		pointOf("button Start");
	}

	[Fact]
	public void BoostsReadTheirMinimumsThenTheSavedValues()
	{
		TestGame.BootEngineOnly();
		Player player = newPlayer();
		Assert.Equal(1f, player.powerupHaste);
		Assert.Equal(1f, player.healthComponent.damageReduction);
		Assert.Equal(8f, player.objectCollectionComponent.getCollectorRadius());

		player.missionNumber = 4;
		player.powerupHaste = 2.5f;
		player.healthComponent.IncreaseDamageReduction(5f);
		player.savePowerups();
		Player next = newPlayer();
		Assert.Equal(2.5f, next.powerupHaste);
		Assert.Equal(2f, next.healthComponent.damageReduction, 4);
		Assert.Equal(8f, next.objectCollectionComponent.getCollectorRadius());
	}

	[Fact]
	public void StatsAddUpToLifetimeTotalsOnThePowerupPanel()
	{
		TestGame.Boot();
		SRPlayerSaveData.addStatsValue("AnimalsCollected", 2);
		SRPlayerSaveData.addStatsValue("AnimalsCollected", 3);
		TestGame.ClickText("Start");
		TestGame.ClickText("X");
		TestGame.ClickText("obnetix-level-select-stats-button");
		pointOf("label -Saved: 5");
	}

	[Fact]
	public void DamageIsReducedHealIsCappedAndAnyHitHurts()
	{
		TestGame.BootEngineOnly();
		Player player = newPlayer();
		GameObject ship = player.physicsComponent3D.gameObject;
		HealthComponent health = player.healthComponent;

		ship.SendMessage("ApplyDamage", 10f, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(40f, health.hitPoints);
		Assert.True(health.isHurt);
		health.IncreaseDamageReduction(5f);
		ship.SendMessage("ApplyDamage", 10f, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(35f, health.hitPoints, 4);
		Assert.Equal(0.7f, health.getHitPointsPercentage(), 4);
		health.ApplyHeal(100f);
		Assert.Equal(50f, health.hitPoints);

		HealthComponent touched = HealthComponent.Create(new GameObject("enemyGO"));
		touched.SetMaxHealth(100f);
		touched.ApplyDamage(0f);
		Assert.True(touched.isHurt);
		Assert.Equal(100f, touched.hitPoints);
	}

	[Fact]
	public void MovementDebuffStacksToAStandstillAndWearsOff()
	{
		TestGame.BootEngineOnly();
		Player player = newPlayer();
		GameObject ship = player.physicsComponent3D.gameObject;

		ship.SendMessage("ApplyMovementDebuff", 0.25f, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(0.75f, player.movementComponent.debuffMovement);
		for (int i = 0; i < 60; i++) EngineLoop.RunFrame();
		Assert.InRange(player.movementComponent.debuffMovement, 0.8f, 0.9f);
		for (int i = 0; i < 180; i++) EngineLoop.RunFrame();
		Assert.Equal(1f, player.movementComponent.debuffMovement);

		for (int i = 0; i < 5; i++)
			ship.SendMessage("ApplyMovementDebuff", 0.25f, SendMessageOptions.DontRequireReceiver);
		Assert.Equal(0f, player.movementComponent.debuffMovement);
	}

	[Fact]
	public void InputChooserSavesThePickAndLetsPlayBegin()
	{
		TestGame.Boot();
		TestGame.ClickText("Start");
		TestGame.ClickText("X");
		TestGame.ClickText("1");
		TestGame.ClickText("X");
		TestGame.Run("frames 5");
		// Mission 1 level 1 shows the steering tutorial once play begins.
		Assert.DoesNotContain(TestGame.Show("tutorial-movement"), line => line.StartsWith("sprite "));

		TestGame.ClickText("Absolute");
		TestGame.Run("frames 2");
		Assert.False(SRPlayerSaveData.getPreferenceBool("preferenceRelativeControls"));
		Assert.DoesNotContain(TestGame.Show(), line => line.StartsWith("button Relative"));
		Assert.Contains(TestGame.Show("tutorial-movement"), line => line.StartsWith("sprite obnetix-tutorial-movement-abs "));
	}

	[Fact]
	public void TrailSegmentCornersComeFromItsPoints()
	{
		TestGame.BootEngineOnly();
		FContainer layer = new FContainer();
		Futile.stage.AddChild(layer);
		GameObject bullet = new GameObject("bulletGO");
		TrailComponent trail = TrailComponent.Create(bullet);
		trail.init(bullet, layer, 4, 20);
		// Until it is activated there is nothing to fade, and the bullet stays as it is.
		for (int i = 0; i < 70; i++)
			EngineLoop.RunFrame();
		Assert.True(bullet.activeSelf);
		trail.activateTrail();
		foreach (Vector3 position in new Vector3[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 1, 0) })
		{
			bullet.transform.position = position;
			EngineLoop.RunFrame();
		}

		SRTrailSprite line = (SRTrailSprite)typeof(TrailComponent).GetField("trailSprite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trail);
		// Newest point first: (16,16) to (16,0), then (16,0) to (0,0), 4 points thick.
		Assert.Equal(2, line.quads.Count);
		Assert.Equal(new Vector2(18, 16), line.quads[0].tlVertice);
		Assert.Equal(new Vector2(14, 0), line.quads[0].brVertice);
		Assert.Equal(new Vector2(16, -2), line.quads[1].tlVertice);
		Assert.Equal(new Vector2(0, 2), line.quads[1].brVertice);
		Assert.Equal(new Color(1f, 1f, 1f, 0.6f), line.quads[1].trColor);
	}

	[Fact]
	public void PlayOnceRangeStartingPastTheLastFrameHoldsTheLastFrame()
	{
		TestGame.BootEngineOnly();
		SRAnimatedSprite doors = new SRAnimatedSprite("obnetix-turret-0");
		doors.AddFrame("obnetix-turret-1");
		Futile.stage.AddChild(doors);
		doors.setFrameStartStop(5, 5);
		for (int i = 0; i < 4; i++)
			EngineLoop.RunFrame();
		Assert.Equal("obnetix-turret-1", doors.element.name);
	}

	[Fact]
	public void CameraWithNoShakeStaysPutOnAFrameOfNoTime()
	{
		TestGame.BootEngineOnly();
		FNode stage = new FNode();
		SRCamera.Instance.setTargets(stage, null);
		SRCamera.Instance.update(0f);
		Assert.Equal(Vector2.zero, new Vector2(stage.x, stage.y));
	}
}
