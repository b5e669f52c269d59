/*
 * Drives a stationary turret through a repeating seven-second cycle: the doors open, the gun rises
 * and fades in, it fires at the target every quarter second, fades out, and then the doors close
 * and it waits. enemyAttack stores the target, advances turretTimer and picks the phase, and
 * turretState makes each phase's entry actions run once. HandleFixedUpdate reads that state so the
 * turret aims at the stored target only while the gun is up. setVisibility shows or hides the
 * sprite and the physics object together.
 */
using UnityEngine;

public class EnemyTurret : Enemy
{
	private int turretState = -1;
	private float turretTimer;
	private SRAnimatedSprite turretDoors;

	public EnemyTurret(FContainer objectLayerContainer, FParticleSystem globalParticles, Vector2 position, SRPathFinding globalPathFinding) : base(objectLayerContainer, globalParticles, position, globalPathFinding, "obnetix-turret", "obnetix-enemy-bullet2", 0f, 30)
	{
		// The large mass keeps collisions from shoving the turret, and pathfinding is off so it
		// never moves.
		physicsComponent3D.rigidbody.mass = 100000f;
		pathfindingComponent.disablePathfinding();
		pathfindingComponent.setTurningRate(10f);
		bulletManagerComponent.enableBulletTrails(4);
		firingPatternRateIncrease = 0.15f;
		healthComponent.SetMaxHealth(250f);
		FSprite turretBackground = new FSprite("obnetix-turret-bg");
		turretBackground.x = x;
		turretBackground.y = y;
		turretBackground.sortZ = 4f;
		layerContainer.AddChild(turretBackground);
		// Eleven frames: 0–4 open the doors, 5 holds them fully open, and 6–10 close them,
		// matching the ranges that enemyAttack plays.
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
		objectLayerContainer.AddChild(turretDoors);
		turretDoors.setFrameStartStop(0, 0);
		setVisibility(false);
	}

	protected override void HandleFixedUpdate()
	{
		if (!destroyed && isHostile)
		{
			if (turretState == 1 || turretState == 2)
			{
				pathfindingComponent.faceTarget(firingTargetPos);
			}
			else
			{
				// Outside phases 1 and 2 the gun turns toward a point 10 units above itself,
				// giving a fixed rest heading.
				firingTargetPos.x = x;
				firingTargetPos.y = y + 10f;
				pathfindingComponent.faceTarget(firingTargetPos);
			}
		}
	}

	private void bringUpEnemy()
	{
		Color color = enemySprite.color;
		// Each call adds 0.015 alpha and 0.008 scale. At 60 calls over the one-second phase, the
		// sprite goes from alpha 0 and scale 0.5 to about 0.9 and 0.98, and phase 2 then snaps the
		// scale to 1.
		color.a += 0.015f;
		enemySprite.color = color;
		enemySprite.scale += 0.008f;
	}

	private void bringDownEnemy()
	{
		Color color = enemySprite.color;
		color.a -= 0.015f;
		enemySprite.color = color;
		enemySprite.scale -= 0.008f;
	}

	protected override void enemyAttack(int targetX, int targetY)
	{
		firingTargetPos.x = targetX;
		firingTargetPos.y = targetY;
		turretTimer += Time.deltaTime;
		if (turretTimer < 1f)
		{
			if (turretState != 0)
			{
				turretDoors.setFrameStartStop(0, 4);
				turretState = 0;
			}
		}
		else if (turretTimer < 2f)
		{
			if (turretState != 1)
			{
				setVisibility(true);
				turretDoors.setFrameStartStop(5, 5);
				turretState = 1;
				enemySprite.scale = 0.5f;
				enemySprite.color = new Color(1f, 1f, 1f, 0f);
			}
			bringUpEnemy();
		}
		else if (turretTimer < 4f)
		{
			if (turretState != 2)
			{
				lastFired = 0f;
				turretState = 2;
				enemySprite.scale = 1f;
			}
			// lastFired restarts at 0 on entering this phase and keeps its remainder after each
			// shot, so the two-second phase fires about eight bullets. Each bullet leaves from 10
			// units out along the current facing angle.
			lastFired += Time.deltaTime;
			if (lastFired > 0.25f)
			{
				lastFired -= 0.25f;
				Vector2 position = SRConstants.calculatePointOnCircle(10f, pathfindingComponent.targetFacingAngle, new Vector2(x, y));
				bulletManagerComponent.fire(position, Vector2.zero, 0f, 5f, 1f, true, firingTargetPos, 0f);
				FSoundManager.PlaySound("obnetix-enemy-shoot", 0.1f);
			}
		}
		else if (turretTimer < 5f)
		{
			if (turretState != 3)
			{
				turretState = 3;
			}
			bringDownEnemy();
		}
		else if (turretTimer < 6f)
		{
			if (turretState != 4)
			{
				setVisibility(false);
				turretDoors.setFrameStartStop(6, 10);
				turretState = 4;
			}
		}
		else if (turretTimer < 7f)
		{
			if (turretState != 5)
			{
				turretState = 5;
			}
		}
		else
		{
			turretTimer -= 7f;
			lastFired = 0f;
		}
	}

	private void setVisibility(bool visible)
	{
		if (visible)
		{
			// The activeSelf checks make repeated calls do nothing, and a destroyed turret is
			// never toggled.
			if (!physicsComponent3D.gameObject.activeSelf && !destroyed)
			{
				enemySprite.isVisible = true;
				physicsComponent3D.gameObject.SetActive(true);
			}
		}
		else if (physicsComponent3D.gameObject.activeSelf && !destroyed)
		{
			enemySprite.isVisible = false;
			physicsComponent3D.gameObject.SetActive(false);
			physicsComponent3D.StopPhysics();
		}
	}
}
