/*
 * Drives the player ship: a Futile container whose sprites follow a Unity rigid body built in
 * setupPhysics, with health, movement, collection, debris and bullet components attached to that
 * body's GameObject. Input code calls the thruster, facing and fire methods, and the game loop
 * calls Update with a delta. HandleFixedUpdate caps speed, applies the movement debuff and runs
 * the laser raycast on each physics step. Collisions arrive in HandleOnCollisionEnter, which
 * applies powerups, counts collected animals and completes the mission at the victory zone.
 * Powerup stats are loaded from save data at construction and written back, capped by mission
 * number, on victory.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : FContainer {
	private FSprite playerShip = new FSprite("obnetix-player-ship");
	private FParticleSystem thrustParticles = new FParticleSystem(200);
	
	public PhysicsComponent3D physicsComponent3D;
	public HealthComponent healthComponent;
	public ExplosionDebrisComponent explosionDebrisComponent;
	public BulletManagerComponent bulletManagerComponent;
	public ObjectCollectionComponent objectCollectionComponent;
	public MovementComponent movementComponent;
	
	private GreaseStain greaseStain;
	
	private FContainer layerContainer;
	private FParticleDefinition thrustParticleDef;
	private FParticleSystem globalParticles;
	
	private FSprite laserSprite = new FSprite("obnetix-player-beam");
	/// <summary>
	/// Points per physics unit divided by the beam sprite's width, so multiplying a distance in
	/// physics units by it gives the scaleX that stretches the beam to that length.
	/// </summary>
	private float laserBeamScaler = 1f;
	private FParticleDefinition laserParticleDef;
	
	/// <summary>
	/// Heading in degrees, set by faceFromVelocity and used for bullet direction, thrust particle
	/// placement and the laser ray.
	/// </summary>
	private float currentAngle;
	public bool laserBeamOn;
	
	public bool destroyed;
	public int targetAnimalID;
	/// <summary>
	/// Counts per animal kind, indexed 0 to 5 by incrementCollectedAnimal; the constructor fills
	/// six zeros so those indexes and the targetAnimalID lookup in checkForVictory are valid.
	/// </summary>
	public List<int> collectedAnimalList = new List<int>(6);
	public bool isVictory;
	
	/// <summary>
	/// Selects the fire pattern; setFireType keeps it in 0 to 5, and 0 and 1 share a branch in
	/// fire.
	/// </summary>
	private int weaponType = 2;
	
	/// <summary>
	/// Seconds left before fire may shoot again, counted down to zero by tickBullets.
	/// </summary>
	private float lastFired;
	
	/// <summary>
	/// True: thrusters push along world axes; false: along the ship's own axes.
	/// </summary>
	public bool useAbsolute;
	
	private FSprite movementTutorialSprite;
	private Color movementTutorialColor = new Color(1f, 1f, 1f, 1f);
	private float tutorialTimer;
	
	//powerup modifiers
	public int missionNumber;
	/// <summary>
	/// Scales every pickup's effect in handlePowerup and the animal heal; for example 2 makes a
	/// haste pickup add 0.2 instead of 0.1.
	/// </summary>
	private float powerupModifier = 1f;
	
	public float powerupHaste = 1f;
	public float powerupDamage = 1f;
	public float powerupAcceleration = 1f;
	public float powerupHackDefense = 1f;
	
	//environmental modifiers
	private float debuffMovement = 1f;
	
	/// <summary>
	/// The ship sprite is placed half its width to the right of position, while the rigid body
	/// starts at position itself. The components must be created before loadPowerups runs, because
	/// it writes into the health and collection components.
	/// </summary>
	public Player(FContainer objectLayerContainer, FParticleSystem globalParticlesRef, Vector2 position, float newPowerupModifier, bool tutorialEnabled = false) : base() {		
		layerContainer = objectLayerContainer;
		globalParticles = globalParticlesRef;
		
		powerupModifier = newPowerupModifier;
		
		laserSprite.SetAnchor(0f, 0.5f);
		laserSprite.x = 6f;
		laserSprite.sortZ = 0f;
		laserBeamScaler = FPhysics.METERS_TO_POINTS / laserSprite.width;
		AddChild(laserSprite);
				
		playerShip.sortZ = 1f;
		SetPosition(position.x + playerShip.width * 0.5f, position.y);
		AddChild(playerShip);
		
		useAbsolute = !SRPlayerSaveData.getPreferenceBool("preferenceRelativeControls");
		
		currentAngle = 0;
		
		for(int i = 0; i < 6; i++) {
			collectedAnimalList.Add(0);
		}
		
		thrustParticles.sortZ = 7f;
		layerContainer.AddChild(thrustParticles);
		
		// The hull collider radius is 0.3 of the sprite width, while the collector sphere below
		// uses 0.5.
		setupPhysics(position, 0f, playerShip.width * 0.3f);
		movementComponent = MovementComponent.Create(physicsComponent3D.gameObject);
		objectCollectionComponent = ObjectCollectionComponent.Create(physicsComponent3D.gameObject);
		objectCollectionComponent.AddSphereCollector(playerShip.width * 0.5f);
		// The same handler is also attached to the rigid body's signal in setupPhysics, so both
		// sources route into HandleOnCollisionEnter.
		objectCollectionComponent.SignalOnCollisionEnter += HandleOnCollisionEnter;
		
		healthComponent = HealthComponent.Create(physicsComponent3D.gameObject);
		healthComponent.SetMaxHealth(50.0f);
		
		explosionDebrisComponent = ExplosionDebrisComponent.Create(physicsComponent3D.gameObject);
		explosionDebrisComponent.addDebrisSprite("obnetix-player-gib");
		explosionDebrisComponent.init(objectLayerContainer, globalParticles, 30, "obnetix-particle", 400f, 1f, 6f, 1000f);
		
		bulletManagerComponent = BulletManagerComponent.Create(physicsComponent3D.gameObject);
		bulletManagerComponent.init (objectLayerContainer, "obnetix-player-bullet", 10, 2f, 850f, "playerBullet", 6);
		bulletManagerComponent.enableBulletTrails(2);
		
		greaseStain = new GreaseStain(SRConstants.PLAYER_GREASE_COLOR, 100, 25);
		greaseStain.sortZ = 3f;
		objectLayerContainer.AddChild(greaseStain);
		
		loadPowerups();
		
		ListenForFixedUpdate(HandleFixedUpdate);
	}
	
	/// <summary>
	/// Rotation is frozen so physics does not spin the body and heading comes from
	/// faceFromVelocity; continuous detection suits the fast ship, and the "playerShip" tag is what
	/// Powerup.collectPowerup checks.
	/// </summary>
	public void setupPhysics(Vector2 position, float rotation, float radius) {
		physicsComponent3D = PhysicsComponent3D.Create("playerGO");
		physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		physicsComponent3D.AddRigidBody3D(1000f, 100f);
		physicsComponent3D.AddSphereCollider3D(radius);
		physicsComponent3D.rigidbody.drag = 1.25f;
		physicsComponent3D.rigidbody.maxAngularVelocity = 1f;	
		physicsComponent3D.rigidbody.freezeRotation = true;
		physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		
		physicsComponent3D.gameObject.layer = 9;
		physicsComponent3D.gameObject.tag = "playerShip";
		
		physicsComponent3D.StartPhysics();
		physicsComponent3D.gameObject.SetActive(true);	//activates the gameObject
		
		physicsComponent3D.SignalOnCollisionEnter += HandleOnCollisionEnter;
	}
	
	/// <summary>
	/// A joystick preference forces absolute controls regardless of the relative-controls
	/// preference, and the tutorial sprite chosen matches the resulting mode.
	/// </summary>
	public void setPlayerControls(bool tutorialEnabled) {
		if(SRPlayerSaveData.getPreferenceBool("preferenceUseJoystick")) {
			useAbsolute = true;
		} else {
			useAbsolute = !SRPlayerSaveData.getPreferenceBool("preferenceRelativeControls");
		}
		
		if(tutorialEnabled) {
			if(useAbsolute) {
				movementTutorialSprite = new FSprite("obnetix-tutorial-movement-abs");
			} else {
				movementTutorialSprite = new FSprite("obnetix-tutorial-movement-rel");
			}
			movementTutorialSprite.sortZ = 2f;
			movementTutorialSprite.SetPosition(playerShip.x, playerShip.y);
			AddChild(movementTutorialSprite);
		}
	}
	
	/// <summary>
	/// The cap rises with missionNumber: cap = min + missionNumber * 0.25 * (max - min). With
	/// mission 2 and haste's range 1 to 3 the cap is 2; a current 1.8 is saved as is, while 2.4
	/// saves 2 only if the stored value is at most 2, otherwise the stored value stays.
	/// </summary>
	public void savePowerupAndCapCheck(int powerupID, float currentValue, float minValue, float maxValue) {
		float savedValue = 0f;
		float capUpdate = missionNumber * 0.25f;

		savedValue = minValue + (capUpdate * (maxValue - minValue));

		if(currentValue <= savedValue) {
			SRPlayerSaveData.setPowerupValue(powerupID, currentValue);
		} else if(SRPlayerSaveData.getPowerupValue(powerupID) <= savedValue) {
			SRPlayerSaveData.setPowerupValue(powerupID, savedValue);
		}
	}
	
	/// <summary>
	/// Each stat's min and max feed the cap formula; pickup radius uses the collector's current
	/// radius and a range of 8 to 26. Save data is written once, after all six values are set.
	/// </summary>
	public void savePowerups() {
		savePowerupAndCapCheck((int)PowerupType.Haste, powerupHaste, 1f, 3f);
		savePowerupAndCapCheck((int)PowerupType.Damage, powerupDamage, 1f, 4f);
		savePowerupAndCapCheck((int)PowerupType.Acceleration, powerupAcceleration, 1f, 1.50f);
		
		savePowerupAndCapCheck((int)PowerupType.PhysicalDefense, healthComponent.damageReduction, 1f, 5f);
		savePowerupAndCapCheck((int)PowerupType.HackDefense, powerupHackDefense, 1f, 3f);
		
		savePowerupAndCapCheck((int)PowerupType.PickupRadius, objectCollectionComponent.getCollectorRadius(), 8f, 26f);
		
		SRPlayerSaveData.savePlayerData();
	}
	
	/// <summary>
	/// Reads stored values directly with no range check.
	/// </summary>
	public void loadPowerups() {
		powerupHaste = SRPlayerSaveData.getPowerupValue((int)PowerupType.Haste);
		powerupDamage = SRPlayerSaveData.getPowerupValue((int)PowerupType.Damage);
		powerupAcceleration = SRPlayerSaveData.getPowerupValue((int)PowerupType.Acceleration);
		
		healthComponent.damageReduction = SRPlayerSaveData.getPowerupValue((int)PowerupType.PhysicalDefense);
		powerupHackDefense = SRPlayerSaveData.getPowerupValue((int)PowerupType.HackDefense);
		
		objectCollectionComponent.setCollectorRadius(SRPlayerSaveData.getPowerupValue((int)PowerupType.PickupRadius));
	}
	
	/// <summary>
	/// Destruction triggers once, when hit points drop strictly below zero, guarded by destroyed.
	/// </summary>
	public void Update(float dt) {
		tickBullets (dt);
		
		if(healthComponent.hitPoints < 0f && !destroyed) {
			destroyPlayer();
		}
		
		if(laserBeamOn && !destroyed) {
			// The beam sound plays only on the frame the beam turns from hidden to visible, not on
			// every frame it is on.
			if(!laserSprite.isVisible) {
				FSoundManager.PlaySound("obnetix-laserbeam", 0.35f);
			}
			laserSprite.isVisible = true;
		} else {
			laserSprite.isVisible = false;
		}
		
		tutorialTimer += dt;
		// After 10 seconds the tutorial fades by 0.05 alpha per Update call, so it is hidden after
		// 20 calls.
		if(movementTutorialSprite != null && tutorialTimer > 10f) {
			movementTutorialColor.a -= 0.05f;
			if(movementTutorialColor.a <= 0f) {
				movementTutorialColor.a = 0f;
				movementTutorialSprite.isVisible = false;
			}
			movementTutorialSprite.color = movementTutorialColor;
		}
	}
	
	/// <summary>
	/// The speed cap runs first; then the movement debuff multiplies velocity on each step, so a
	/// debuff of 0.9 keeps removing 10% per step while it lasts and 1 leaves velocity unchanged.
	/// </summary>
	private void HandleFixedUpdate() {
		//cap velocity
		capVelocity();
		
		// In absolute mode the tutorial sprite turns with the ship's z rotation.
		if(movementTutorialSprite != null && useAbsolute) {
			movementTutorialSprite.rotation = physicsComponent3D.rigidbody.rotation.eulerAngles.z;
		}
		
		debuffMovement = movementComponent.debuffMovement;	
		physicsComponent3D.rigidbody.velocity *= debuffMovement;
		
		if(laserBeamOn && !destroyed) {
			laserRaycast();
		}
	}
	
	/// <summary>
	/// A squared speed above 1250 (a speed of about 35.4) is scaled by 0.599 in one step; a speed
	/// of 40 becomes about 24.
	/// </summary>
	private void capVelocity() {
		if(physicsComponent3D.rigidbody.velocity.sqrMagnitude > 1250f) {
			physicsComponent3D.rigidbody.velocity *= 0.599f;
		}
	}
	
	/// <summary>
	/// Squared speed as a fraction of the cap threshold: 1 at the cap, 0.25 at half the cap speed.
	/// </summary>
	public float getVelocityMagnitude() {
		return physicsComponent3D.rigidbody.velocity.sqrMagnitude / 1250f;
	}
	
	public void tickBullets(float dt) {
		// Counts the fire cooldown down and clamps it at zero.
		lastFired -= dt;
		if(lastFired <= 0) {
			lastFired = 0;	
		}
	}
	
	/// <summary>
	/// Reuses one particle definition, created on the first call with white colors, and overwrites
	/// its position, speed and shade before each AddParticle.
	/// </summary>
	public void addThrustParticle(float angleOffset) {
		if(thrustParticleDef == null) {
			thrustParticleDef = new FParticleDefinition("obnetix-particle");
			thrustParticleDef.lifetime = 1.0f;
			thrustParticleDef.startScale = 0.2f;
			thrustParticleDef.endScale = 0.05f;
			thrustParticleDef.delay = 0f;
			
			thrustParticleDef.startColor.r = 1f;
			thrustParticleDef.startColor.g = 1f;
			thrustParticleDef.startColor.b = 1f;
			thrustParticleDef.startColor.a = 1f;
			
			thrustParticleDef.endColor.r = 1f;
			thrustParticleDef.endColor.g = 1f;
			thrustParticleDef.endColor.b = 1f;
			thrustParticleDef.endColor.a = 1f;
		}
		
		// Passes radius -4 from the ship's centre and angleOffset, which fireThruster sets to the
		// current heading.
		Vector2 newPos = SRConstants.calculatePointOnCircle(-4f, angleOffset, new Vector2(x, y));
		thrustParticleDef.x = newPos.x;
		thrustParticleDef.y = newPos.y;
		// Speed is a tiny reversed fraction of the ship's velocity plus a random whole number from
		// -25 to 24 on each axis.
		thrustParticleDef.speedX = -0.0001f * physicsComponent3D.rigidbody.velocity.x
			+ UnityEngine.Random.Range(-25, 25);
		thrustParticleDef.speedY = -0.0001f * physicsComponent3D.rigidbody.velocity.y
			+ UnityEngine.Random.Range(-25, 25);
		
		// A start gray of 0.5 to 1 fades to an end gray of 0.25 to 0.75.
		float shade = UnityEngine.Random.Range(0.5f, 1f);
		thrustParticleDef.startColor.r = shade;
		thrustParticleDef.startColor.g = shade;
		thrustParticleDef.startColor.b = shade;
		
		shade = UnityEngine.Random.Range(0.25f, 0.75f);
		thrustParticleDef.endColor.r = shade;
		thrustParticleDef.endColor.g = shade;
		thrustParticleDef.endColor.b = shade;
		
		thrustParticles.AddParticle(thrustParticleDef);
	}
	
	//rotates the player based upon the tilt. Z-axis is the camera towards the screen.
	public void faceFromVelocity(Vector3 facingVector) {
		// A vector with zero x and y keeps the previous heading instead of letting Atan2(0, 0) set
		// it to 0. Input (0, 1) gives 90 degrees, so the ship's local right points up.
		if(!destroyed) {
			
			if(facingVector.x != 0 || facingVector.y != 0) {
				float newAngle = Mathf.Atan2(facingVector.y, facingVector.x) * Mathf.Rad2Deg;
				currentAngle = newAngle;
				
				physicsComponent3D.rigidbody.transform.eulerAngles = new Vector3 (0f, 0f, newAngle);
			}
				
		}
	}
	
	/// <summary>
	/// Each direction maps to a world axis in absolute mode and to a ship axis in relative mode,
	/// where local right is the nose: forward is local right, rear local left, left local up and
	/// right local down.
	/// </summary>
	public void fireRightThruster() {
		if(!destroyed) {
			if(useAbsolute) {
				fireThruster(Vector3.right, true);
			} else {
				fireThruster(Vector3.down, false);
			}
		}
	}
	
	public void fireLeftThruster() {
		if(!destroyed) {
			if(useAbsolute) {
				fireThruster(Vector3.left, true);
			} else {
				fireThruster(Vector3.up, false);
			}
		}
	}
	
	public void fireRearThruster() {
		if(!destroyed) {
			if(useAbsolute) {
				fireThruster(Vector3.down, true);
			} else {
				fireThruster(Vector3.left, false);
			}
		}
	}
	
	public void fireForwardThruster() {
		if(!destroyed) {
			if(useAbsolute) {
				fireThruster(Vector3.up, true);
			} else {
				fireThruster(Vector3.right, false);
			}
		}
	}
	
	/// <summary>
	/// Each axis is clamped to -1..1, then scaled by powerupAcceleration and 2500: input (0.5, 2)
	/// with acceleration 1.2 becomes (0.6, 1.2) and a force of (1500, 3000). z is not clamped. Five
	/// exhaust particles are emitted per call.
	/// </summary>
	public void fireThruster(Vector3 thrustVector, bool absoluteForce) {
		if(!destroyed) {
			if(thrustVector.y > 1) {
				thrustVector.y = 1f;
			} else if(thrustVector.y < -1) {
				thrustVector.y = -1f;	
			}
			
			if(thrustVector.x > 1) {
				thrustVector.x = 1f;
			} else if(thrustVector.x < -1) {
				thrustVector.x = -1f;
			}
			
			thrustVector *= powerupAcceleration;
			
			if(absoluteForce) {
				physicsComponent3D.rigidbody.AddForce(thrustVector * 2500f);
			} else {
				physicsComponent3D.rigidbody.AddRelativeForce(thrustVector * 2500f);
			}
			
			for(int i = 0; i < 5; i++) {
				addThrustParticle (currentAngle);
			}
		}
	}
	
	//since we need to scale the Futile workspace to camera, we need to modify the player offset to match
	public Vector2 scaleCursorPosition() {
		// camScaler is 0 at an orthographic size of 180, which leaves the stage mouse position
		// unchanged; at size 90 it is 1, and the mouse's world point is subtracted once.
		float camScaler = 180.0f / Futile.instance.camera.orthographicSize - 1f;
		Vector2 mouseCamMove = Futile.stage.GetLocalMousePosition() - camScaler * (Vector2)Futile.instance.camera.ScreenToWorldPoint(Input.mousePosition);
		
		return mouseCamMove;
	}
	
	/// <summary>
	/// Out-of-range types clamp to the nearest end, so -3 gives 0 and 9 gives 5.
	/// </summary>
	public void setFireType(int fireType) {
		weaponType = fireType;	
		if(weaponType < 0) {
			weaponType = 0;
		} else if(weaponType > 5) {
			weaponType = 5;	
		}
	}
	
	/// <summary>
	/// Shots are gated by lastFired, and each pattern sets its own cooldown divided by
	/// powerupHaste; pattern 2 with haste 1.25 waits 0.2 / 1.25 = 0.16 seconds. The cursor offset
	/// goes to the bullet manager with each shot.
	/// </summary>
	public void fire() {
		if(lastFired <= 0 && !destroyed) {
			Vector2 mouseCamMove = scaleCursorPosition();
			
			if(weaponType <= 1) {
				// Twin bullets travel at 850 along the heading, starting 0.75 ship widths out at
				// 25 degrees either side of the nose; this branch and the next differ only in the
				// boolean passed to fire and in the cooldown.
				Vector2 fireVelocity = new Vector2(850f * Mathf.Cos(currentAngle * Mathf.Deg2Rad), 850f * Mathf.Sin(currentAngle * Mathf.Deg2Rad));
				Vector2 firePoint1 = SRConstants.calculatePointOnCircle(playerShip.width * 0.75f, 25f + currentAngle, new Vector2(x, y));
				Vector2 firePoint2 = SRConstants.calculatePointOnCircle(playerShip.width * 0.75f, -25f + currentAngle, new Vector2(x, y));
				
				bulletManagerComponent.fire(firePoint1, fireVelocity, 0f, 5f, 1f, false, mouseCamMove, 0f);
				bulletManagerComponent.fire(firePoint2, fireVelocity, 0f, 5f, 1f, false, mouseCamMove, 0f);
				
				lastFired = 0.15f / powerupHaste;
			} else if(weaponType == 2) {
				Vector2 fireVelocity = new Vector2(850f * Mathf.Cos(currentAngle * Mathf.Deg2Rad), 850f * Mathf.Sin(currentAngle * Mathf.Deg2Rad));
				Vector2 firePoint1 = SRConstants.calculatePointOnCircle(playerShip.width * 0.75f, 25f + currentAngle, new Vector2(x, y));
				Vector2 firePoint2 = SRConstants.calculatePointOnCircle(playerShip.width * 0.75f, -25f + currentAngle, new Vector2(x, y));
				
				bulletManagerComponent.fire(firePoint1, fireVelocity, 0f, 5f, 1f, true, mouseCamMove, 0f);
				bulletManagerComponent.fire(firePoint2, fireVelocity, 0f, 5f, 1f, true, mouseCamMove, 0f);
				
				lastFired = 0.2f / powerupHaste;
			} else if(weaponType == 3) {
				// Patterns 3 to 5 use the bullet manager's circle and drunken patterns, centred on
				// the ship.
				bulletManagerComponent.fireCirclePattern(new Vector2(x, y), 5f, false, mouseCamMove, 0f);
				
				lastFired = 0.25f / powerupHaste;
			} else if(weaponType == 4) {
				bulletManagerComponent.fireCirclePattern(new Vector2(x, y), 5f, true, mouseCamMove, 0.25f);
				
				lastFired = 0.3f / powerupHaste;
			} else if(weaponType >= 5) {	//drunken master 
				bulletManagerComponent.fireDrunkenPattern(new Vector2(x, y), currentAngle, 5f, true, mouseCamMove, 0.25f);
				
				lastFired = 0.35f / powerupHaste;
			}
			
			// The shot sound plays once for each call that fires, whatever the pattern.
			FSoundManager.PlaySound("obnetix-shoot", 0.35f);
		}
	}
	
	/// <summary>
	/// Sets destroyed, which the thrusters, facing, fire and laser all check. It then disables the
	/// physics object, detaches the ship and beam sprites, spawns debris and shows the grease stain
	/// at the death point.
	/// </summary>
	private void destroyPlayer() {
		destroyed = true;
		
		physicsComponent3D.gameObject.layer = 18;	//make it so nothing can collide with the gameObject		
		physicsComponent3D.gameObject.SetActive(false);
		
		SRCamera.Instance.addShake(3f, 12f);
		
		explosionDebrisComponent.activateExplosionDebris(new Vector2(x, y));
		
		playerShip.RemoveFromContainer();
		laserSprite.RemoveFromContainer();
		
		greaseStain.x = x;
		greaseStain.y = y;
		greaseStain.isVisible = true;
		
		FSoundManager.PlaySound("obnetix-explosion", 0.45f);
	}
	
	public void laserRaycast() {
		// Only colliders on layers 8, 11, 13, 14 and 15 stop the beam; powerups, which Powerup
		// sets to layer 15, are among them.
		int layerMask = (1 << 8) | (1 << 11) | (1 << 13) | (1 << 14) | (1 << 15);
		
		// Rotating +x by the heading around z gives the same direction the ship's bullets travel.
		Vector3 beamVector = Quaternion.AngleAxis(currentAngle, Vector3.forward) * Vector3.right;
		RaycastHit hit;
        // The ray reaches 20 physics units; a hit at distance 5 stretches the beam sprite to 5 *
        // METERS_TO_POINTS points.
        if (Physics.Raycast(physicsComponent3D.rigidbody.transform.position, beamVector, out hit, 20f, layerMask)) {
			laserSprite.scaleX = hit.distance * laserBeamScaler;
			
			if(hit.collider != null) {
				if(hit.collider.gameObject.tag == "enemy" || hit.collider.gameObject.tag == "debris"
					|| hit.collider.gameObject.tag == "animal") {
					// Damage is sent on every physics step the beam stays on a target: full
					// powerupDamage to enemies, debris and animals, a quarter to barriers and none
					// to other tags. Receivers without ApplyDamage are ignored.
					hit.transform.SendMessage("ApplyDamage", 1f * powerupDamage, SendMessageOptions.DontRequireReceiver);					
				} else if(hit.collider.gameObject.tag == "barrier") {
					hit.transform.SendMessage("ApplyDamage", 0.25f * powerupDamage, SendMessageOptions.DontRequireReceiver);	
				}
				
				activateLaserParticles(hit.point);	
			}
		} else {
			// With no hit, the beam is drawn at its full 20-unit length.
			laserSprite.scaleX = 20f * laserBeamScaler;
		}
		
		// Random width and alpha on each step make the beam flicker.
		laserSprite.scaleY = 1.25f + UnityEngine.Random.Range(0f, 0.25f);
		laserSprite.alpha = 0.8f + UnityEngine.Random.Range(0f, 0.2f);
	}
	
	/// <summary>
	/// Emits four sparks at 90-degree steps from a random start angle, each jittered up to 5 points
	/// from the hit after it is converted to stage points. The first call fills the shared
	/// definition with white colors; later calls change only its blue start channel, to between 0.9
	/// and 1.
	/// </summary>
	public void activateLaserParticles(Vector3 hitPoint) {
		float startColor = 0f;
		int angleOffset = UnityEngine.Random.Range(0, 360);
		for(int i = angleOffset; i < angleOffset + 360; i += 90) {
			if(laserParticleDef == null) {
				laserParticleDef = new FParticleDefinition("obnetix-particle");
				laserParticleDef.lifetime = 0.25f;
				
				laserParticleDef.x = hitPoint.x * FPhysics.METERS_TO_POINTS + Random.Range(0f, 5f) * Mathf.Sin(i * Mathf.Deg2Rad);
				laserParticleDef.y = hitPoint.y * FPhysics.METERS_TO_POINTS + Random.Range(0f, 5f) * Mathf.Cos(i * Mathf.Deg2Rad);
				
				laserParticleDef.startColor = Color.white;
				laserParticleDef.endColor = Color.white;
				
				laserParticleDef.startScale = 0.35f;
				laserParticleDef.endScale = 0.05f;
				
				laserParticleDef.speedX = Random.Range(0, 75) * Mathf.Sin(i * Mathf.Deg2Rad);
				laserParticleDef.speedY = Random.Range(0, 75) * Mathf.Cos(i * Mathf.Deg2Rad);
				
				laserParticleDef.delay = 0;		
			} else {
				laserParticleDef.x = hitPoint.x * FPhysics.METERS_TO_POINTS + Random.Range(0f, 5f) * Mathf.Sin(i * Mathf.Deg2Rad);
				laserParticleDef.y = hitPoint.y * FPhysics.METERS_TO_POINTS + Random.Range(0f, 5f) * Mathf.Cos(i * Mathf.Deg2Rad);

				startColor = Random.Range(0.9f, 1f);

				laserParticleDef.startColor.b = startColor;
				
				laserParticleDef.speedX = Random.Range(0, 75) * Mathf.Sin(i * Mathf.Deg2Rad);
				laserParticleDef.speedY = Random.Range(0, 75) * Mathf.Cos(i * Mathf.Deg2Rad);
			}
			
			globalParticles.AddParticle(laserParticleDef);
		}
	}
	
	/// <summary>
	/// Names that match none of the six animal names are not counted.
	/// </summary>
	private void incrementCollectedAnimal(string animalName) {
		if(animalName == "obnetix-animal-one") {
			collectedAnimalList[0]++;
		} else if(animalName == "obnetix-animal-two") {
			collectedAnimalList[1]++;	
		} else if(animalName == "obnetix-animal-three") {
			collectedAnimalList[2]++;
		} else if(animalName == "obnetix-animal-four") {
			collectedAnimalList[3]++;
		} else if(animalName == "obnetix-animal-five") {
			collectedAnimalList[4]++;
		} else if(animalName == "obnetix-animal-six") {
			collectedAnimalList[5]++;
		}
	}
	
	/// <summary>
	/// Completes the mission only if the target animal has been collected at least once; otherwise
	/// the victory collision does nothing. The stats tracker gets the position only the first time,
	/// the ship is disabled as on death, and powerups are saved with their caps.
	/// </summary>
	private void checkForVictory() {
		if(collectedAnimalList[targetAnimalID] > 0) {
			if(!isVictory) {	//if player is collecting target animal first time
				SRStatsTracker.Instance.addPosition(10f, x, y);
			}
			
			isVictory = true;
			physicsComponent3D.gameObject.layer = 18;	//make it so nothing can collide with the gameObject		
			physicsComponent3D.gameObject.SetActive(false);
			playerShip.RemoveFromContainer();
			laserSprite.RemoveFromContainer();
			
			savePowerups();
		}
	}
	
	/// <summary>
	/// Each pickup adds a fixed step scaled by powerupModifier, and Health heals 20 times the
	/// modifier.
	/// </summary>
	private void handlePowerup(PowerupType powerupType) {
		if(powerupType == PowerupType.Health) {
			healthComponent.ApplyHeal(20f * powerupModifier);
		} else if(powerupType == PowerupType.Haste) {
			powerupHaste += 0.10f * powerupModifier;
		} else if(powerupType == PowerupType.Damage) {
			powerupDamage += 0.10f * powerupModifier;
		} else if(powerupType == PowerupType.Acceleration) {
			powerupAcceleration += 0.05f * powerupModifier;
		} else if(powerupType == PowerupType.PhysicalDefense) {
			healthComponent.IncreaseDamageReduction(powerupModifier);	
		} else if(powerupType == PowerupType.HackDefense) {
			powerupHackDefense += 0.10f * powerupModifier;
		} else if(powerupType == PowerupType.PickupRadius) {
			objectCollectionComponent.increaseCollectorRadius(0.25f * powerupModifier);
		}
	}
	
	public void HandleOnCollisionEnter(Collision coll) {
		// Enemies only shake the camera here, and debris is sent 5 damage. A powerup's type is
		// parsed from its GameObject name, which Powerup sets to the type's string; Enum.Parse
		// throws if the name matches no PowerupType member.
		if (coll.gameObject.CompareTag("enemy")) {		//handle collision with enemy
			SRCamera.Instance.addShake(0.25f, 10f);	
		} else if (coll.gameObject.CompareTag("debris")) {	//handle collision with debris
			coll.transform.SendMessage("ApplyDamage", 5f, SendMessageOptions.DontRequireReceiver);
		} else if (coll.gameObject.CompareTag("powerup")) {	//handle collision with powerup
			PowerupType powerupType = (PowerupType)System.Enum.Parse(typeof(PowerupType), coll.gameObject.name);
			handlePowerup(powerupType);
		} else if (coll.gameObject.CompareTag("animal")) {		//handle collision with animal
			incrementCollectedAnimal(coll.gameObject.name);

			// Each animal collected also heals 5 times powerupModifier.
			healthComponent.ApplyHeal(5f * powerupModifier);
		} else if(coll.gameObject.CompareTag("victory")) {	//handle collision with victory center
			checkForVictory();
		}
	}
}
