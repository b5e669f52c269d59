/*
 * Builds a breakable wall in one of three strengths that can start hidden and be switched on
 * later. The constructor picks the sprite name from barrierType and sizes a box collider from the
 * sprite. It sets health and debris from the same type and subscribes to per-frame updates.
 * HandleUpdate polls health and calls destroyBarrier once hit points drop below zero; the
 * destroyed flag limits that to a single run.
 */
using UnityEngine;

public class Barrier : FContainer
{
	
	//GOBJECTS
	public PhysicsComponent3D physicsComponent3D;
	public HealthComponent healthComponent;
	public ExplosionDebrisComponent explosionDebrisComponent;
	
	//VARIABLES
	public FSprite barrierSprite;
	private string barrierSpriteName;
	private bool destroyed;
	private bool activated = true;
	
	public Barrier(FContainer objectLayerContainer, FParticleSystem globalParticles, Vector2 position, int barrierType = 0, bool rotate = false, bool deactivated = false)
	{
		//VISUALS
		if (barrierType == 1)
		{
			this.barrierSpriteName = "smashriot-barrier-purple";
		}
		else if (barrierType == 2)
		{
			this.barrierSpriteName = "smashriot-barrier-uber";
		}		
		else
		{
			this.barrierSpriteName = "smashriot-barrier-blue";
		}
		
		this.barrierSprite = new FSprite(this.barrierSpriteName);
		this.barrierSprite.sortZ = 11f;
		this.AddChild(barrierSprite);
		
		//PHYSICS
		Vector2 physicsSize = new Vector2(this.barrierSprite.width, this.barrierSprite.height * 0.5f);

		float rot = 0.0f;
		
		if (rotate)
		{
			// rotate turns the body 90 degrees; otherwise it stays at 0.
			rot = 90.0f;
		}
		
		this.setupPhysics(position, rot, physicsSize);
		
		//HEALTHCOMPONENT
		this.healthComponent = HealthComponent.Create(this.physicsComponent3D.gameObject);
		
		// Health per type is purple 40, uber 10000 and blue 25. Destruction needs hit points below
		// zero.
		if (barrierType == 1)
		{
			this.healthComponent.SetMaxHealth(40f);
		}
		else if (barrierType == 2)
		{
			this.healthComponent.SetMaxHealth(10000f);
		}
		else
		{
			this.healthComponent.SetMaxHealth(25f);
		}
		
		//DEACTIVATED
		if (deactivated)
		{
			// A deactivated barrier has no live collider and no visible sprite until
			// activateBarrier is called.
			this.physicsComponent3D.gameObject.SetActive(false);
			this.barrierSprite.isVisible = false;
			this.activated = false;
		}
	
		//DEBRIS
		float debrisDamage = 1000.0f;
		
		if (barrierType == 2)
		{
			// Uber barriers pass 100000 to the debris init instead of 1000.
			debrisDamage = 100000.0f;
		}
		
		this.explosionDebrisComponent = ExplosionDebrisComponent.Create(this.physicsComponent3D.gameObject);
		this.explosionDebrisComponent.addDebrisSprite(this.barrierSpriteName + "-gib");
		this.explosionDebrisComponent.init(objectLayerContainer, globalParticles, 5, "smashriot-particle", 200f, 0.35f, 1.0f, debrisDamage);

		//UPDATE
		this.ListenForUpdate(this.HandleUpdate);
	}
	
	public void setupPhysics(Vector2 position, float rotation, Vector2 dimensions)
	{
		//INIT
		this.physicsComponent3D = PhysicsComponent3D.Create("barrierGO");
		this.physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		
		//RIGIDBODY
		this.physicsComponent3D.AddRigidBody3D(0.25f, 10.0f);
		
		//COLLIDER
		this.physicsComponent3D.AddBoxCollider3D(dimensions);
		this.physicsComponent3D.rigidbody.drag = 0.5f;
		
		//PERFORMANCE
		this.physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		
		//LAYER
		this.physicsComponent3D.gameObject.layer = 13;
		
		//TAG
		this.physicsComponent3D.gameObject.tag = "barrier";	
		
		//START IMMEDIATELY
		this.physicsComponent3D.StopPhysics();
		// The GameObject is left active with physics stopped; the constructor switches it off
		// afterwards when deactivated is true.
		this.physicsComponent3D.gameObject.SetActive(true);
	}
	
	public void HandleUpdate()
	{
		if (this.healthComponent.hitPoints < 0 && !this.destroyed)
		{
			this.destroyBarrier();
		}
	}
	
	public void activateBarrier()
	{
		// Guarded by activated, so repeated calls, or calls on a barrier that started active, do
		// nothing. A destroyed barrier that started active is never revived this way.
		if (!this.activated)
		{
			//COLLIDER
			this.physicsComponent3D.gameObject.SetActive(true);

			//VISUALS
			this.barrierSprite.isVisible = true;
			this.activated = true;
		}
	}
	
	private void destroyBarrier()
	{
		//DESTROYED FLAG
		this.destroyed = true;
		
		//UPDATE
		this.physicsComponent3D.gameObject.layer = 18;
		this.physicsComponent3D.gameObject.SetActive(false);
		
		//SHAKE
		SRCamera.Instance.addShake(0.2f, 2);
		
		//DEBRIS
		this.explosionDebrisComponent.activateExplosionDebris(new Vector2(this.x, this.y));
		
		//CLEANUP
		this.barrierSprite.RemoveFromContainer();
		
		//SOUND
		FSoundManager.PlaySound("smashriot-explosion", 0.1f);
	}
}
