/*
 * Keeps a fixed pool of 350 bullets, launches them singly or in patterns, and reclaims them once
 * they report themselves inactive. fire moves the first pooled bullet into the active list and
 * adds it to the layer container. Each bullet clears its own active flag in removeBullet, and
 * Update, run by Unity every frame, moves such bullets back to the pool. init must run before any
 * other call, since it sets the layer container and pattern speed and fills the pool.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BulletManagerComponent : MonoBehaviour 
{
	//POOLS
	public List<Bullet> bulletPool = new List<Bullet>();
	public List<Bullet> bulletActiveList = new List<Bullet>();
	/// <summary>
	/// A scratch list, so the active list is not changed while it is being scanned.
	/// </summary>
	private List<Bullet> bulletRemovalList = new List<Bullet>();
	
	//RESOURCES
	private FContainer layerContainer;
	
	//PATTERN
	private int patternChangeCounter;
	/// <summary>
	/// The start angle of the circle pattern in degrees, advanced by 45 every third circle.
	/// </summary>
	private int patternFiringAngle;
	private float patternBulletVelocity;
	
	public static BulletManagerComponent Create (GameObject gameObject)
	{
		BulletManagerComponent component = gameObject.AddComponent<BulletManagerComponent>();
		return component;
	}
	
	public void init (FContainer objectLayerContainer, string spriteName, int collisionLayer, float duration, float velocity, string tagName, int zOrder)
	{
		this.layerContainer = objectLayerContainer;
		this.patternBulletVelocity = velocity;
		
		// Every bullet shares the same sprite, layer, lifetime, speed and tag.
		for (int i = 0; i < 350; i++)
		{
			Bullet newBullet = new Bullet(spriteName, collisionLayer, duration, velocity, tagName);
			newBullet.sortZ = zOrder;
			this.bulletPool.Add(newBullet);
		}
	}
	
	public void enableBulletTrails (int trailWidth = 4)
	{
		// Only bullets in the pool at call time get trails; bullets in flight are skipped, so call
		// this right after init.
		for (int i = 0; i < this.bulletPool.Count; i++)
		{
			Bullet currentBullet = this.bulletPool[i];
			currentBullet.enableBulletTrail(this.layerContainer, trailWidth);
		}
	}
	
	public void setBulletsMovementDebuff(float movementDebuff)
	{
		// Like trails, the debuff reaches only bullets currently in the pool.
		for (int i = 0; i < this.bulletPool.Count; i++)
		{
			Bullet currentBullet = this.bulletPool[i];
			currentBullet.setMovementDebuff(movementDebuff);
		}
	}
	
	public void Update()
	{
		this.bulletRemovalList.Clear();
		
		Bullet currentBullet = null;
		
		//CHECK IF BULLET NEEDS TO BE DELETED
		for (int i = 0; i < this.bulletActiveList.Count; i++)
		{
			currentBullet = this.bulletActiveList[i];
			
			if (!currentBullet.active)
			{
				this.bulletRemovalList.Add(currentBullet);
			}
		}
		
		//DELETE BULLETS
		for (int i = 0; i < this.bulletRemovalList.Count; i++)
		{
			currentBullet = this.bulletRemovalList[i];
			this.removeBullet(currentBullet);
		}
	}
	
	private void removeBullet(Bullet bullet)
	{
		//BULLET REMOVAL
		this.bulletActiveList.Remove(bullet);
		this.bulletPool.Add(bullet);
	}
	
	public void fire(Vector2 bulletPosition, Vector2 bulletForce, float bulletRotation, float bulletDamage, float durationMultiplier = 1, bool homingEnabled = false, Vector2 homingTarget = new Vector2(), float newHomingDelay = 0f)
	{
		// When all 350 are in flight, the shot is silently dropped.
		if (this.bulletPool.Count > 0)
		{
			Bullet currentBullet = this.bulletPool[0];
			currentBullet.fireBullet(bulletPosition, bulletForce, bulletRotation, bulletDamage, homingEnabled, homingTarget, newHomingDelay);
			// Must follow fireBullet, which resets the lifetime that this multiplies.
			currentBullet.setExtendLifetimePercent(durationMultiplier);
			this.bulletPool.Remove(currentBullet);
			this.layerContainer.AddChild(currentBullet);
			this.bulletActiveList.Add(currentBullet);
		}
	}
	
	public void fireCirclePattern(Vector2 bulletPosition, float bulletDamage = 1f, bool homingEnabled = false, Vector2 homingTarget = new Vector2(), float newHomingDelay = 0f)
    {
		Vector2 bulletForceVector = new Vector2(0, 0);

		// Twelve bullets 30 degrees apart, starting at patternFiringAngle. The angle also serves
		// as the bullet rotation.
		for (int i = this.patternFiringAngle; i < 360 + this.patternFiringAngle; i += 30)
		{
			// Forces are truncated to whole numbers, e.g. speed 100 at 30 degrees gives x = 50 and
			// y = (int)86.6 = 86. Sine feeds x, so 0 degrees points along +y.
			bulletForceVector.x = (int)(this.patternBulletVelocity * Mathf.Sin(i * Mathf.Deg2Rad));
			bulletForceVector.y = (int)(this.patternBulletVelocity * Mathf.Cos(i * Mathf.Deg2Rad));
			
			this.fire(bulletPosition, bulletForceVector, i, bulletDamage, 1.0f, homingEnabled, homingTarget, newHomingDelay);
		}
		
		//SOUND
		FSoundManager.PlaySound("smashriot-enemy-shoot", 0.1f);

		//SWITCH PATTERN
		this.patternChangeCounter++;
		
		// Every third circle rotates the next by 45 degrees, e.g. calls 1-3 start at 0 and calls
		// 4-6 at 45.
		if (this.patternChangeCounter >= 3)
		{
			this.patternChangeCounter = 0;
			this.patternFiringAngle += 45;
		}
	}
	
	public void fireDrunkenPattern(Vector2 bulletPosition, float currentAngle, float bulletDamage = 1f, bool homingEnabled = false, Vector2 homingTarget = new Vector2(), float newHomingDelay = 0f)
    {
		Vector2 bulletForceVector = new Vector2(0, 0);
		Vector2 bulletCirclePosition = new Vector2(0, 0);

		// Fifteen bullets (0 to 350 in steps of 25) spawn around the position via
		// calculatePointOnCircle. Each direction is drawn from a 180-degree range starting at
		// -currentAngle, e.g. currentAngle 90 gives -90 to 90.
		for (int i = 0; i < 360; i += 25)
		{
			int randomCone = 180;
			
			float randomAngle = UnityEngine.Random.Range(-currentAngle, -currentAngle + randomCone);
		
			bulletCirclePosition = SRConstants.calculatePointOnCircle(8, i, bulletPosition);
			bulletForceVector.x = (int)(this.patternBulletVelocity * Mathf.Sin(randomAngle * Mathf.Deg2Rad));
			bulletForceVector.y = (int)(this.patternBulletVelocity * Mathf.Cos(randomAngle * Mathf.Deg2Rad));
			
			this.fire(bulletCirclePosition, bulletForceVector, randomAngle, bulletDamage, 1.0f, homingEnabled, homingTarget, newHomingDelay);
		}
		
		//SOUND
		FSoundManager.PlaySound("smashriot-enemy-shoot", 0.1f);
	}
}
