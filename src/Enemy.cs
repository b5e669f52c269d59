using System;
using UnityEngine;

/// <summary>
/// Base enemy: a physics body that chases the player through pathfinding and fires circle bursts
/// once it is hostile. On death it spawns debris and a grease stain, and it may drop a power-up.
/// </summary>
public class Enemy : FContainer{	
	// - Components -
	public PhysicsComponent3D physicsComponent3D;
	public HealthComponent healthComponent;
	public ExplosionDebrisComponent explosionDebrisComponent;
	public BulletManagerComponent bulletManagerComponent;
	public PathfindingComponent pathfindingComponent;
	
	//
	protected GreaseStain greaseStain;
	
	private Powerup powerup;
	
	// - Properties -
	protected FContainer layerContainer;
	protected FParticleSystem globalParticles;
	
	// - Sprite
	public FSprite enemySprite;
	
	// -- Firing variables
	protected Vector2 firingTargetPos = new Vector2(0,0);
	protected float lastFired;
	
	protected float firingPatternRateIncrease;
	
	// -- States
	public bool destroyed = false;
	public bool isHostile;
	
	public Enemy (FContainer objectLayerContainer, FParticleSystem globalParticlesRef, Vector2 position, SRPathFinding globalPathFinding, string enemySpriteName, string enemyBulletSprite = "smashriot-enemy-bullet", float moveForce = 200, int numberOfGibs = 30)
	{
		layerContainer = objectLayerContainer;
		globalParticles = globalParticlesRef;
		
		// Fixed updates start now, but physics only starts at the end of the constructor.
		ListenForFixedUpdate(HandleFixedUpdate);
        
        // Set up the main enemy jellyfish sprite
		enemySprite = new FSprite(enemySpriteName);
		enemySprite.sortZ = 0;
		AddChild (enemySprite);
		
        // Sets enemy physics up
        setupPhysics(position, 0, enemySprite.width*0.5f);
		
		// Health
		healthComponent = HealthComponent.Create(physicsComponent3D.gameObject);
        // Subclasses override this default of 100 by calling SetMaxHealth again after the base
        // constructor.
        healthComponent.SetMaxHealth(100);
		
		// ExplosionDebrisComponent
		explosionDebrisComponent = ExplosionDebrisComponent.Create(physicsComponent3D.gameObject);
        explosionDebrisComponent.addDebrisSprite(enemySpriteName+"-gib");
        explosionDebrisComponent.init(objectLayerContainer, globalParticles, numberOfGibs, "smashriot-particle", 400, 1f, 1.5f, 1000);
		
		// Enemy's Bullets
		bulletManagerComponent = BulletManagerComponent.Create(physicsComponent3D.gameObject);
		bulletManagerComponent.init(objectLayerContainer, enemyBulletSprite, 12, 2f, 500, "enemyBullet", 9);
		
		// Grease Stain
		greaseStain = new GreaseStain(SRConstants.ENEMY_GREASE_COLOR, 50, 18);
		greaseStain.sortZ = 3;
		// The stain goes into the shared layer, not this container, so it stays behind after the
		// enemy is removed.
		objectLayerContainer.AddChild (greaseStain);
		
		// -- Spawn a powerup -- 
		spawnPowerup(objectLayerContainer);
		// -- End spawn powerup --
		
		// Get the pathfinding component set up
		pathfindingComponent = PathfindingComponent.Create(physicsComponent3D.gameObject);
		pathfindingComponent.init(position, physicsComponent3D.rigidbody, Vector3.right*moveForce, 5.0f, 1.0f, 75);
		pathfindingComponent.enablePathfinding(globalPathFinding);
		
		// Have to make the game object active before prime the fixed updates
		physicsComponent3D.gameObject.SetActive(true);
		physicsComponent3D.StartPhysics();
	    ListenForUpdate(HandleUpdate);
	}
	
	private void setupPhysics(Vector2 position, float rotation, float radius)
    {
		physicsComponent3D = PhysicsComponent3D.Create("enemyGO");
		physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
        physicsComponent3D.AddRigidBody3D(1000, 100);
        physicsComponent3D.AddSphereCollider3D(radius);

        physicsComponent3D.rigidbody.drag = 1;
        physicsComponent3D.rigidbody.maxAngularVelocity = 1;
        physicsComponent3D.rigidbody.freezeRotation = true;
        physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		// Layer 11 is the live-enemy layer; destroyEnemy moves the object to 18 to stop
		// collisions.
		physicsComponent3D.gameObject.layer = 11;
		physicsComponent3D.gameObject.tag = "enemy";

        physicsComponent3D.StopPhysics();
        physicsComponent3D.gameObject.SetActive(false);
        physicsComponent3D.SignalOnCollisionEnter += HandleOnCollisionEnter;
    }
	
