using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Fights and pickups through the physics world: the level's objects made as the map parser makes
/// them, on a layer on the stage, with the game's own collision table, driven frame by frame.
/// </summary>
public class PhysicsTests
{
	FContainer layer;
	FParticleSystem particles = new FParticleSystem(1000);
	// An open 20 by 10 tile map, as the Collision layer gives it.
	SRPathFinding grid = new SRPathFinding(new int[200], 20, 10);

	public PhysicsTests()
	{
		TestGame.BootEngineOnly();
		typeof(SRSpaceZooGame).GetMethod("setupCollisionLayers", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(RuntimeHelpers.GetUninitializedObject(typeof(SRSpaceZooGame)), null);
		// As the level's start does, so deaths can shake the camera.
		SRCamera.Instance.resetCamera();
		layer = new FContainer();
		Futile.stage.AddChild(layer);
		layer.AddChild(particles);
	}

	Player newPlayer()
	{
		Player player = new Player(layer, particles, new Vector2(40f, -80f), 1f);
		layer.AddChild(player);
		return player;
	}

	Enemy newEnemy(float x)
	{
		Enemy enemy = new EnemySentry(layer, particles, new Vector2(x, -80f), grid);
		layer.AddChild(enemy);
		return enemy;
	}

	static void frames(int count, System.Action each = null)
	{
		for (int i = 0; i < count; i++)
		{
			each?.Invoke();
			EngineLoop.RunFrame();
		}
	}

	[Fact]
	public void ShipFlownIntoAnAnimalCollectsItOnce()
	{
		Player player = newPlayer();
		Animal animal = new Animal(layer, particles, "obnetix-animal-one", new Vector2(80f, -80f), Color.white, grid);
		layer.AddChild(animal);
		player.healthComponent.ApplyDamage(20f);

		frames(90, player.fireForwardThruster);

		Assert.True(animal.destroyed);
		Assert.False(animal.physicsComponent3D.gameObject.activeSelf);
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, player.collectedAnimalList);
		Assert.Equal(35f, player.healthComponent.hitPoints);
	}

	[Theory]
	[InlineData(1, true)]
	[InlineData(0, false)]
	public void TouchingTheExitWinsOnlyWithTheTargetAnimal(int collected, bool victory)
	{
		Player player = newPlayer();
		player.collectedAnimalList[player.targetAnimalID] = collected;
		layer.AddChild(new SRTile(19, 72f, -80f));

		frames(90, player.fireForwardThruster);

		Assert.Equal(victory, player.isVictory);
		Assert.Equal(!victory, player.physicsComponent3D.gameObject.activeSelf);
	}

	[Fact]
	public void ShipBulletsHurtAnEnemyAndGoBackToThePool()
	{
		Player player = newPlayer();
		Enemy enemy = newEnemy(120f);
		player.setFireType(0);
		player.fire();
		Assert.Equal(348, player.bulletManagerComponent.bulletPool.Count);

		frames(30);

		Assert.Equal(90f, enemy.healthComponent.hitPoints);
		Assert.True(enemy.isHostile);
		Assert.Equal(350, player.bulletManagerComponent.bulletPool.Count);
	}

	[Fact]
	public void LaserHurtsTheFirstEnemyInItsPathOnly()
	{
		Player player = newPlayer();
		Enemy near = newEnemy(100f);
		Enemy far = newEnemy(160f);
		player.laserBeamOn = true;

		frames(6);

		Assert.True(near.healthComponent.hitPoints < 100f);
		Assert.Equal(100f, far.healthComponent.hitPoints);
	}

	[Fact]
	public void ExplodingEnemysDebrisBreaksABarrier()
	{
		Enemy enemy = newEnemy(100f);
		Barrier barrier = new Barrier(layer, particles, new Vector2(124f, -80f));
		layer.AddChild(barrier);
		frames(5);
		Assert.True(barrier.physicsComponent3D.gameObject.activeSelf);

		enemy.healthComponent.ApplyDamage(200f);
		frames(30);

		Assert.True(enemy.destroyed);
		Assert.True(barrier.healthComponent.hitPoints < 0f);
		Assert.False(barrier.physicsComponent3D.gameObject.activeSelf);
	}

	// At 60 only the collector reaches it; at 44 the hull touches it in the same step.
	[Theory]
	[InlineData(60f)]
	[InlineData(44f)]
	public void PowerupTouchedByTheCollectorBoostsTheShipOnce(float x)
	{
		Player player = newPlayer();
		player.objectCollectionComponent.setCollectorRadius(16f);
		// The first roll of a new power-up picks its type: seed the generator so that it is haste.
		int seed = 0;
		do { Random.InitState(++seed); } while (Random.Range(1, 8) != (int)PowerupType.Haste);
		Random.InitState(seed);
		Powerup powerup = new Powerup(new Vector2(x, -80f));
		powerup.activatePowerup();
		layer.AddChild(powerup);

		frames(30);

		Assert.Equal(1.1f, player.powerupHaste, 4);
		Assert.Null(GameObject.Find("Haste"));
	}

	[Fact]
	public void RammingAnEnemyHurtsTheShipOncePerTouch()
	{
		Player player = newPlayer();
		Enemy enemy = newEnemy(52f);
		frames(20);
		Assert.Equal(45f, player.healthComponent.hitPoints);

		player.physicsComponent3D.SetPosition(new Vector2(40f, 0f));
		frames(5);
		player.physicsComponent3D.SetPosition(new Vector2(enemy.x, enemy.y));
		frames(5);
		Assert.Equal(40f, player.healthComponent.hitPoints);
	}

	[Fact]
	public void EnemyBulletsPassThroughEnemies()
	{
		// Layers 12 and 11 are a pair the table ignores.
		Enemy shooter = newEnemy(40f);
		Enemy other = newEnemy(100f);
		shooter.bulletManagerComponent.fire(new Vector2(60f, -80f), new Vector2(500f, 0f), 0f, 5f);

		frames(30);

		Assert.Equal(100f, other.healthComponent.hitPoints);
		Bullet bullet = Assert.Single(shooter.bulletManagerComponent.bulletActiveList);
		Assert.True(bullet.x > 120f);
	}
}
