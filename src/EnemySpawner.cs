/*
 * Runs a pop-up hatch on a repeating six-second cycle: it opens its doors, fades in the next of
 * ten pre-built sentries, hands that sentry to the shared enemy list and closes again. The
 * constructor builds the pool once, and enemyAttack advances spawnTimer and picks a phase. That
 * phase calls bringUpEnemy on every call during the fade-in and spawnEnemy once when the release
 * begins. Both read the head of enemySpawnList, so the sentry faded in is the one later released,
 * and spawnEnemy then removes it.
 */
using System;
using UnityEngine;

public class EnemySpawner : Enemy
{
	public System.Collections.Generic.List<Enemy> enemySpawnList = new System.Collections.Generic.List<Enemy>();
	private int turretState = -1;
	private float spawnTimer;
	private SRAnimatedSprite turretDoors;
	/// <summary>
	/// The caller's enemy list, shared by reference; once a released sentry is added here and
	/// removed from the pool, the caller owns it.
	/// </summary>
	private System.Collections.Generic.List<Enemy> enemyList;

	public EnemySpawner(FContainer objectLayerContainer, System.Collections.Generic.List<Enemy> parentEnemyList, FParticleSystem globalParticlesRef, Vector2 position, SRPathFinding globalPathFinding, float spawningDelay = 0.0f) : base(objectLayerContainer, globalParticlesRef, position, globalPathFinding, "obnetix-turret", "obnetix-enemy-bullet2", 0f, 30)
	{
		enemyList = parentEnemyList;
		// A delay pushes the timer below zero and stretches the first door-opening phase: with a
		// delay of 2 the timer starts at -2, so three seconds pass before the fade-in.
		spawnTimer -= spawningDelay;
		physicsComponent3D.rigidbody.mass = 100000f;
		pathfindingComponent.disablePathfinding();
		healthComponent.SetMaxHealth(250f);
		FSprite turretBackground = new FSprite("obnetix-turret-bg");
		turretBackground.x = x;
		turretBackground.y = y;
		turretBackground.sortZ = 4f;
		layerContainer.AddChild(turretBackground);
		turretDoors = new SRAnimatedSprite("obnetix-turret-0", 5);
		turretDoors.AddFrame("obnetix-turret-1");
		turretDoors.AddFrame("obnetix-turret-2");
		turretDoors.AddFrame("obnetix-turret-3");
		turretDoors.AddFrame("obnetix-turret-4");
		turretDoors.AddFrame("obnetix-turret-5");
		turretDoors.AddFrame("obnetix-turret-4");
		turretDoors.AddFrame("obnetix-turret-3");
		turretDoors.AddFrame("obnetix-turret-2");
		turretDoors.AddFrame("obnetix-turret-1");
		turretDoors.AddFrame("obnetix-turret-0");
		turretDoors.SetAnchor(0.5f, 0.5f);
		turretDoors.x = x;
		turretDoors.y = y;
		turretDoors.sortZ = 4f;
		layerContainer.AddChild(turretDoors);
		poolSpawnEnemies();
		turretDoors.setFrameStartStop(0, 0);
		// The spawner's own sprite and physics object are switched off, so only the background and
		// doors show.
		enemySprite.isVisible = false;
		physicsComponent3D.gameObject.SetActive(false);
		physicsComponent3D.StopPhysics();
	}

	protected override void enemyAttack(int targetX, int targetY)
	{
		// Phases by seconds of spawnTimer are: doors opening below 1, fade-in below 2, a single
		// release on entering 2, nothing below 4, doors closing below 5, and idle below 6.
		// turretState makes each entry action run only once.
		spawnTimer += Time.deltaTime;
		if (spawnTimer < 1f)
		{
			if (turretState != 0)
			{
				turretDoors.setFrameStartStop(0, 4);
				turretState = 0;
			}
		}
		else if (spawnTimer < 2f)
		{
			if (turretState != 1)
			{
				turretDoors.setFrameStartStop(5, 5);
				turretState = 1;
			}
			bringUpEnemy();
		}
		else if (spawnTimer < 3f)
		{
			if (turretState != 2)
			{
				lastFired = 0f;
				turretState = 2;
				spawnEnemy();
			}
		}
		else if (spawnTimer < 4f)
		{
			if (turretState != 3)
			{
				turretState = 3;
			}
		}
		else if (spawnTimer < 5f)
		{
			if (turretState != 4)
			{
				turretDoors.setFrameStartStop(6, 10);
				turretState = 4;
			}
		}
		else if (spawnTimer < 6f)
		{
			if (turretState != 5)
			{
				turretState = 5;
			}
		}
		else
		{
			// Subtracting rather than zeroing keeps the overshoot, so each cycle still averages
			// six seconds.
			spawnTimer -= 6f;
			lastFired = 0f;
		}
	}

	private void poolSpawnEnemies()
	{
		// The pool is filled once with ten sentries. After the tenth release, bringUpEnemy and
		// spawnEnemy return early and the doors keep cycling empty.
		for (int i = 0; i < 10; i++)
		{
			EnemySentry enemySentry = new EnemySentry(layerContainer, globalParticles, new Vector2(x, y), pathfindingComponent.getPathfindingRef());
			enemySentry.sortZ = 4f;
			enemySpawnList.Add(enemySentry);
			enemySentry.enemySprite.color = new Color(1f, 1f, 1f, 0f);
			enemySentry.enemySprite.scale = 0.5f;
			enemySentry.physicsComponent3D.StopPhysics();
			enemySentry.physicsComponent3D.gameObject.SetActive(false);
		}
	}

	private void bringUpEnemy()
	{
		if (enemySpawnList.Count <= 0)
		{
			return;
		}
		Enemy enemy = enemySpawnList[0];
		layerContainer.AddChild(enemy);
		Color color = enemy.enemySprite.color;
		color.a += 0.015f;
		enemy.enemySprite.color = color;
		enemy.enemySprite.scale += 0.008f;
	}

	private void spawnEnemy()
	{
		if (enemySpawnList.Count <= 0)
		{
			return;
		}
		Enemy enemy = enemySpawnList[0];
		// Released sentries sort above the background and doors, which sit at 4.
		enemy.sortZ = 11f;
		enemyList.Add(enemy);
		enemy.enemySprite.color = new Color(1f, 1f, 1f, 1f);
		enemy.enemySprite.scale = 1f;
		enemy.pathfindingComponent.forcePathfindingRefresh();
		enemy.physicsComponent3D.StartPhysics();
		enemy.physicsComponent3D.gameObject.SetActive(true);
		enemySpawnList.Remove(enemy);
	}
}
