/*
 * Implements one pooled projectile that is parked off-screen while idle and launched again by
 * fireBullet. Construction builds a stopped, inactive sphere body on layer 18 at (-80000, -80000).
 * fireBullet moves it into place, switches it to the stored collision layer, applies the launch
 * force and subscribes to frame and physics updates. HandleUpdate counts the lifetime down,
 * HandleFixedUpdate steers homing bullets, and collisions deal damage through SendMessage.
 * removeBullet undoes all of that and clears active, which the owning manager reads to return the
 * bullet to its pool.
 */
using System;
using UnityEngine;

public class Bullet : FContainer 
{
	public PhysicsComponent3D physicsComponent3D;
	
	//TRAIL
	private TrailComponent trailComponent;
	/// <summary>
	/// Set only by enableBulletTrail. Every trail call is skipped while this is false, since
	/// trailComponent is null then.
	/// </summary>
	private bool trailEnabled = false;
	
	//ATTRIBUTES
	public bool DEBUG = false;
	public bool active = false;
	private float bulletDamage = 1.0f;
	private float bulletVelocity = 1.0f;
	
	//VISUALS
	private FSprite bulletSprite;
	
	//LIFETIME
	private float bulletLifetime;
	private float bulletLifetimeRemaining;
	/// <summary>
	/// The layer used while flying; idle bullets sit on layer 18 instead. Layers 10 and 12 decide
	/// homing targets and collision rules.
	/// </summary>
	private int gameObjectCollisionLayer;
		
	//MOVEMENTDEBUFF
	private float movementDebuff = 0f;
	/// <summary>
	/// Set when a bullet with a movement debuff hits the player ship. It keeps the bullet alive,
	/// homing and fading after its lifetime ends.
	/// </summary>
	private bool movementDebuffApplied = false;
	
	//HOMING
	private bool homingEnabled = false;
	private Transform homingTarget;
	/// <summary>
	/// Accumulates fixed time between retarget searches and is reset every 0.25 seconds.
	/// </summary>
	private float homingTimer;	
	private float initialHomingDelay;
	
	public Bullet(string spriteName, int collisionLayer, float newBulletLifetime, float newBulletVelocity, string gameObjectTag)
	{
		//VISUAL
		this.bulletSprite = new FSprite(spriteName);

		//LIFETIME
		this.active = false;
	
		//COLISSION SETUP
		this.gameObjectCollisionLayer = collisionLayer;
	
		//LIFETIME NOW
		this.bulletLifetime = newBulletLifetime;
		
		//VELOCITY
		this.bulletVelocity = newBulletVelocity;
		
		//PHYSICS
		this.setupPhysics(new Vector2(-80000f, -80000f), 0.0f, 4.0f, gameObjectTag);
	}
	
	public void enableBulletTrail(FContainer trailLayer, int trailWidth)
	{
		this.trailComponent = TrailComponent.Create(this.physicsComponent3D.gameObject);
		this.trailComponent.init(this.physicsComponent3D.gameObject, trailLayer, trailWidth, 20);
		this.trailEnabled = true;
	}
	
	private void setupPhysics(Vector2 position, float rotation, float radius, string gameObjectTag)
	{
		//INIT
		this.physicsComponent3D = PhysicsComponent3D.Create("bulletGO");
		this.physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		
		//RIGIDBODY
		this.physicsComponent3D.AddRigidBody3D(0f, 0.1f);
		
		//COLLIDER
		this.physicsComponent3D.AddSphereCollider3D(radius);
		this.physicsComponent3D.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;

		//LAYER
		this.physicsComponent3D.gameObject.layer = 18;
		
		//TAG
		this.physicsComponent3D.gameObject.tag = gameObjectTag;	
		
		//START DEACTIVATED
		this.physicsComponent3D.StopPhysics();
		this.physicsComponent3D.gameObject.SetActive(false);
		
		//COLLISION
		this.physicsComponent3D.SignalOnCollisionEnter += this.HandleOnCollisionEnter;
	}
	
	public void setMovementDebuff(float newMovementDebuff)
	{
		this.movementDebuff = newMovementDebuff;
	}
	
	public void fireBullet(Vector2 bulletPosition, Vector2 bulletForce, float bulletRotation, float bulletDamageAmount, bool bulletHomingEnabled = false, Vector2 newHomingTarget = new Vector2(), float newHomingDelay = 0f)
	{
		//LISTENER
		this.ListenForUpdate(this.HandleUpdate);
		
		this.active = true;
		this.homingEnabled = bulletHomingEnabled;		
		this.bulletDamage = bulletDamageAmount;		
	
		//PHYSICS
		physicsComponent3D.SetPosition(bulletPosition);
		physicsComponent3D.SetRotation(bulletRotation);

		//LIFETIME
		this.bulletLifetimeRemaining = this.bulletLifetime;
		
		//ACTIVATE
		this.physicsComponent3D.gameObject.layer = this.gameObjectCollisionLayer;
		this.physicsComponent3D.gameObject.SetActive(true);
		this.physicsComponent3D.StartPhysics();
		this.physicsComponent3D.AddForce(bulletForce, ForceMode.Acceleration);
		
		//VISUALS
		AddChild(bulletSprite);
		
		//TRAIL
		if (this.homingEnabled)
		{
			//HOMING
			this.homingTarget = this.findFirstNewHomingTarget(newHomingTarget, true);
			this.initialHomingDelay = newHomingDelay;
			
			if (this.trailEnabled)
			{
				this.trailComponent.enabled = true;
				this.trailComponent.activateTrail();
			}
		}
		else
		{
			// Only homing bullets show a trail. A non-homing shot disables a component that an
			// earlier homing shot may have enabled.
			if (this.trailEnabled)
			{
				this.trailComponent.enabled = false;
			}
		}
		
		//FIXED UPDATE
		this.ListenForFixedUpdate(this.HandleFixedUpdate);
	}
	
