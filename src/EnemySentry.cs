using UnityEngine;

/// <summary>
/// The plain enemy: the base chase and circle bursts with the default bullets, move force and
/// 100 hit points. Maps place it by name and EnemySpawner releases it.
/// </summary>
public class EnemySentry : Enemy {
	
	// - Constructors -
	
	public EnemySentry (FContainer objectLayerContainer, FParticleSystem globalParticles, Vector2 position, SRPathFinding globalPathFinding) : base(objectLayerContainer, globalParticles, position, globalPathFinding, "smashriot-enemy-one")
	{
	}
}
