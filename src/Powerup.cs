/*
 * A collectible that picks a random PowerupType, shows its sprite and keeps its physics body
 * inactive until one of the activate methods runs. activatePowerupWithForce launches it with a
 * push and a particle trail, and keeps it on layer 17 until HandleUpdate moves it to layer 15. On
 * contact with the player ship it hides itself once; the player applies the effect, reading the
 * type from the body's name.
 */
using UnityEngine;

public class Powerup : FContainer {
	private PhysicsComponent3D physicsComponent3D;
	private PowerupType powerupType;
	private FSprite powerupSprite;
	private FParticleDefinition thrustParticleDef;
	private FParticleSystem thrustParticles = new FParticleSystem(20);
	
	private bool collected;
	private float timeCollectible;
	
	public Powerup(Vector2 position) : base() {
		// The integer Random.Range excludes its upper bound, so an enum index from 1 to the last
		// is chosen and index 0 never is. A value that matches no branch falls back to Health.
		powerupType = (PowerupType)UnityEngine.Random.Range(1, System.Enum.GetNames(typeof(PowerupType)).Length);
		
		if(powerupType == PowerupType.Health) {
			powerupSprite = new FSprite("obnetix-powerup-health");
		} else if(powerupType == PowerupType.Haste) {
			powerupSprite = new FSprite("obnetix-powerup-haste");
		} else if(powerupType == PowerupType.Damage) {
			powerupSprite = new FSprite("obnetix-powerup-damage");
		} else if(powerupType == PowerupType.Acceleration) {
			powerupSprite = new FSprite("obnetix-powerup-acceleration");
		} else if(powerupType == PowerupType.HackDefense) {
			powerupSprite = new FSprite("obnetix-powerup-hackDefense");
		} else if(powerupType == PowerupType.PhysicalDefense) {
			powerupSprite = new FSprite("obnetix-powerup-physicalDefense");
		} else if(powerupType == PowerupType.PickupRadius) {
			powerupSprite = new FSprite("obnetix-powerup-pickupRadius");
		} else {
			powerupType = PowerupType.Health;
			powerupSprite = new FSprite("obnetix-powerup-health");
		}
		
		powerupSprite.sortZ = 11f;
		AddChild(powerupSprite);
			
		// The box collider matches the sprite's size.
		setupPhysics(position, 0f, new Vector2(powerupSprite.width, powerupSprite.height));
	}
	
	/// <summary>
	/// Physics starts stopped and inactive. The GameObject name is set to the type's string because
	/// the player's collision handler parses it back.
	/// </summary>
	public void setupPhysics(Vector2 position, float rotation, Vector2 dimensions) {
		physicsComponent3D = PhysicsComponent3D.Create("powerupGO");
		physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		physicsComponent3D.AddRigidBody3D(0.5f, 1f);
		physicsComponent3D.AddBoxCollider3D(dimensions);
		physicsComponent3D.rigidbody.drag = 1f;
		physicsComponent3D.rigidbody.maxAngularVelocity = 1f;
		physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		
		physicsComponent3D.gameObject.layer = 15;
		physicsComponent3D.gameObject.tag = "powerup";
		physicsComponent3D.gameObject.name = powerupType.ToString();
		
		physicsComponent3D.StopPhysics();
		physicsComponent3D.gameObject.SetActive(false);
		
		physicsComponent3D.SignalOnCollisionEnter += HandleOnCollisionEnter;
	}

	/// <summary>
	/// Both overloads enable the GameObject before starting physics; the second also moves the body
	/// first.
	/// </summary>
	public void activatePowerup() {
		physicsComponent3D.gameObject.SetActive(true);
		physicsComponent3D.StartPhysics();
	}
	
	//overloaded
	public void activatePowerup(Vector2 position) {
		physicsComponent3D.SetPosition(position);
		
		physicsComponent3D.gameObject.SetActive(true);
		physicsComponent3D.StartPhysics();
	}
	
