/*
 * Generates a random level as map XML in the same TMX form as the map files, for
 * SRTilemap.procGenTMX to parse. The Collision layer is walled all round with a two tile corridor
 * kept open inside the wall, some random rooms in the middle and a two tile exit in the top or
 * bottom wall. Objects are only placed on open tiles that a flood fill from the corridor reaches,
 * so each of them, the player's spawn and the exit are reachable from one another.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SRProcGenTilemap {
	private const int BACKGROUND_TILE = 2;
	private const int WALL_TILE = 1;
	private const int TILE_SIZE = 16;
	
	private static string[] enemyTypes = {"EnemySentry", "EnemyCleaner", "EnemyTurret"};
	
	private int tilesWide;
	private int tilesHigh;
	
	private int[] tiles;			// Collision layer, row-major, 0 is open.
	private bool[] reachable;		// Open tiles the flood fill reached that have no object yet.
	
	public SRProcGenTilemap(int tilesWide, int tilesHigh) {
		this.tilesWide = tilesWide;
		this.tilesHigh = tilesHigh;
	}
	
	public string generateMap() {
		tiles = new int[tilesWide*tilesHigh];
		for (int i = 0; i < tiles.Length; i++) {
			int col = i % tilesWide;
			int row = i / tilesWide;
			if (col == 0 || row == 0 || col == tilesWide-1 || row == tilesHigh-1) {
				tiles[i] = WALL_TILE;
			}
		}
		
		// Inner walls are the outlines of a few rooms kept off the two tiles inside the outer wall.
		for (int rooms = Random.Range(2, 5); rooms > 0; rooms--) {
			int left = Random.Range(3, tilesWide-11);
			int top = Random.Range(3, tilesHigh-9);
			int right = left+Random.Range(5, 9);
			int bottom = top+Random.Range(5, 7);
			for (int col = left; col <= right; col++) {
				for (int row = top; row <= bottom; row++) {
					if (col == left || col == right || row == top || row == bottom) tiles[col+row*tilesWide] = WALL_TILE;
				}
			}
			// Most rooms get a two tile door in their top or bottom wall; the rest, and rooms whose
			// door another room walls up, stay closed.
			if (Random.Range(0, 4) > 0) {
				int door = Random.Range(left+1, right-1)+(Random.Range(0, 2) == 0 ? top : bottom)*tilesWide;
				tiles[door] = 0;
				tiles[door+1] = 0;
			}
		}
		
		// The exit sits in the top or bottom wall, next to the open corridor.
		int exitCol = Random.Range(2, tilesWide-3);
		int exitRow = Random.Range(0, 2) == 0 ? 0 : tilesHigh-1;
		tiles[exitCol+exitRow*tilesWide] = 19;
		tiles[exitCol+1+exitRow*tilesWide] = 20;
		
		floodFill(1+tilesWide);
		
		StringBuilder objects = new StringBuilder();
		objects.Append(objectXML("PlayerSpawn", pickOpenTile(), ""));
		for (int i = Random.Range(2, 5)-1; i >= 0; i--) {
			// The last spawner always may spawn the target kind; the others by chance.
			bool spawnsTarget = i == 0 || Random.Range(0, 2) == 0;
			objects.Append(objectXML("AnimalSpawner", pickOpenTile(), "<properties><property name=\"SpawnsTargetAnimal\" value=\""+(spawnsTarget ? "true" : "false")+"\"/></properties>"));
		}
		for (int i = Random.Range(3, 7); i > 0; i--) {
			objects.Append(objectXML(enemyTypes[Random.Range(0, enemyTypes.Length)], pickOpenTile(), ""));
		}
		
		int[] background = new int[tiles.Length];
		System.Array.Fill(background, BACKGROUND_TILE);
		
		return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n"
			+"<map version=\"1.0\" orientation=\"orthogonal\" width=\""+tilesWide+"\" height=\""+tilesHigh+"\" tilewidth=\""+TILE_SIZE+"\" tileheight=\""+TILE_SIZE+"\">\n"
			+"<tileset firstgid=\"1\" name=\"obnetix-tiles\" tilewidth=\""+TILE_SIZE+"\" tileheight=\""+TILE_SIZE+"\"><image source=\"../Textures/obnetix-tiles.png\"/></tileset>\n"
			+layerXML("Background", "", background)
			+layerXML("Collision", "<properties><property name=\"collisionBodies\" value=\"true\"/></properties>", tiles)
			+"<objectgroup name=\"Objects\">\n"+objects+"</objectgroup>\n"
			+"</map>\n";
	}
	
	/// <summary>
	/// Marks the open tiles joined to start through their four sides. The outer wall keeps every
	/// step inside the map, so no bounds checks are needed.
	/// </summary>
	private void floodFill(int start) {
		reachable = new bool[tiles.Length];
		reachable[start] = true;
		Queue<int> open = new Queue<int>();
		open.Enqueue(start);
		while (open.Count > 0) {
			int i = open.Dequeue();
			foreach (int next in new int[] {i-1, i+1, i-tilesWide, i+tilesWide}) {
				if (tiles[next] == 0 && !reachable[next]) {
					reachable[next] = true;
					open.Enqueue(next);
				}
			}
		}
	}
	
	/// <summary>
	/// A random reachable tile whose eight neighbours are all open, so the object has room around
	/// it. The tile is taken, so no two objects share one.
	/// </summary>
	private int pickOpenTile() {
		while (true) {
			int i = Random.Range(0, tiles.Length);
			if (reachable[i] && tiles[i-tilesWide-1]+tiles[i-tilesWide]+tiles[i-tilesWide+1]+tiles[i-1]+tiles[i+1]+tiles[i+tilesWide-1]+tiles[i+tilesWide]+tiles[i+tilesWide+1] == 0) {
				reachable[i] = false;
				return i;
			}
		}
	}
	
	/// <summary>
	/// Objects stand at their tile's centre in map points, y down; the parser negates y.
	/// </summary>
	private string objectXML(string type, int tile, string properties) {
		return "<object type=\""+type+"\" x=\""+((tile % tilesWide)*TILE_SIZE+TILE_SIZE/2)+"\" y=\""+((tile / tilesWide)*TILE_SIZE+TILE_SIZE/2)+"\">"+properties+"</object>\n";
	}
	
	/// <summary>
	/// The CSV rows end in a comma except the last, and the data holds no newline before the first
	/// row or after the last, since SRTilemapLayer.LoadText counts every line as a row.
	/// </summary>
	private string layerXML(string name, string properties, int[] layerTiles) {
		StringBuilder csv = new StringBuilder();
		for (int i = 0; i < layerTiles.Length; i++) {
			csv.Append(layerTiles[i]);
			if (i < layerTiles.Length-1) csv.Append((i+1) % tilesWide == 0 ? ",\n" : ",");
		}
		return "<layer name=\""+name+"\" width=\""+tilesWide+"\" height=\""+tilesHigh+"\">"+properties+"<data encoding=\"csv\">"+csv+"</data></layer>\n";
	}
}
