/*
 * Implements a breakable physics fragment that waits off-screen until activateDebris flings it
 * from a point at a given angle. The constructor builds the sprite, a stopped inactive sphere
 * body, a health component and a collision subscription. HandleUpdate polls health every frame and
 * runs destroyDebris once hit points fall below zero. Destruction disables the body, removes the
 * sprite and sprays a ring of particles into the shared particle system. While flying, the
 * fragment damages any barrier it hits.
 */
using System;
using UnityEngine;

public class Debris : FContainer 
{
	//GOBJECTS
	public PhysicsComponent3D physicsComponent3D;
	public HealthComponent healthComponent;
	
	//VISUALS
	public FSprite debrisSprite;
	
	//VARIABLES
	private bool destroyed;	
	
	//GLOBAL
	private FParticleSystem globalParticles;
	private FParticleDefinition explosionParticle;
	
	//DAMAGE
	private float debrisDamage = 1000.0f;
		
	public Debris(FParticleSystem globalParticlesRef, string debrisSpriteName, float debrisHP = 1.5f, float newDebrisDamage = 1000.0f, string debrisTag = "debris")
	{
		this.sortZ = 11f;
		this.globalParticles = globalParticlesRef;
		this.debrisDamage = newDebrisDamage;
		
		//VISUALS
		this.debrisSprite = new FSprite(debrisSpriteName);
		this.debrisSprite.sortZ = 11f;
		this.AddChild(debrisSprite);
		
		//PHYSICS
		this.setupPhysics(new Vector2(-80000f, -80000f), 0.0f, this.debrisSprite.width * 0.25f, debrisTag);
		
		this.healthComponent = HealthComponent.Create(this.physicsComponent3D.gameObject);
		// Defaults to 1.5 hit points; destruction needs them below zero.
		this.healthComponent.SetMaxHealth(debrisHP);
		this.healthComponent.hurtSound = false;
		
		//COLLISION
		this.physicsComponent3D.SignalOnCollisionEnter += this.HandleOnCollisionEnter;
		
		//UPDATE
		ListenForUpdate(HandleUpdate);
	}
	
	public void setupPhysics(Vector2 position, float rotation, float radius, string debrisTag)
	{
		//INIT
		this.physicsComponent3D = PhysicsComponent3D.Create("debrisGO");
		this.physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		
		//RIGIDBODY
		this.physicsComponent3D.AddRigidBody3D(0.25f, 10f);
		
		//COLLIDER
		this.physicsComponent3D.AddSphereCollider3D(radius);
		this.physicsComponent3D.rigidbody.drag = 0.5f;
		
		//PERFORMANCE
		this.physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		
		//LAYER
		this.physicsComponent3D.gameObject.layer = 14;
		
		//TAG
		this.physicsComponent3D.gameObject.tag = debrisTag;	
		
		//START DEACTIVATED
		this.physicsComponent3D.StopPhysics();
		this.physicsComponent3D.gameObject.SetActive(false);
	}
	
	//UPDATE
	public void HandleUpdate()
	{
		if (this.healthComponent.hitPoints < 0 && !this.destroyed)
		{
			this.destroyDebris();
        }
	}
	
	private void destroyDebris()
	{
		//DESTROYED FLAG
		this.destroyed = true;

		// Layer 18 and deactivation take the fragment out of collisions before the cloud is shown.
		this.physicsComponent3D.gameObject.layer = 18;
		this.physicsComponent3D.gameObject.SetActive(false);
		this.debrisSprite.RemoveFromContainer();

		//SHOW DEBRIS CLOUD
		this.showDebrisCloud();
		
		//SOUND
		FSoundManager.PlaySound("smashriot-debris", 0.05f);
	}
	
	public void showDebrisCloud()
	{
		//CLOUD
		for (int i = 0; i < 360; i += 36)
		{
			// The definition is created once and reused; its fields are overwritten before each
			// AddParticle call.
			if (this.explosionParticle == null)
			{
				this.explosionParticle = new FParticleDefinition("smashriot-particle");
				this.explosionParticle.lifetime = 0.5f;
				this.explosionParticle.endColor = Color.white;
				this.explosionParticle.startScale = 0.2f;
				this.explosionParticle.endScale = 0f;
			}
			
			// Integer Range(-5, 5) gives offsets from -5 to 4.
			this.explosionParticle.x = this.x + UnityEngine.Random.Range(-5, 5);
			this.explosionParticle.y = this.y + UnityEngine.Random.Range(-5, 5);
			// Speed magnitude is 0 to 19 scaled by the sprite scale, pointed along angle i with
			// sine on x.
			this.explosionParticle.speedX = (float)(UnityEngine.Random.Range(0, 20) * this.debrisSprite.scale * Math.Sin(i * Mathf.Deg2Rad));
			this.explosionParticle.speedY = (float)(UnityEngine.Random.Range(0, 20) * this.debrisSprite.scale * Math.Cos(i * Mathf.Deg2Rad));
			// Delays of 0 to 0.09 s stagger the particles.
			this.explosionParticle.delay = UnityEngine.Random.Range(0, 10) * 0.01f;
			
			//SHOW
			this.globalParticles.AddParticle(this.explosionParticle);
		}
	}
	
	public void activateDebris(Vector2 position, float angle)
	{
		//ROTATION + POSITION
		this.physicsComponent3D.SetRotation(UnityEngine.Random.Range(0, 359));
		this.physicsComponent3D.SetPosition(position);
		this.physicsComponent3D.StartPhysics();		
		this.physicsComponent3D.gameObject.SetActive(true);
		
		//DIRECTION
		float debrisForceX = (float)((UnityEngine.Random.Range(0, 1000) * Math.Sin(angle * Mathf.Deg2Rad)));
		float debrisForceY = (float)((UnityEngine.Random.Range(0, 1000) * Math.Cos(angle * Mathf.Deg2Rad)));
		
		//ADD FORCES
		this.physicsComponent3D.AddForce(new Vector2(debrisForceX, debrisForceY), ForceMode.Acceleration);
		this.physicsComponent3D.rigidbody.AddTorque(1000f, 0f, 0f);
	}
	
	
    public void HandleOnCollisionEnter(Collision coll)
    {
        // Only barriers receive damage; contacts with anything else have no effect here.
        if (coll.gameObject.CompareTag("barrier"))
		{
			//HURT OTHER OBJECTS
			coll.transform.SendMessage("ApplyDamage", this.debrisDamage, SendMessageOptions.DontRequireReceiver);
        }
    }
}