	public Transform findFirstNewHomingTarget(Vector2 homingPosition, bool homingFocused = false)
	{
		// Searches a 2-meter sphere around the point, converted from points to meters. It returns
		// the first active matching collider in array order, or null.
		Collider[] hitColliders = Physics.OverlapSphere(homingPosition * FPhysics.POINTS_TO_METERS, 2f);
		Collider firstCollider = null;
		int i = 0;
		
		while (i < hitColliders.Length)
		{
			//SENSIBLE TARGETS
			if (this.physicsComponent3D.gameObject.layer == 10)
			{
				if (hitColliders[i].gameObject.activeSelf)
				{
					if	(hitColliders[i].gameObject.tag == "enemy" || 
						(!homingFocused && hitColliders[i].gameObject.tag == "debris") || 
						(!homingFocused && hitColliders[i].gameObject.tag == "barrier") ||
						 hitColliders[i].gameObject.tag == "animal"
						 )
					{
						if (firstCollider == null)
						{
							firstCollider = hitColliders[i];
							// Setting i to Length ends the loop after the i++ below, keeping the
							// first match.
							i = hitColliders.Length;
						}
					}
				}
			}
			else if (this.physicsComponent3D.gameObject.layer == 12)
			{
				if (hitColliders[i].gameObject.activeSelf)
				{
					if (hitColliders[i].gameObject.tag == "playerShip")
					{
						if (firstCollider == null)
						{
							firstCollider = hitColliders[i];
							i = hitColliders.Length;
						}
					}
				}
			}
			
			i++;
		}
		
		if (firstCollider != null)
		{
			return firstCollider.transform;
		}
		else
		{
			return null;
		}
	}
	
	public void HandleFixedUpdate()
	{
		//INITIAL HOMING DELAY
		initialHomingDelay -= Time.fixedDeltaTime;
		
		if (this.homingEnabled && initialHomingDelay <= 0)
		{
			//HOMING TIMER
			this.homingTimer += Time.fixedDeltaTime;
			
			//HOMING TARGET
			if (this.movementDebuffApplied && this.homingTarget != null)
			{
				//DIRECT HOMING
				Vector3 targetDir = this.homingTarget.position - this.physicsComponent3D.transform.position;
				Quaternion targetRotation = Quaternion.LookRotation(targetDir);
				// A Slerp factor of 5 × fixedDeltaTime turns a fraction of the remaining angle
				// each step, e.g. 0.1 at a 0.02 s step.
				this.physicsComponent3D.transform.rotation = Quaternion.Slerp (this.physicsComponent3D.transform.rotation, targetRotation, 5 * Time.fixedDeltaTime);
				
				//VELOCITY
				this.physicsComponent3D.rigidbody.velocity = this.physicsComponent3D.transform.forward * this.bulletVelocity * Time.fixedDeltaTime * 2;
			}
			else
			{
				//SEARCH HOMING
				if (this.homingTimer > 0.25f)
				{
					this.homingTimer = 0;
					
					if (this.homingTarget != null && !this.homingTarget.gameObject.activeSelf)
					{
						//FIND NEW TARGET
						this.homingTarget = this.findFirstNewHomingTarget(new Vector2(this.physicsComponent3D.transform.position.x * FPhysics.METERS_TO_POINTS, this.physicsComponent3D.transform.position.y * FPhysics.METERS_TO_POINTS));
					}
					else if (this.homingTarget == null)
					{
						//FIND NEW TARGET
						this.homingTarget = this.findFirstNewHomingTarget(new Vector2(this.physicsComponent3D.transform.position.x * FPhysics.METERS_TO_POINTS, this.physicsComponent3D.transform.position.y * FPhysics.METERS_TO_POINTS));
					}
				}
				
				// Without an active target the bullet keeps its existing velocity.
				if (this.homingTarget != null && this.homingTarget.gameObject.activeSelf)
				{
					//DIRECT HOMING
					Vector3 targetDir = this.homingTarget.position - this.physicsComponent3D.transform.position;
					Quaternion targetRotation = Quaternion.LookRotation(targetDir);
					this.physicsComponent3D.transform.rotation = Quaternion.Slerp(this.physicsComponent3D.transform.rotation, targetRotation, 5 * Time.fixedDeltaTime);
					
					//VELOCITY
					this.physicsComponent3D.rigidbody.velocity = this.physicsComponent3D.transform.forward *this.bulletVelocity  * Time.fixedDeltaTime;
				}
			}
		}
	}
	
