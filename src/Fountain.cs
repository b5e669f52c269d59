/*
 * Places a fountain sprite with a solid box collider sized to the sprite, and on every update
 * sprays five particles from its position into the shared particle system.
 */
using System;
using UnityEngine;

public class Fountain : FContainer
{
	public PhysicsComponent3D physicsComponent3D;
	public FSprite fountainSprite;
	private FParticleDefinition fountainParticleDef;
	private FParticleSystem fountainParticles;

	public Fountain(FParticleSystem globalParticles, Vector2 position)
	{
		fountainParticles = globalParticles;
		fountainSprite = new FSprite("obnetix-fountain");
		fountainSprite.sortZ = 12f;
		AddChild(fountainSprite);
		setupPhysics(position, 0f, new Vector2(fountainSprite.width, fountainSprite.height));
		physicsComponent3D.gameObject.SetActive(true);
		physicsComponent3D.DisableNodeLink();
		ListenForUpdate(HandleUpdate);
	}

	public void setupPhysics(Vector2 position, float rotation, Vector2 dimensions)
	{
		physicsComponent3D = PhysicsComponent3D.Create("fountainGO");
		physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		physicsComponent3D.AddRigidBody3D(1f, 1000f);
		physicsComponent3D.AddBoxCollider3D(dimensions);
		physicsComponent3D.gameObject.layer = 8;
		physicsComponent3D.gameObject.tag = "terrain";
		// Continuous collision detection stops fast bodies from passing through the box between
		// physics steps.
		physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		physicsComponent3D.StopPhysics();
		physicsComponent3D.gameObject.SetActive(true);
	}

	public void HandleUpdate()
	{
		for (int i = 0; i < 5; i++)
		{
			addFountainParticle();
		}
	}

	public void addFountainParticle()
	{
		// One definition is reused for every particle; each call only moves it to the current
		// position and rerolls the tint and speed.
		if (fountainParticleDef == null)
		{
			fountainParticleDef = new FParticleDefinition("obnetix-particle");
			fountainParticleDef.lifetime = 0.5f;
			fountainParticleDef.x = x;
			fountainParticleDef.y = x;
			fountainParticleDef.startColor = Color.white;
			fountainParticleDef.endColor = Color.white;
			fountainParticleDef.startScale = 0.1f;
			fountainParticleDef.endScale = 0.01f;
			fountainParticleDef.speedX = 0f;
			fountainParticleDef.speedY = 0f;
			fountainParticleDef.delay = 0f;
		}
		fountainParticleDef.x = x;
		fountainParticleDef.y = y;
		// Red and green share a random value from 0.5 to 1 while blue stays at 1, so tints range
		// from light blue to white.
		float shade = UnityEngine.Random.Range(0.5f, 1f);
		fountainParticleDef.startColor.r = shade;
		fountainParticleDef.startColor.g = shade;
		// The two axes draw separate integer magnitudes from 0 to 74 and separate angles, so each
		// axis speed ranges from −74 to 74.
		fountainParticleDef.speedX = UnityEngine.Random.Range(0, 75) * Mathf.Sin(UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad);
		fountainParticleDef.speedY = UnityEngine.Random.Range(0, 75) * Mathf.Cos(UnityEngine.Random.Range(0, 360) * Mathf.Deg2Rad);
		fountainParticles.AddParticle(fountainParticleDef);
	}
}