	public void activatePowerupWithForce(Vector2 targetPosition, float targetAngle, FContainer objectLayerContainer) {
		// Rotation is set before the push because the 1500 force acts along the body's local up,
		// so targetAngle sets the launch direction. Layer 17 holds for 0.75 seconds of
		// HandleUpdate before the body switches back to 15.
		physicsComponent3D.SetRotation(targetAngle);
		physicsComponent3D.SetPosition(targetPosition);
		physicsComponent3D.gameObject.layer = 17;
		physicsComponent3D.gameObject.SetActive(true);
		physicsComponent3D.StartPhysics();
		physicsComponent3D.rigidbody.AddRelativeForce(Vector3.up * 1500f);
		
		thrustParticles.sortZ = 7f;
		objectLayerContainer.AddChild(thrustParticles);
		
		timeCollectible = 0f;
		ListenForUpdate(HandleUpdate);
	}
	
	
	
	/// <summary>
	/// Uses the same reused-definition scheme as the player's exhaust, but each particle keeps one
	/// random gray from start to end and grows from 0.05 to 0.25.
	/// </summary>
	public void addThrustParticle() {
		if(thrustParticleDef == null) {
			thrustParticleDef = new FParticleDefinition("obnetix-particle");
			thrustParticleDef.lifetime = 0.5f;
			thrustParticleDef.startScale = 0.05f;
			thrustParticleDef.endScale = 0.25f;
			thrustParticleDef.delay = 0f;
			
			thrustParticleDef.startColor.r = 0f;
			thrustParticleDef.startColor.g = 0f;
			thrustParticleDef.startColor.b = 0f;
			thrustParticleDef.startColor.a = 1f;
			
			thrustParticleDef.endColor.r = 0f;
			thrustParticleDef.endColor.g = 0f;
			thrustParticleDef.endColor.b = 0f;
			thrustParticleDef.endColor.a = 1f;
			
		}
		
		thrustParticleDef.x = x;
		thrustParticleDef.y = y;
		thrustParticleDef.speedX = -0.0001f * physicsComponent3D.rigidbody.velocity.x
			+ UnityEngine.Random.Range(-25, 25);
		thrustParticleDef.speedY = -0.0001f * physicsComponent3D.rigidbody.velocity.y
			+ UnityEngine.Random.Range(-25, 25);
		
		float startColor = UnityEngine.Random.Range(0.5f, 1f);
		thrustParticleDef.startColor.r = startColor;
		thrustParticleDef.startColor.g = startColor;
		thrustParticleDef.startColor.b = startColor;
		
		thrustParticleDef.endColor.r = startColor;
		thrustParticleDef.endColor.g = startColor;
		thrustParticleDef.endColor.b = startColor;
		
		thrustParticles.AddParticle(thrustParticleDef);
	}
	
	/// <summary>
	/// The listener is removed after 0.75 seconds, and particles are added only while it runs, so
	/// the trail lasts about that long.
	/// </summary>
	public void HandleUpdate() {
		timeCollectible += Time.deltaTime;
		if(timeCollectible > 0.75f) {
			physicsComponent3D.gameObject.layer = 15;
			RemoveListenForUpdate();
		}
		
		addThrustParticle();
	}
	
	/// <summary>
	/// Contacts from anything other than the player ship are ignored. The collected flag stops a
	/// second sound and a second removal.
	/// </summary>
	private void collectPowerup(string gameObjectTag) {
		if(gameObjectTag == "playerShip" && !collected) {
			collected = true;	//so that it can only be collected once
			
			physicsComponent3D.gameObject.layer = 18;	//make it so nothing can collide with gameObject
			physicsComponent3D.gameObject.SetActive(false);
			powerupSprite.RemoveFromContainer();
			
			FSoundManager.PlaySound("obnetix-pickup", 0.25f);
		}
	}

	
	public void HandleOnCollisionEnter(Collision coll) {
		collectPowerup(coll.gameObject.tag);
	}
}
