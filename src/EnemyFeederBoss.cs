using UnityEngine;

/// <summary>
/// Boss that repeats a 16.5 s cycle of three attack phases. Half-second transitions between them
/// only change the animation frames.
/// </summary>
public class EnemyFeederBoss : Enemy {
	
	private SRAnimatedSprite feederBossSprite;
	
	private float bossPhaseTimer = 0f;
	/// <summary>
	/// Starting at -1 makes the setup branch of phase 0 run on the first attack.
	/// </summary>
	private int bossPhase = -1;
	
	private float phaseThreeAttackAngleShift;
	
	private BulletManagerComponent milkBulletManagerComponent;
	private BulletManagerComponent deathBulletManagerComponent;
	
	private GreaseStain milkyGreaseStain;
	
	// - Constructors -
	
	public EnemyFeederBoss (FContainer objectLayerContainer, FParticleSystem globalParticles, Vector2 position, SRPathFinding globalPathFinding) : base(objectLayerContainer, globalParticles, position, globalPathFinding, "smashriot-enemy-boss-feeder", "smashriot-enemy-bullet2", 1000, 100)
	{
		// Remove the static enemy sprite
		enemySprite.RemoveFromContainer();
		
		// Decrease the speed of the large EnemyFeederBoss, compared to the original enemy sprites
		physicsComponent3D.rigidbody.mass = 400;
		
		// Increasing the amount of hp for this boss enemy
		healthComponent.SetMaxHealth(1200);
		
		// Customize the pathfinding for the EnemyFeederBoss
		pathfindingComponent.setPathfindingUpdateInterval(1f);
		pathfindingComponent.setTurningRate(5);
		
		// Customize the bullets for the EnemyFeederBoss
		bulletManagerComponent.setBulletsMovementDebuff(0.25f);
		bulletManagerComponent.enableBulletTrails(4);
		
		// Create a second set of bullets V
		milkBulletManagerComponent = BulletManagerComponent.Create(physicsComponent3D.gameObject);
		milkBulletManagerComponent.init(objectLayerContainer, "smashriot-enemy-bullet4", 12, 10f, 125, "enemyBullet", 9);
		milkBulletManagerComponent.setBulletsMovementDebuff(0.25f);
		
		// Create a third set of bullets V
		deathBulletManagerComponent = BulletManagerComponent.Create(physicsComponent3D.gameObject);
		deathBulletManagerComponent.init(objectLayerContainer, "smashriot-enemy-bullet", 12, 5f, 500, "enemyBullet", 9);
		
		// Remove the original small enemy grease, a second new larger stain will be added in the death code V
		if (greaseStain != null){
			greaseStain.RemoveFromContainer();
		}
		
		// Grease Stain
		greaseStain = new GreaseStain(SRConstants.ENEMY_GREASE_COLOR, 300, 50);
		greaseStain.sortZ = 3;
		objectLayerContainer.AddChild (greaseStain);
		
		// Milk Stain
		milkyGreaseStain = new GreaseStain(SRConstants.ENEMY_MILKY_GREASE_COLOR, 100, 30);
		milkyGreaseStain.sortZ = 3;
		objectLayerContainer.AddChild (milkyGreaseStain);
		
		// Add some more gibs for this larger enemy
		explosionDebrisComponent.addDebrisSprite("smashriot-enemy-boss-feeder-gib2");
		explosionDebrisComponent.addDebrisSprite("smashriot-enemy-boss-feeder-gib3");
		// gib3 is listed twice, so it comes up about twice as often as the other debris sprites.
		explosionDebrisComponent.addDebrisSprite("smashriot-enemy-boss-feeder-gib3");
		explosionDebrisComponent.respawnDebrisSprites(75, globalParticles, 1.5f, 100000f);
		
		// Change the look of the boss
		feederBossSprite = new SRAnimatedSprite("smashriot-enemy-boss-feeder-0", 10);
		feederBossSprite.color = new Color(0.9f, 0.9f, 0.9f, 1f);
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-1");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-2");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-3");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-2");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-1");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-0");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-4");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-5");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-6");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-5");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-4");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-0");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-7");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-8");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-9");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-8");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-7");
		feederBossSprite.AddFrame("smashriot-enemy-boss-feeder-0");
		feederBossSprite.sortZ = 1;
		AddChild (feederBossSprite);
		
		// Setting this properly is all up to the attack pattern / AI handle
		feederBossSprite.setFrameStartStop(0, 0);
	}
	
	protected override void destroyEnemy()
	{
		// Call the superclass method so we get all the stuff the original enemy did when it was destroyed
		base.destroyEnemy();
		
		// Position and show the milk stain
		milkyGreaseStain.x = this.x; 
		milkyGreaseStain.y = this.y;
		milkyGreaseStain.isVisible = true;
		
		// Remove the animated feeder boss sprite
		feederBossSprite.RemoveFromContainer();
	}
	
	// ------EnemyFeederBoss firing method, etc. appropriate here--------
	protected override void enemyAttack(int targetX, int targetY)
	{	
		// Add onto the time since our boss behavior started and determine which behavior to go into
		bossPhaseTimer += Time.deltaTime;
		
		if (bossPhaseTimer < 5f){
			// Getting ready to go into attack mode one again
			if (bossPhase != 0){
				bossPhase = 0;
				// Each phase's setup runs once, when bossPhase changes. It resets lastFired so the
				// new phase starts its own fire timing.
				lastFired = 0;
				
				pathfindingComponent.reenablePathfinding();
				
				feederBossSprite.setFrameStartStop(0, 3);
			}
			attackPhaseOne(targetX, targetY, 180, true);
		}else if (bossPhaseTimer < 5.5f){
			// Transition to phase two
			feederBossSprite.setFrameStartStop(4, 6);
		}else if (bossPhaseTimer < 10.5f){
			// Getting ready to go into attack mode two again
			if (bossPhase != 1){
				bossPhase = 1;
				lastFired = 0;
				
				pathfindingComponent.disablePathfinding();
				
				feederBossSprite.setFrameStartStop(6, 9);
			}
			attackPhaseTwo(targetX, targetY, 90);
		}else if (bossPhaseTimer < 11f){
			feederBossSprite.setFrameStartStop(10, 12);
		}else if (bossPhaseTimer < 16f){
			// Getting ready to go into attack mode three again
			if (bossPhase != 2){
				bossPhase = 2;
				lastFired = 0;
				
				pathfindingComponent.disablePathfinding();
				
				feederBossSprite.setFrameStartStop(12, 15);
			}
			// In order to make the line shape switch, we need the bullet shot angle
			if (bossPhaseTimer < 13.5f){
				// Phase three aims along the body's rotation for its first 2.5 s, then turns its
				// fan 22.5 degrees, halfway between the 45-degree spokes.
				phaseThreeAttackAngleShift = 0f;
			}else{
				phaseThreeAttackAngleShift = 22.5f;
			}
			
			attackPhaseThree(targetX, targetY);
		}else if (bossPhaseTimer < 16.5f){
			// Transition back to phase one
			feederBossSprite.setFrameStartStop(16, 18);
		}else{
			// Subtracting rather than zeroing keeps the overshoot. That frame fires nothing, and
			// the next one starts phase one again.
			bossPhaseTimer -= 16.5f;
		}
	}
	
	// Sweeping pattern with shots on an arrow in front, arrow rotates around
	private void attackPhaseOne(int targetX, int targetY, float angle, bool homing = false)
	{
		lastFired+= Time.deltaTime;
		if (lastFired > 0.5f-firingPatternRateIncrease) {
			lastFired-= 0.5f-firingPatternRateIncrease;
			
			Vector2 shotDirectionVector = new Vector2(750f*Mathf.Cos(pathfindingComponent.targetFacingAngle*SRConstants.DEGREES_TO_RADIANS), 750f*Mathf.Sin(pathfindingComponent.targetFacingAngle*SRConstants.DEGREES_TO_RADIANS));
			
			Vector2 shotStartPoint = SRConstants.calculatePointOnCircle(4.0f, angle, new Vector2(this.x, this.y));
			bulletManagerComponent.fire(shotStartPoint, shotDirectionVector, 0, 10, 2.0f, homing, new Vector2(targetX, targetY), 0);
			
			FSoundManager.PlaySound ("smashriot-enemy-shoot", 0.1f);
		}
	}
	
	// Circle pattern with furious milk shooting, and lots of homing shots
	private void attackPhaseTwo(int targetX, int targetY, float angle, bool homing = false)
	{
		lastFired+= Time.deltaTime;
		if (lastFired > 0.5f-firingPatternRateIncrease) {
			lastFired-= 0.5f-firingPatternRateIncrease;
			
			milkBulletManagerComponent.fireCirclePattern(new Vector2(this.x, this.y), 2, homing, new Vector2(targetX, targetY), 0);
			FSoundManager.PlaySound ("smashriot-enemy-shoot", 0.1f);
		}
	}
	
	// Just a fast spinning tight circle of death shots
	private void attackPhaseThree(int targetX, int targetY)
	{
		lastFired+= Time.deltaTime;
		// Fires every 0.1 s on a fixed timer that ignores firingPatternRateIncrease.
		if (lastFired > 0.1f) {
			lastFired-= 0.1f;
			
			Vector2 shotDirectionVector = new Vector2(0, 0);
			
			int shiftedShotAngle = (int)physicsComponent3D.rigidbody.rotation.eulerAngles.z + (int)phaseThreeAttackAngleShift;
			
			// Eight shots at 45-degree steps form a full ring that starts at the shifted angle.
			for (int i = shiftedShotAngle; i < 360+shiftedShotAngle; i += 45) {	
				// Sin is used for x and Cos for y, so angle 0 points along +y. Each component is
				// truncated to a whole number.
				shotDirectionVector.x = (int)(850f*Mathf.Sin(i*SRConstants.DEGREES_TO_RADIANS));
				shotDirectionVector.y = (int)(850f*Mathf.Cos(i*SRConstants.DEGREES_TO_RADIANS));
				
				deathBulletManagerComponent.fire(new Vector2(this.x, this.y), shotDirectionVector, i, 8, 1, false, Vector2.zero, 0);
			}
			
			FSoundManager.PlaySound ("smashriot-enemy-shoot", 0.1f);
		}
	}
}