	public void setExtendLifetimePercent(float extendLifetimePercent)
	{
		// Multiplies what remains, not the base lifetime; 1.0 leaves it unchanged.
		this.bulletLifetimeRemaining *= extendLifetimePercent;
	}
	
	public void removeBullet()
	{
		//MOVEMENTDEBUFF
		this.movementDebuffApplied = false;

		//RESET FLAGS
		this.RemoveListenForUpdate();
		this.RemoveListenForFixedUpdate();		
		
		// The body is made non-kinematic for ClearForce and left kinematic afterwards.
		physicsComponent3D.rigidbody.isKinematic = false;
		physicsComponent3D.ClearForce();
		physicsComponent3D.rigidbody.isKinematic = true;
		
		this.active = false;
	
		//VISUALS
		this.bulletLifetimeRemaining = 0;
		// Restores full opacity after a fade-out, so the next shot starts visible.
		this.bulletSprite.color = new Color(bulletSprite.color.r, bulletSprite.color.g, bulletSprite.color.b, 1.0f);

		//PHYSICS BODY
		this.physicsComponent3D.gameObject.layer = 18;
		this.physicsComponent3D.gameObject.SetActive(false);
		this.physicsComponent3D.StopPhysics();
		
		//FAR AWAY
		this.physicsComponent3D.SetPosition(new Vector2(-80000f, -80000f));
		this.x = -80000f;
		this.y = -80000f;
		
		//CLEANUP
		this.bulletSprite.RemoveFromContainer();
		
		//TRAIL
		if (this.trailEnabled)
		{
			this.trailComponent.deactivateTrail();
		}
	}
	
	public void HandleUpdate()
	{
		bulletLifetimeRemaining -= UnityEngine.Time.deltaTime;
		
		// Expired debuffed bullets linger two more seconds while fading; others are removed at
		// once.
		if (this.active && bulletLifetimeRemaining <= 0)
		{
			//MOVEMENT REDUCTION
			if (this.movementDebuffApplied)
			{
				if (bulletLifetimeRemaining <= -2f)
				{
					this.removeBullet();
				}
				else
				{
					// Lowers alpha by 0.016 per frame, so from 1.0 it reaches zero after about 63
					// frames.
					this.bulletSprite.color = new Color(this.bulletSprite.color.r, this.bulletSprite.color.g, this.bulletSprite.color.b, this.bulletSprite.color.a - 0.016f);
				}
			}
			else
			{
				this.removeBullet();
			}
		}
		else
		{
			// Runs each frame of normal flight, randomizing scale between 0.75 and 1.25 and alpha
			// between 0.75 and 1.
			this.jitterBullet();
		}
	}
	
	private void jitterBullet()
	{
		//JITTER
		this.bulletSprite.scaleX = 1 + UnityEngine.Random.Range(-0.25f, 0.25f);
		this.bulletSprite.scaleY = 1 + UnityEngine.Random.Range(-0.25f, 0.25f);
		this.bulletSprite.alpha = UnityEngine.Random.Range(0.75f, 1.0f);
	}
	
	public void HandleOnCollisionEnter(Collision coll)
    {
		// Contacts after removal are ignored.
		if (this.active)
		{
	        // Layer 12 bullets damage only the player ship and vanish on anything else. Bullets on
	        // other layers damage whatever they hit.
	        if (this.physicsComponent3D.gameObject.layer == 12)
			{
				//MAYBE PLAYER
				if (coll.gameObject.CompareTag("playerShip"))
				{
					//MOVEMENT REDUCTION
					if (this.movementDebuff > 0)
					{
						// Only the first player hit applies the debuff and damage. The bullet then
						// homes, and later contacts with the player do nothing more.
						if (!this.movementDebuffApplied)
						{
							this.movementDebuffApplied = true;
							this.homingEnabled = true;
							// SendMessage with DontRequireReceiver calls a matching method on the
							// hit object's components and silently does nothing if none exists.
							coll.transform.SendMessage("ApplyMovementDebuff", this.movementDebuff, SendMessageOptions.DontRequireReceiver);
							coll.transform.SendMessage("ApplyDamage", this.bulletDamage, SendMessageOptions.DontRequireReceiver);
						}
					}
					else
					{
						coll.transform.SendMessage("ApplyDamage", this.bulletDamage, SendMessageOptions.DontRequireReceiver);
						this.removeBullet();
					}
				}
				else
				{
					//ANY OTHER OBJECT REMOVES THE BULLET
					this.removeBullet();
				}
			}
			else
			{
				coll.transform.SendMessage("ApplyDamage", this.bulletDamage, SendMessageOptions.DontRequireReceiver);
				this.removeBullet();
			}
		}
    }	
}
