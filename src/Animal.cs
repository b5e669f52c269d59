/*
 * Builds a collectible animal that wanders by pathfinding and ends either by being picked up or by
 * being destroyed. The constructor attaches sprite, physics body, health, gib debris, a grease
 * stain and a hidden powerup, and switches the body on only after every component is attached.
 * HandleFixedUpdate moves the animal each physics step until destroyed is set. Update polls health
 * and copies the hurt flag that the next fixed step passes to the pathfinder. Contact with the
 * player ship leads to collection; both end paths set destroyed, disable the body and detach the
 * sprites.
 */
using UnityEngine;
using System;

public class Animal : FContainer
{
	
	//GOBJECTS
	public PhysicsComponent3D physicsComponent3D;
	public HealthComponent healthComponent;
	public ExplosionDebrisComponent explosionDebrisComponent;
	
	//RESOURCES
	private PathfindingComponent pathfindingComponent;
	private GreaseStain greaseStain;
	private Powerup powerup;
	
	//VARIABLES
	public string animalType;
	public FSprite animalSprite;
	public FSprite capsuleSprite;
	public bool destroyed;
	public bool isHurt;
	public bool isAlive = true;
	/// <summary>
	/// Kept so that a collected animal can launch its powerup into the same layer it was built in.
	/// </summary>
	private FContainer layerContainer;
	
	public Animal(FContainer objectLayerContainer, FParticleSystem globalParticles, string newAnimalType, Vector2 position, Color greaseColor, SRPathFinding globalPathFinding)
	{
		//LISTENER
		this.layerContainer = objectLayerContainer;
		this.ListenForFixedUpdate(this.HandleFixedUpdate);
		
		//VARIABLE
		this.animalType = newAnimalType;
		
		//VISUALS
		this.animalSprite = new FSprite(this.animalType);
		this.animalSprite.sortZ = 12f;
		this.AddChild(this.animalSprite);
		
		//PHYSICS
		this.setupPhysics(position, 0f, this.animalSprite.width * 0.5f);
		
		//NAME
		this.physicsComponent3D.gameObject.name = newAnimalType;
		
		//HEALTH
		this.healthComponent = HealthComponent.Create(this.physicsComponent3D.gameObject);
		// Ten points, which putAnimalInCapsule can raise to 15. Destruction triggers only once hit
		// points fall below zero, not at exactly zero.
		this.healthComponent.SetMaxHealth(10f);
		
		//GIBS
		this.explosionDebrisComponent = ExplosionDebrisComponent.Create(this.physicsComponent3D.gameObject);
		// Gib sprite names are built from the animal type, e.g. type "cat" needs "cat-gib1"
		// through "cat-gib4" to exist.
		this.explosionDebrisComponent.addDebrisSprite(this.animalType + "-gib1");
		this.explosionDebrisComponent.addDebrisSprite(this.animalType + "-gib2");
		this.explosionDebrisComponent.addDebrisSprite(this.animalType + "-gib3");
		this.explosionDebrisComponent.addDebrisSprite(this.animalType + "-gib4");
		this.explosionDebrisComponent.init(objectLayerContainer, globalParticles, 30, "smashriot-particle", 300f, 0.75f, 0.5f, 1000f);		
		
		//GREASECLOUD
		this.greaseStain = new GreaseStain(greaseColor, 25, 12);
		this.greaseStain.sortZ = 3f;
		// The stain goes into the shared object layer, not this container, so it remains after the
		// animal's sprite is removed. destroyAnimal moves it to the death spot and shows it.
		objectLayerContainer.AddChild(this.greaseStain);
		
		//POWERUPS
		this.spawnPowerup(objectLayerContainer);
		
		//PATHFINDINGCOMPONENT
		this.pathfindingComponent = PathfindingComponent.Create(this.physicsComponent3D.gameObject);
		this.pathfindingComponent.init(position, this.physicsComponent3D.rigidbody, (Vector3.right * 100.0f), 4.0f, 3.0f, 35);
		this.pathfindingComponent.enableRandomTarget(75.0f);
		this.pathfindingComponent.enablePathfinding(globalPathFinding);

		//ACTIVATION
		this.physicsComponent3D.gameObject.SetActive(true);
		this.physicsComponent3D.StartPhysics();
	}
	
