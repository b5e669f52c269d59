/*
 * Builds a level from map XML, read either from a text resource or from a generated map string.
 * Parsing walks the map's top-level nodes in file order. Tilesets are stored for name lookup, and
 * each CSV layer becomes an SRTilemapLayer. The layer named Collision also becomes the pathfinding
 * grid. Each object group creates enemies, barriers, fountains, power-ups and the player start on
 * objectLayer. Animal spawner positions are collected during that pass, and animals are spawned
 * from them once the group is done, with one randomly chosen animal kind marked as the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class SRTilemap : FContainer {
	private List<XMLNode> tilesets;
	public List<string> layerNames;
	public List<SRTilemapLayer> tilemapLayers;
	private SRPathFinding pathFinding;

	public List<Enemy> enemyList;
	public List<Animal> animalList;
	public Vector2 playerSpawn = new Vector2(0.0f, 0.0f);
	
	public List<Barrier> barrierList;
	
	public string targetAnimalType;
	
	/// <summary>
	/// Set by spawnAnimalsAtSpawner once any group of the target kind is created; spawnAnimals
	/// keeps spawning until it is true.
	/// </summary>
	private bool targetAnimalTypeDidSpawn;
	
	public List<Powerup> powerupList;
	
	public FContainer objectLayer;			// Objects get added here, so that they can be placed next to tilemap layers.
	/// <summary>
	/// One particle system, constructed with 1000, is handed to every enemy, animal, barrier and
	/// fountain created from the map.
	/// </summary>
	public FParticleSystem globalParticles = new FParticleSystem(1000);
	
	public SRTilemap() {
		tilesets = new List<XMLNode>();
		layerNames = new List<string>();
		tilemapLayers = new List<SRTilemapLayer>();
		enemyList = new List<Enemy>();
		animalList = new List<Animal>();
		targetAnimalSpawnerPositions = new List<Vector3>();
		barrierList = new List<Barrier>();
		powerupList = new List<Powerup>();
		
		objectLayer = new FContainer();
		objectLayer.shouldSortByZ = true;
	}
	
	/// <summary>
	/// Copies the resource's text out, releases the asset, then parses. A missing resource is
	/// logged and nothing is built.
	/// </summary>
	public void loadTMX(string fileName) {
		TextAsset mapXML = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
		if (!mapXML) {
			Debug.Log("SRTilemap: Couldn't load the xml data from: "+fileName);
			return;
		}
		string fileDataTMX = mapXML.ToString();
		Resources.UnloadAsset(mapXML);
		parseTMX(fileDataTMX);
	}
	
	public void procGenTMX() {
		SRProcGenTilemap procGenMap = new SRProcGenTilemap(30, 20);
		string tmxData = procGenMap.generateMap();
		// Generated text is logged and then goes through the same parse path as a loaded file.
		Debug.Log(tmxData);
		parseTMX(tmxData);
	}
	
	/// <summary>
	/// Only the first child of the document root is read as the map. Node order matters: objects
	/// get the pathfinding grid as it stands when their group is reached, so if the Collision layer
	/// comes after the object group they are built with a null grid. Animals are spawned once the
	/// whole map is read. Layers without children are skipped.
	/// </summary>
	public void parseTMX(string fileDataTMX) {
		XMLReader reader = new XMLReader();
		XMLNode xml = reader.read(fileDataTMX);
		
		XMLNode mapRoot = xml.children[0];
		foreach (XMLNode mapNode in mapRoot.children)  {		
			if (mapNode.tagName == "tileset") {
				tilesets.Add(mapNode);
			}
			else if (mapNode.tagName == "layer" && mapNode.children.Count > 0) {
				createTilemap(mapNode);
			}
			else if (mapNode.tagName == "objectgroup") {
				parseObjectLayer(mapNode);
			}
		}		
		// Runs once, after every object group, over the spawner positions of all groups.
		spawnAnimals();
	}
	
	/// <summary>
	/// Finds the layer's data and properties children, accepts only CSV encoding, and builds one
	/// SRTilemapLayer from the data.
	/// </summary>
	private void createTilemap(XMLNode node) {
		XMLNode tileData = new XMLNode();
		XMLNode tileProp = new XMLNode();
		foreach (XMLNode tileNode in node.children) {
			if (tileNode.tagName == "data") { tileData = tileNode; }
			else if (tileNode.tagName == "properties") { tileProp = tileNode; }
		}
		
		if (tileData.attributes["encoding"] != "csv") {
			Debug.Log("SRTilemap: Could not render layer data, encoding set to: "+tileData.attributes["encoding"]);
			return;
		}
		
		layerNames.Add(node.attributes["name"]);
		
		bool shouldCheckForCollisionBodies = false;
		Vector4 tileChangeColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
		
		// Background and Trim layers get the tint; every other layer keeps white.
		if (node.attributes["name"] == "Background" || node.attributes["name"] == "Trim") {
			tileChangeColor = SRConstants.TILE_BACKGROUND_TINT_COLOR;
		}

		foreach (XMLNode tileNode in tileProp.children) {
			// A collisionBodies property set to true gives edge tiles of this layer physics
			// bodies; without it the layer is made of sprites only.
			if (tileNode.attributes["name"] == "collisionBodies") {
				shouldCheckForCollisionBodies = bool.Parse(tileNode.attributes["value"]);
			}
		}
		
		string data = tileData.value;
		// The first CSV value that is not an empty tile picks the tileset: data "0,5,0,..." gives
		// 5.
		int tileFirstGIDNum = 0;
		foreach (string tileFirstGID in data.Split(',')) {
			if (int.TryParse(tileFirstGID, out tileFirstGIDNum) && tileFirstGIDNum > 0) break;
		}
		
		string tilesetBaseName = getTilesetNameForID(tileFirstGIDNum);
		
		SRTilemapLayer newLayer = new SRTilemapLayer(tilesetBaseName);
		newLayer.LoadText(data, shouldCheckForCollisionBodies, tileChangeColor);
		tilemapLayers.Add(newLayer);

		// The Collision layer's tile numbers become the pathfinding grid, sized by the layer's
		// width and height in tiles.
		if (node.attributes["name"] == "Collision") {
			// Create new PathFinding grid using the data from this info.
			pathFinding = new SRPathFinding(newLayer.getTileArray(), newLayer.tilesWide, newLayer.tilesHigh);
		}
	}
	
	/// <summary>
	/// Keeps the last tileset in file order whose firstgid is not above tileID, and falls back to the
	/// first tileset. With firstgids 1 and 65, tileID 70 selects the second tileset and tileID 10 the
	/// first.
	/// </summary>
	private string getTilesetNameForID(int tileID) {
		if (tilesets.Count < 1) {
			Debug.Log("SRTilemap: No Tilesets found.");
			return string.Empty;
		}
		XMLNode tilesetNode = tilesets[0];
		foreach (XMLNode searchNode in tilesets) {
			int firstGID = int.Parse(searchNode.attributes["firstgid"]);
			if (firstGID <= tileID) {
				tilesetNode = searchNode;
			}
		}

		// Assume only one image source.
		XMLNode childNode = tilesetNode.children[0];
		string imageSource = childNode.attributes["source"];
		
		// Assume directory struct.
		int firstSlash = imageSource.LastIndexOf('/')+1;
		string imageName = imageSource.Substring(firstSlash, imageSource.LastIndexOf('.') - firstSlash);
		return imageName;
	}
	
	/// <summary>
	/// Ids 0 to 4 map to the first five kinds, and any other id, including a negative one, gives
	/// the sixth. getAnimalIDForType is its inverse and maps unknown names to 5.
	/// </summary>
	public string getAnimalTypeForID(int animalID) {
		if (animalID == 0) {
			return "obnetix-animal-one";
		}
		else if (animalID == 1) {
			return "obnetix-animal-two";
		}
		else if (animalID == 2) {
			return "obnetix-animal-three";
		}
		else if (animalID == 3) {
			return "obnetix-animal-four";
		}
		else if (animalID == 4) {
			return "obnetix-animal-five";
		}
		else 
			return "obnetix-animal-six";
	}
	
	public int getAnimalIDForType(string animalType) {
		if (animalType == "obnetix-animal-one") {
			return 0;
		}
		else if (animalType == "obnetix-animal-two") {
			return 1;
		}		
		else if (animalType == "obnetix-animal-three") {
			return 2;
		}
		else if (animalType == "obnetix-animal-four") {
			return 3;
		}
		else if (animalType == "obnetix-animal-five") {
			return 4;
		}
		else 
			return 5;
	}
	
	private void spawnAnimals() {
		// Random.Range with int arguments excludes the upper bound, so the target is one of the
		// six kinds, 0 to 5.
		targetAnimalType = getAnimalTypeForID(Random.Range(0, 6));
		
		if (targetAnimalSpawnerPositions.Count > 0) {
			bool hasTargetSpawner = false;
			for (int i = 0; i < targetAnimalSpawnerPositions.Count; i++) {
				Vector3 pos = targetAnimalSpawnerPositions[i];
				
				bool targetAnimalValid = false;				
				// The z component is 1 for spawners flagged SpawnsTargetAnimal and 0 for all
				// others.
				if (pos.z > 0.0f)
					targetAnimalValid = true;
				if (targetAnimalValid)
					hasTargetSpawner = true;
				
				// Every spawner gets one group, and only flagged spawners may roll the target
				// kind.
				int spawnAnimalID = getRandomAnimalID(targetAnimalValid);
				spawnAnimalsAtSpawner(spawnAnimalID, pos.x, pos.y);
			}
			
			// If the first pass missed the target at every flagged spawner, random spawners are
			// tried until a flagged one is picked. That spawner gets a target group 16 units to
			// its left, which sets the flag and ends the loop.
			while (hasTargetSpawner && !targetAnimalTypeDidSpawn) {
				int searchIndex = Random.Range(0, targetAnimalSpawnerPositions.Count);
				
				Vector3 pos = targetAnimalSpawnerPositions[searchIndex];
				if (pos.z > 0.0f) {
					spawnAnimalsAtSpawner(getAnimalIDForType(targetAnimalType), pos.x-16, pos.y);
				}
			}
		}
		else {
			Debug.Log("TILEMAP ERROR: Unable to spawn any animals, please add at least one AnimalSpawn object.");
		}
	}	
	
	/// <summary>
	/// Rerolls until the id differs from the target's, but only for spawners that are not allowed
	/// the target; flagged spawners keep their first roll.
	/// </summary>
	private int getRandomAnimalID(bool targetAnimalValid) {
		int spawnAnimalID = Random.Range(0, 6);
		if (spawnAnimalID == getAnimalIDForType(targetAnimalType) && !targetAnimalValid) {
			while (spawnAnimalID == getAnimalIDForType(targetAnimalType)) {
				spawnAnimalID = Random.Range(0, 6);
			}
		}
		return spawnAnimalID;
	}
	
	private void spawnAnimalsAtSpawner(int spawnAnimalID, float centerX, float centerY) {
		string spawnAnimalType = getAnimalTypeForID(spawnAnimalID);
		
		if (spawnAnimalType == targetAnimalType) {
			targetAnimalTypeDidSpawn = true;
		}
		
		Vector2 centerPosition = new Vector2(centerX, centerY);
		// Gives 1 to 5 animals, because the upper bound is excluded.
		int numAnimalsToSpawn = Random.Range(1, 6);
		if (numAnimalsToSpawn < 1) numAnimalsToSpawn = 1;
		
		for (int i = 0; i < numAnimalsToSpawn; i++) {
			// Animals sit on a circle of radius 16 around the spawner, spaced by the integer
			// 360/n: 3 animals get 0, 120 and 240.
			Vector2 spawnPosition = SRConstants.calculatePointOnCircle(16.0f, (360/numAnimalsToSpawn)*i, centerPosition);
			
			Animal newAnimal = new Animal(objectLayer, globalParticles, spawnAnimalType, spawnPosition, getAnimalGreaseColor(spawnAnimalID), pathFinding);
			newAnimal.sortZ = 12.0f;
			animalList.Add(newAnimal);
			objectLayer.AddChild(newAnimal);
			
			// Range(0, 100) yields 0 to 99, so the values 0 to 10 put about 11 percent of animals
			// in a capsule.
			if (Random.Range(0, 100) <= 10) {
				newAnimal.putAnimalInCapsule();
			}
		}		
	}
	
	/// <summary>
	/// Each kind has its own color constant; the fixed red is used only for ids outside 0 to 5.
	/// </summary>
	private Color getAnimalGreaseColor(int animalID) {
		if (animalID == 0) {
			return SRConstants.ANIMAL_ONE_GREASE_COLOR;
		}
		else if (animalID == 1) {
			return SRConstants.ANIMAL_TWO_GREASE_COLOR;
		}		
		else if (animalID == 2) {
			return SRConstants.ANIMAL_THREE_GREASE_COLOR;
		}
		else if (animalID == 3) {
			return SRConstants.ANIMAL_FOUR_GREASE_COLOR;
		}
		else if (animalID == 4) {
			return SRConstants.ANIMAL_FIVE_GREASE_COLOR;
		}
		else if (animalID == 5) {
			return SRConstants.ANIMAL_SIX_GREASE_COLOR;
		}
		
		return new Color(0.75f, 0.25f, 0.25f, 1.0f);
	}
	
	/// <summary>
	/// Holds each spawner's x and y in map space, with z as the target flag, until spawnAnimals
	/// runs.
	/// </summary>
	private List<Vector3> targetAnimalSpawnerPositions;
	
	private void parseObjectLayer(XMLNode node) {
		foreach (XMLNode childNode in node.children) {
			if (childNode.tagName == "object") {				
				if (childNode.attributes["type"] == "EnemySentry") {
					// Map y grows downward while tiles are laid out toward negative y, so every
					// object's y is negated.
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]));
					EnemySentry newEnemy = new EnemySentry(objectLayer, globalParticles, pos, pathFinding);				
					// objectLayer sorts its children by sortZ. Enemies and power-ups use 11,
					// animals 12, and fountains and barriers 15.
					newEnemy.sortZ = 11.0f;
					enemyList.Add(newEnemy);
					objectLayer.AddChild(newEnemy);
				}
				else if (childNode.attributes["type"] == "EnemyCleaner") {
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]));
					EnemyCleaner newEnemy = new EnemyCleaner(objectLayer, globalParticles, pos, pathFinding);						
					newEnemy.sortZ = 11.0f;
					enemyList.Add(newEnemy);
					objectLayer.AddChild(newEnemy);
				}
				else if (childNode.attributes["type"] == "EnemyTurret") {
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]));
					EnemyTurret newEnemy = new EnemyTurret(objectLayer, globalParticles, pos, pathFinding);							
					newEnemy.sortZ = 11.0f;
					enemyList.Add(newEnemy);
					objectLayer.AddChild(newEnemy);
				}
				else if (childNode.attributes["type"] == "EnemySpawner") {
					// Delay stays 0 when the object has no Delay property.
					float delay = 0.0f;
					foreach (XMLNode propNode in childNode.children) {
						if (propNode.tagName == "properties") {
							foreach (XMLNode valNode in propNode.children) {
								if (valNode.attributes["name"] == "Delay") {
									delay = float.Parse(valNode.attributes["value"]);
								}
							}
						}
					}
					
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]));
					// The spawner is handed the live enemyList, the same list it is then added to.
					EnemySpawner newEnemy = new EnemySpawner(objectLayer, enemyList, globalParticles, pos, pathFinding, delay);						
					newEnemy.sortZ = 11.0f;
					enemyList.Add(newEnemy);
					objectLayer.AddChild(newEnemy);
				}
				else if (childNode.attributes["type"] == "EnemyFeederBoss") {
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]));
					EnemyFeederBoss newEnemy = new EnemyFeederBoss(objectLayer, globalParticles, pos, pathFinding);
					newEnemy.sortZ = 11.0f;
					enemyList.Add(newEnemy);
					objectLayer.AddChild(newEnemy);
				}				
				else if (childNode.attributes["type"] == "AnimalSpawner") {
					bool spawnsTargetAnimal = false;
					foreach (XMLNode propNode in childNode.children) {
						if (propNode.tagName == "properties") {
							foreach (XMLNode valNode in propNode.children) {
								if (valNode.attributes["name"] == "SpawnsTargetAnimal") {
									spawnsTargetAnimal = bool.Parse(valNode.attributes["value"]);
								}
							}
						}
					}
					
					int targetAnimalSpawn = 0;
					if (spawnsTargetAnimal)	targetAnimalSpawn = 1;
					
					// Animal Spawners are kept in a list, to be spawned at the end of the load.
					targetAnimalSpawnerPositions.Add(new Vector3(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]), targetAnimalSpawn));
				}
				else if (childNode.attributes["type"] == "Fountain") {
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]));
					Fountain newFountain = new Fountain(globalParticles, pos);
					newFountain.sortZ = 15.0f;
					objectLayer.AddChild(newFountain);
				}
				else if (childNode.attributes["type"] == "Barrier") {
					// The TMX positions for the barriers are bottom left. Needs to be adjusted for center.
					int offsetX = (int)(float.Parse(childNode.attributes["width"]) * 0.5f);
					int offsetY = (int)(float.Parse(childNode.attributes["height"]) * 0.5f);
					
					bool rotateBarrier = false;
					int barrierType = 0;
					bool barrierDeactivated = false;
					foreach (XMLNode propNode in childNode.children) {
						if (propNode.tagName == "properties") {
							foreach (XMLNode valNode in propNode.children) {
								if (valNode.attributes["name"] == "Rotate") {
									rotateBarrier = bool.Parse(valNode.attributes["value"]);
								}
								else if (valNode.attributes["name"] == "BarrierType") {
									barrierType = int.Parse(valNode.attributes["value"]);
								}
								else if (valNode.attributes["name"] == "Deactivated") {
									barrierDeactivated = bool.Parse(valNode.attributes["value"]);
								}
							}
						}
					}
					
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"])+offsetX, -float.Parse(childNode.attributes["y"])-offsetY);
					Barrier newBarrier = new Barrier(objectLayer, globalParticles, pos, barrierType, rotateBarrier, barrierDeactivated);
					newBarrier.sortZ = 15.0f;
					objectLayer.AddChild(newBarrier);
					barrierList.Add(newBarrier);
				}
				else if (childNode.attributes["type"] == "Powerup") {
					Vector2 pos = new Vector2(float.Parse(childNode.attributes["x"]), -float.Parse(childNode.attributes["y"]));
					Powerup newPowerup = new Powerup(pos);
					// Power-ups are activated as soon as they are placed.
					newPowerup.activatePowerup();
					newPowerup.sortZ = 11.0f;
					powerupList.Add(newPowerup);
					objectLayer.AddChild(newPowerup);
				}
				else if (childNode.attributes["type"] == "PlayerSpawn") {
					// A later PlayerSpawn overwrites an earlier one. With none, the spawn stays at
					// 0,0.
					playerSpawn.x = float.Parse(childNode.attributes["x"]);
					playerSpawn.y = -float.Parse(childNode.attributes["y"]);
				}
				else {
					// Unknown types are logged and skipped.
					Debug.Log("SRTilemap: UNKNOWN OBJECT TYPE IN MAP: "+childNode.attributes["type"]);
				}
			}
		}
	}
}
