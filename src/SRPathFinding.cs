/*
 * The pathfinding grid, built from the Collision layer's tile numbers: tile 0 is open and any other
 * tile is a wall. Rows run from the top of the map, as SRTilemapLayer lays them out, so tile
 * (col, row) is centred at (col*16+8, -row*16-8) points. findPath walks the open tiles breadth
 * first, one step up, down, left or right at a time, which gives the fewest tiles between two
 * points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SRPathFinding {
	private float tileSize = 16;
	
	private int[] tileArray;
	private int tilesWide;
	private int tilesHigh;
	
	public SRPathFinding(int[] newTileArray, int newTilesWide, int newTilesHigh) {
		tileArray = newTileArray;
		tilesWide = newTilesWide;
		tilesHigh = newTilesHigh;
	}
	
	/// <summary>
	/// The centres of the tiles to walk through from the start point's tile to the end point's,
	/// the start tile left out, so a start and end in one tile give an empty list. Null when there
	/// is no way through, or when either point is outside the map or on a wall.
	/// </summary>
	public List<Vector2> findPath(Vector2 startPoint, Vector2 endPoint) {
		int start = getOpenTileIndex(startPoint);
		int end = getOpenTileIndex(endPoint);
		if (start < 0 || end < 0) {
			return null;
		}
		
		// Each tile reached keeps the tile it was reached from, so the path can be read back from
		// the end. -1 marks a tile not reached yet.
		int[] cameFrom = new int[tileArray.Length];
		for (int i = 0; i < cameFrom.Length; i++) {
			cameFrom[i] = -1;
		}
		cameFrom[start] = start;
		
		Queue<int> frontier = new Queue<int>();
		frontier.Enqueue(start);
		while (frontier.Count > 0 && cameFrom[end] < 0) {
			int tile = frontier.Dequeue();
			int col = tile % tilesWide;
			int row = tile / tilesWide;
			if (col > 0) visitTile(tile, tile-1, cameFrom, frontier);
			if (col < tilesWide-1) visitTile(tile, tile+1, cameFrom, frontier);
			if (row > 0) visitTile(tile, tile-tilesWide, cameFrom, frontier);
			if (row < tilesHigh-1) visitTile(tile, tile+tilesWide, cameFrom, frontier);
		}
		
		if (cameFrom[end] < 0) {
			return null;
		}
		
		List<Vector2> path = new List<Vector2>();
		for (int tile = end; tile != start; tile = cameFrom[tile]) {
			path.Insert(0, getTileCentre(tile));
		}
		return path;
	}
	
	/// <summary>
	/// The centres of the open tiles lying within radius points of centre.
	/// </summary>
	public List<Vector2> getOpenPointsWithin(Vector2 centre, float radius) {
		List<Vector2> points = new List<Vector2>();
		for (int tile = 0; tile < tileArray.Length; tile++) {
			Vector2 point = getTileCentre(tile);
			if (tileArray[tile] == 0 && (point - centre).magnitude <= radius) {
				points.Add(point);
			}
		}
		return points;
	}
	
	private void visitTile(int fromTile, int tile, int[] cameFrom, Queue<int> frontier) {
		if (tileArray[tile] == 0 && cameFrom[tile] < 0) {
			cameFrom[tile] = fromTile;
			frontier.Enqueue(tile);
		}
	}
	
	/// <summary>
	/// The index of the open tile under the point, or -1 for a wall or a point off the map.
	/// </summary>
	private int getOpenTileIndex(Vector2 point) {
		int col = (int)Math.Floor(point.x / tileSize);
		int row = (int)Math.Floor(-point.y / tileSize);
		if (col < 0 || col >= tilesWide || row < 0 || row >= tilesHigh || tileArray[col+(row*tilesWide)] != 0) {
			return -1;
		}
		return col+(row*tilesWide);
	}
	
	private Vector2 getTileCentre(int tile) {
		return new Vector2((tile % tilesWide)*tileSize + tileSize/2, -(tile / tilesWide)*tileSize - tileSize/2);
	}
}