	public void setupPhysics(Vector2 position, float rotation, float radius)
	{
		//INIT
		this.physicsComponent3D = PhysicsComponent3D.Create("animalGO");
		this.physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		
		//RIGIDBODY
		this.physicsComponent3D.AddRigidBody3D(1000f, 100f);
		
		//COLLIDER
		this.physicsComponent3D.AddSphereCollider3D(radius);
		this.physicsComponent3D.rigidbody.drag = 1f;
		this.physicsComponent3D.rigidbody.maxAngularVelocity = 1.0f;
		this.physicsComponent3D.rigidbody.freezeRotation = true;
		
		//PERFORMANCE
		this.physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		
		//LAYER
		this.physicsComponent3D.gameObject.layer = 15;
		
		//TAG
		this.physicsComponent3D.gameObject.tag = "animal";	
		
		//START
		this.physicsComponent3D.StopPhysics();
		// The body starts stopped and inactive; the constructor re-enables it only after the
		// health, debris and pathfinding components are on the GameObject.
		this.physicsComponent3D.gameObject.SetActive(false);
		
		//COLLISION
		this.physicsComponent3D.SignalOnCollisionEnter += this.HandleOnCollisionEnter;
	}
	
	private void spawnPowerup(FContainer objectLayerContainer)
	{
		// Created once at the origin and hidden; activatePowerup later moves and shows it.
		this.powerup = new Powerup(Vector2.zero);
		this.powerup.sortZ = 11f;
		this.powerup.isVisible = false;
		objectLayerContainer.AddChild(this.powerup);
	}
	
	private void activatePowerup()
	{
		// Integer Range(0, 100) yields 0..99, so values 0..9 give a 10 in 100 drop chance. The
		// launch angle is likewise 0..359.
		if (UnityEngine.Random.Range(0, 100) < 10)
		{
			this.powerup.activatePowerupWithForce(new Vector2(this.x, this.y), UnityEngine.Random.Range(0, 360), this.layerContainer);
			this.powerup.isVisible = true;
		}
	}
	
	public void putAnimalInCapsule()
	{
		//VISUALS
		this.capsuleSprite = new FSprite("smashriot-animal-capsule");
		this.capsuleSprite.sortZ = 12f;
		this.AddChild(this.capsuleSprite);
		
		//HEALTH TOUGHER
		this.healthComponent.SetMaxHealth(15f);
	}
	
	public void HandleOnCollisionEnter(Collision coll)
    {
        // Touching the player collects the animal first. collectAnimal has already set destroyed,
        // so Update will not run destroyAnimal afterwards.
        if (coll.gameObject.CompareTag("playerShip"))
		{
			this.collectAnimal();
			this.healthComponent.ApplyDamage(0f);
        }
		
		//DESTROY THROUGH MOVEMENT
		if (coll.gameObject.CompareTag("debris"))
		{
			this.healthComponent.ApplyDamage(0f);
        }
    }
	
	private void destroyAnimal()
	{
		//DESTROYED FLAG
		this.destroyed = true;
		// Only this path clears isAlive; collectAnimal leaves it true.
		this.isAlive = false;
		
		//UPDATE
		this.physicsComponent3D.gameObject.layer = 18;
		// Moving the body to layer 18 and deactivating it takes the animal out of further
		// collisions.
		this.physicsComponent3D.gameObject.SetActive(false);
		
		//SHAKE
		SRCamera.Instance.addShake(1f, 6);

		//DEBRIS
		this.explosionDebrisComponent.activateExplosionDebris(new Vector2(this.x, this.y));
		
		
		//GREASE STAIN
		this.greaseStain.x = this.x;
		this.greaseStain.y = this.y;
		this.greaseStain.isVisible = true;
		
		//CLEANUP
		this.animalSprite.RemoveFromContainer();
		
		// capsuleSprite is set only by putAnimalInCapsule, so it is null for uncaptured animals.
		if (this.capsuleSprite != null)
		{
			this.capsuleSprite.RemoveFromContainer();		
		}
		
		FSoundManager.PlaySound("smashriot-explosion", 0.45f);
	}
	
	private void collectAnimal()
	{
		//DESTROYED FLAG
		this.destroyed = true;
		
		//UPDATE
		this.physicsComponent3D.gameObject.layer = 18;
		this.physicsComponent3D.gameObject.SetActive(false);
		
		//CLEANUP
		this.animalSprite.RemoveFromContainer();
		
		if (this.capsuleSprite != null)
		{
			this.capsuleSprite.RemoveFromContainer();		
		}
		
		//POWERUPS
		this.activatePowerup();
		
		FSoundManager.PlaySound("smashriot-pickup", 0.25f);
	}
	
	public void HandleFixedUpdate()
	{
		//MOVE
		if (!this.destroyed)
		{
			// isHurt is the value Update last copied from the health component.
			this.pathfindingComponent.moveOnPath(Time.fixedDeltaTime, new Vector2(this.x, this.y), this.isHurt);
		}
	}
	
	public void Update(float dt, int playerX, int playerY)
	{
		//DESTROY
		if (this.healthComponent.hitPoints < 0 && !this.destroyed)
		{
			this.destroyAnimal();
		}
		
		//ANIMATION
		this.isHurt = this.healthComponent.isHurt;
	}
}
