using UnityEngine;

/// <summary>
/// Faster, tougher enemy with a higher move force (1500). It fires single homing shots along its
/// facing, and it breaks off its chase after ramming the ship.
/// </summary>
public class EnemyCleaner : Enemy {
	
	// - Constructors -
		
	public EnemyCleaner (FContainer objectLayerContainer, FParticleSystem globalParticles, Vector2 position, SRPathFinding globalPathFinding) : base(objectLayerContainer, globalParticles, position, globalPathFinding, "smashriot-enemy-two", "smashriot-enemy-bullet3", 1500, 30)
	{
		// Customize the pathfinding for the EnemyCleaner
		pathfindingComponent.setPathfindingUpdateInterval(0.25f);
		pathfindingComponent.setTurningRate(20);
		
		// Customize the bullets for the EnemyCleaner
		bulletManagerComponent.setBulletsMovementDebuff(0.15f);
		bulletManagerComponent.enableBulletTrails(4);
		
		// Increasing the amount of hp for this type of enemy
		healthComponent.SetMaxHealth(150);
	}
	// ------EnemyCleaner firing method overwrite--------
	protected override void enemyAttack(int targetX, int targetY)
	{
		lastFired+= Time.deltaTime;
		if (lastFired > 0.5f-firingPatternRateIncrease) {
			lastFired-= 0.5f-firingPatternRateIncrease;
					
			// Shot speed is 600 along targetFacingAngle. The start point is 4 units from the
			// center at 180 degrees.
			Vector2 shotDirectionVector = new Vector2(600f*Mathf.Cos(pathfindingComponent.targetFacingAngle*SRConstants.DEGREES_TO_RADIANS), 600f*Mathf.Sin(pathfindingComponent.targetFacingAngle*SRConstants.DEGREES_TO_RADIANS));
			
			Vector2 shotStartPoint = SRConstants.calculatePointOnCircle(4, 180, new Vector2(this.x, this.y));
			bulletManagerComponent.fire(shotStartPoint, shotDirectionVector, 0, 1, 2.0f, true, new Vector2(targetX, targetY), 0);

			FSoundManager.PlaySound ("smashriot-enemy-shoot", 0.1f);
		}
	}
	// ------END EnemyCleaner firing method overwrite--------
	
	// ------ Collision detection --------
	public override void HandleOnCollisionEnter(Collision coll)
	{
		// Call the base class method
		base.HandleOnCollisionEnter(coll);
		
		// Add some code to have the cleaner change course if it's hit by the ship
        if (coll.gameObject.CompareTag("playerShip")){
			// After hitting the ship it picks a random nearby target. The 2 s delay keeps the next
			// pathfinding check from sending it straight back at the player.
			pathfindingComponent.setRandomTargetPosition(50f);
			pathfindingComponent.forcePathfindingRefresh();
			pathfindingComponent.delayNextPathfindingCheck(2f);
		}
	}
}
