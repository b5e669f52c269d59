using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Generated levels: SRTilemap builds a whole level from one, and what it places can be reached.
/// </summary>
public class ProcGenTests
{
	[Fact]
	public void ProcGenTMXBuildsALevel()
	{
		TestGame.BootEngineOnly();
		SRTilemap tilemap = new SRTilemap();
		tilemap.procGenTMX();

		Assert.Equal(new[] { "Background", "Collision" }, tilemap.layerNames);
		SRTilemapLayer collision = tilemap.tilemapLayers[1];
		Assert.Equal(30, collision.tilesWide);
		Assert.Equal(20, collision.tilesHigh);
		int col = (int)tilemap.playerSpawn.x / 16, row = (int)-tilemap.playerSpawn.y / 16;
		Assert.InRange(col, 1, 28);
		Assert.InRange(row, 1, 18);
		Assert.Equal(0, collision.getTileArray()[col + row * 30]);
		Assert.Contains(tilemap.animalList, animal => animal.animalType == tilemap.targetAnimalType);
		Assert.NotEmpty(tilemap.enemyList);
		Assert.NotNull(tilemap.enemyList[0].pathfindingComponent.getPathfindingRef());
	}

	[Fact]
	public void ExitAndEveryPlacedObjectAreReachableFromTheSpawn()
	{
		UnityEngine.Random.InitState(1);
		for (int n = 0; n < 20; n++)
		{
			XElement map = XElement.Parse(new SRProcGenTilemap(30, 20).generateMap());
			int[] tiles = map.Elements("layer").Single(layer => (string)layer.Attribute("name") == "Collision").Element("data").Value
				.Split(new[] { ',', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
			List<XElement> objects = map.Element("objectgroup").Elements("object").ToList();
			Func<XElement, int> tileOf = o => (int)o.Attribute("x") / 16 + (int)o.Attribute("y") / 16 * 30;
			Assert.Contains(objects, o => (string)o.Attribute("type") == "AnimalSpawner" && o.ToString().Contains("\"SpawnsTargetAnimal\" value=\"true\""));

			bool[] reached = new bool[tiles.Length];
			Queue<int> open = new Queue<int>(objects.Where(o => (string)o.Attribute("type") == "PlayerSpawn").Select(tileOf));
			while (open.Count > 0)
			{
				int i = open.Dequeue();
				if (i < 0 || i >= tiles.Length || reached[i] || tiles[i] != 0) continue;
				reached[i] = true;
				if (i % 30 > 0) open.Enqueue(i - 1);
				if (i % 30 < 29) open.Enqueue(i + 1);
				open.Enqueue(i - 30);
				open.Enqueue(i + 30);
			}

			Assert.All(objects, o => Assert.True(reached[tileOf(o)], o.ToString()));
			int[] exits = Enumerable.Range(0, tiles.Length).Where(i => tiles[i] == 19 || tiles[i] == 20).ToArray();
			Assert.NotEmpty(exits);
			Assert.Contains(exits, i => new[] { i - 1, i + 1, i - 30, i + 30 }.Any(j => j >= 0 && j < tiles.Length && reached[j]));
		}
	}
}
