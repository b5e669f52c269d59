/*
 * Wraps one map tile as a sprite inside a container with a box physics body sized to that sprite,
 * tagged as terrain, using continuous collision detection and with physics stopped when it is
 * created.
 */
using UnityEngine;

public class SRTile : FContainer {
	public PhysicsComponent3D physicsComponent3D;
	
	public FSprite tileSprite;
	
	public SRTile(int tileNum, float x, float y) {
		tileSprite = new FSprite("obnetix-tile-"+tileNum);
		AddChild(tileSprite);
		setupPhysics(new Vector2(x, y), 0.0f, new Vector2(tileSprite.width, tileSprite.height));
		
		// Victory Tile.
		if (tileNum == 19 || tileNum == 20) {
			// This runs after setupPhysics, which creates the component and sets the terrain tag.
			// Tiles 19 and 20 have that tag replaced by "victory" and get the background tint.
			physicsComponent3D.gameObject.tag = "victory";
			tileSprite.color = SRConstants.TILE_BACKGROUND_TINT_COLOR;
		}
		
		physicsComponent3D.DisableNodeLink();
	}
	
	public void setupPhysics(Vector2 position, float rotation, Vector2 dimensions) {
		physicsComponent3D = PhysicsComponent3D.Create("tileGO");
		physicsComponent3D.InitalizePhysicsComponent3D(position, rotation, this);
		physicsComponent3D.AddRigidBody3D(1.0f, 1000.0f);
		physicsComponent3D.AddBoxCollider3D(dimensions);
		
		physicsComponent3D.gameObject.layer = 8;
		physicsComponent3D.gameObject.tag = "terrain";
		physicsComponent3D.gameObject.rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
		
		physicsComponent3D.StopPhysics();
		physicsComponent3D.gameObject.SetActive(true);	
	}
}
