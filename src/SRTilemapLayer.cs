/*
 * Turns one CSV tile layer into a flat tile array and a grid of 16-by-16 children. When collisions
 * are on, edge tiles become physics-bodied SRTile objects; all other tiles are plain sprites.
 * Later calls hide children that are far from a given center.
 */
using UnityEngine;

public class SRTilemapLayer : FContainer {

	private float tileWidth = 16;
	private float tileHeight = 16;
	
	private int[] tileArray;
	public int tilesWide;
	public int tilesHigh;
	
	private float lastCenterX;
	private float lastCenterY;
	
	public FShader shader;
	
	public SRTilemapLayer(string elementBase) {
		shader = FShader.Basic;
	}
	
	public int[] getTileArray() {
		return tileArray;
	}
	
	/// <summary>
	/// Width comes from the first line's comma fields, minus one when a trailing comma leaves an
	/// empty last field. Height counts every line, including empty ones, while the fill loop skips
	/// empty lines and empty fields.
	/// </summary>
	public void LoadText(string text, bool collisionBodies, Vector4 colorVector) {
		string[] lines = text.Split(new char[] {'\n'});
		int width = 0;
		int height = 0;
		
		// Get # Tiles Wide. 
		string[] tiles = lines[0].Split(new char[] {','});
		tilesWide = tiles.GetLength(0);
		if (tiles[tiles.GetLength(0)-1] == string.Empty) tilesWide--;
		
		// Get # Tiles High. 
		tilesHigh = lines.GetLength(0);
		
		// Create moar tiles!
		tileArray = new int[tilesWide*tilesHigh];
		
		// Build the map.
		foreach (string line in lines) {
			if (line != string.Empty) {
				string[] lineTiles = line.Split(new char[] {','});					
				width = 0;
				foreach (string tile in lineTiles) {
					if (tile != string.Empty) {
						int tilenum = int.Parse(tile);	
						// The array is row-major: with 30 tiles wide, column 3 of row 2 lands at
						// index 63.
						tileArray[width+(height*tilesWide)] = tilenum;
						width++;
					}
				}
				height++;
			}
		}		
		
		buildTiles(collisionBodies, colorVector);
	}
	
	protected void buildTiles(bool collisionBodies, Vector4 colorVector) {
		for (int h = 0; h < tilesWide; h++) {
			for (int v = 0; v < tilesHigh; v++) {
				int tileNum = tileArray[h+(v*tilesWide)];
				
				bool useCollisionBodies = collisionBodies;
				// Tile 0 is empty and gets no child.
				if (tileNum > 0) {
					// h is the column and v the row, and positions are tile centers: h 2, v 1
					// gives x 40, y -24.
					float posX = ((h*tileWidth) + tileWidth/2);
					float posY = ((-v*tileHeight) - tileHeight/2);
					
					if (useCollisionBodies) {
						useCollisionBodies = needsCollisionBody(h, v);
					}
					
					if (useCollisionBodies) {
						SRTile newTile = new SRTile(tileNum, posX, posY);
						newTile.tileSprite.shader = shader;
						newTile.tileSprite.color = new Color(colorVector.x, colorVector.y, colorVector.z, colorVector.w);
						AddChild(newTile);
						
						if (tileNum == 19 || tileNum == 20)
							newTile.tileSprite.color = new Color(0.8f, 0.8f, 0.8f, 1.0f);						
					}
					else {
						FSprite newTile = new FSprite("obnetix-tile-"+tileNum);
						newTile.shader = shader;
						newTile.color = new Color(colorVector.x, colorVector.y, colorVector.z, colorVector.w);
						newTile.x = posX;
						newTile.y = posY;
						AddChild(newTile);
					}
				}
			}		
		}
	}
		
	/// <summary>
	/// True when the tile or any of its in-bounds neighbours is empty, so only tiles on an edge get
	/// bodies. Neighbours outside the map do not count.
	/// </summary>
	private bool needsCollisionBody(int tileX, int tileY) {
		for (int h = tileX-1; h <= tileX+1; h++) {
			for (int v = tileY-1; v <= tileY+1; v++) {
				if (h >= 0 && h < tilesWide && v >= 0 && v < tilesHigh) {
					int tile = tileArray[h+(v*tilesWide)];
					if (tile == 0) {
						return true;
					}
				}
			}		
		}
		return false;			
	}
	
	public void cullTileMapVisibility(float centerX, float centerY, float scale) {
		// Rescans only after the center moves more than 64 units on either axis since the last
		// rescan; both stored values start at zero. Children stay visible within 1000 units
		// horizontally and 600 vertically of the center.
		if (Mathf.Abs(lastCenterX - centerX) > 64 || Mathf.Abs(lastCenterY - centerY) > 64) {
			lastCenterX = centerX;
			lastCenterY = centerY;
	
			for (int i = 0, count = _childNodes.Count; i < count; ++i) {
				FNode item = _childNodes[i];
				if (item.x < (centerX+1000) && item.x > (centerX-1000)) {
					if (item.y < (centerY+600) && item.y > (centerY-600)) {
						item.isVisible = true;
					}
					else {
						item.isVisible = false;
					}
				}
				else {
					item.isVisible = false;
				}
			}
		}
	}
}