	//
	// Powerup Activation code
	//
	
	// Setps up powerup object to activate
	private void spawnPowerup(FContainer objectLayerContainer)
	{
		// first setup the powerup object that we'll release at some point
		powerup = new Powerup(Vector2.zero);
		powerup.sortZ = 11;
		powerup.isVisible = false;
		objectLayerContainer.AddChild(powerup);		
	}
	
	// Releases a powerup, if the player gets lucky
	private void activatePowerup()
	{
		// Range(0, 100) returns an integer from 0 to 99, so the drop chance is 15 in 100.
		if (UnityEngine.Random.Range(0, 100) < 15)
		{
			powerup.activatePowerupWithForce(new Vector2(this.x, this.y), UnityEngine.Random.Range(0, 360), layerContainer);
			powerup.isVisible = true;
		}
	}
	
	// - Methods -
	//
	// Update
	//
	void HandleUpdate()
	{
		// Death needs hit points strictly below zero, and the destroyed flag makes the destroy
		// sequence run only once.
		if (healthComponent.hitPoints < 0 && !destroyed){
			destroyEnemy();
		}
		
		// Enemies only chase and fire while hurt, so an enemy stays passive until it takes damage.
		isHostile = healthComponent.isHurt;
	}
	
	//
	// HandleOnCollisionEnter
	//
	public virtual void HandleOnCollisionEnter(Collision coll)
	{
        if (coll.gameObject.CompareTag("playerShip")){
            // Zero damage still goes through ApplyDamage, which is where any hurt-state change
            // would come from.
            healthComponent.ApplyDamage(0);
			coll.transform.SendMessage("ApplyDamage", 5f, SendMessageOptions.DontRequireReceiver);
		}else if (!isHostile){
			// Debris only counts while the enemy is not yet hostile.
			if (coll.gameObject.CompareTag("debris"))
            {
                healthComponent.ApplyDamage(0);
            }
		}
	}
	
    // 
	// destroyEnemy
    // 
	protected virtual void destroyEnemy()
    {
		// Set a flag for destruction (used in update to hide this object)
		destroyed = true;
		
        // Change layers to ignore collisions
        physicsComponent3D.gameObject.layer = 18;
		// Hide the game object
        physicsComponent3D.gameObject.SetActive(false);
        
        // Add some camera shake
		SRCamera.Instance.addShake(1.5f, 10);	// (intensity, rate)
        
        // spawn a bunch of gibs flying out
		explosionDebrisComponent.activateExplosionDebris(new Vector2(this.x, this.y));
		
		// Hide and remove the enemy graphics
		enemySprite.RemoveFromContainer();
		
		// Position and show the grease stain
		greaseStain.x = this.x; 
		greaseStain.y = this.y;
		greaseStain.isVisible = true;
		
		// This part is for activating a power-up on enemy death
		activatePowerup();
			
		// Stops the enemy's pathfinding
		pathfindingComponent.disablePathfinding();
		
		FSoundManager.PlaySound("smashriot-explosion", 0.45f);
    }
    
    // Physics processing
    protected virtual void HandleFixedUpdate()
    {
		if (!destroyed && isHostile){
		    if (pathfindingComponent.performPathfinding){
		        pathfindingComponent.moveOnPath(Time.fixedDeltaTime, new Vector2(x, y), false);
			}else{
				// Still face the target, if no pathfinding
				pathfindingComponent.faceTarget(firingTargetPos);
			}			
        }
		
		// The fire rate rises by 0.0002 per physics step up to 0.18. That cuts the base 0.5 s
		// interval to 0.32 s after 900 steps, or about 18 s at 50 Hz.
		firingPatternRateIncrease += 0.0002f;
		
		if (firingPatternRateIncrease > 0.18f){
			firingPatternRateIncrease = 0.18f;
		}
    }
	
    // Per frame checks
    public void Update(float dt, int playerX, int playerY)
    {
		// The target is updated even for passive or destroyed enemies, so pathfinding always has
		// the player's current spot.
		pathfindingComponent.setTargetPosition(playerX, playerY);
		if (!destroyed && isHostile){
			enemyAttack (playerX, playerY);
		}
    }
	
	// This is a virtual function that will get overwritten in subclasses
	protected virtual void enemyAttack(int targetX, int targetY)
	{
		firingTargetPos.x = targetX;
		firingTargetPos.y = targetY;
		
		lastFired+= Time.deltaTime;
		// Subtracting the interval instead of resetting keeps the leftover time, so the fire
		// cadence does not drift with frame time.
		if (lastFired > 0.5f-firingPatternRateIncrease) {
            lastFired-= 0.5f-firingPatternRateIncrease;
            
            bulletManagerComponent.fireCirclePattern(new Vector2(x, y), 1, false, Vector2.zero, 0);
        }
	}
}
