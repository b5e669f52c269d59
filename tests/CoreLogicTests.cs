/*
 * Each test drives the game's own classes directly and checks their results against numbers worked
 * out by hand. The tracker test uses the full TestGame.Boot because it reads the SRStatsTracker
 * singleton, while the tile tests need only BootEngineOnly. ProbeLayer is a subclass that exposes
 * the layer's protected child list, so the tests can inspect the tiles that LoadText builds.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game's own logic that needs no other part: line intersection, line quads, rolling
/// averages, the stats tracker's path sampling and tile layers.
/// </summary>
public class CoreLogicTests
{
	[Fact]
	public void LinesIntersectCrossingParallelAndCollinear()
	{
		float s, t;
		// The segments meet at x = 1, which is halfway along each one, so both s and t come out as
		// 0.5.
		Assert.True(VectorUtils.LinesIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, -1), new Vector2(1, 1), out s, out t));
		Assert.Equal(0.5f, s);
		Assert.Equal(0.5f, t);

		Assert.False(VectorUtils.LinesIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1), out s, out t));
		// Collinear segments that do not overlap are still expected to return true, while parallel
		// segments that lie apart return false.
		Assert.True(VectorUtils.LinesIntersect(new Vector2(0, 0), new Vector2(2, 0), new Vector2(3, 0), new Vector2(5, 0), out s, out t));
		// A first segment of zero length is expected to return false.
		Assert.False(VectorUtils.LinesIntersect(new Vector2(1, 1), new Vector2(1, 1), new Vector2(0, 0), new Vector2(2, 0), out s, out t));
	}

	[Fact]
	public void LineQuadCoversSegmentAndRefusesTinyOnes()
	{
		FDrawingQuad quad = new FDrawingQuad(Color.white);
		FDrawingCursor cursor = new FDrawingCursor();
		Assert.True(quad.SetLineVertices(new Vector2(0, 0), new Vector2(10, 0), 4, cursor));
		Assert.Equal(new Vector2(0, 2), quad.tlVertice);
		Assert.Equal(new Vector2(0, -2), quad.blVertice);
		Assert.Equal(new Vector2(10, 2), quad.trVertice);
		Assert.Equal(new Vector2(10, -2), quad.brVertice);
		Assert.Equal(new Vector2(1, 0), cursor.direction);

		// A segment only 0.3 long is refused, and the quad keeps the vertices from the previous
		// call.
		Assert.False(quad.SetLineVertices(new Vector2(5, 5), new Vector2(5.3f, 5), 4, cursor));
		Assert.Equal(new Vector2(0, 2), quad.tlVertice);
	}

	[Fact]
	public void RollingAveragesKeepTheirWindowAndReset()
	{
		// The window starts full of the seed value. Adding 6 gives (2+2+2+6)/4 = 3. After reset
		// the window holds zeros, so adding 8 gives 8/4 = 2.
		RollingAverageFloat floats = new RollingAverageFloat(2f, 4);
		Assert.Equal(2f, floats.getAverage());
		floats.add(6f);
		Assert.Equal(3f, floats.getAverage());
		for (int i = 0; i < 4; i++) floats.add(10f);
		Assert.Equal(10f, floats.getAverage());
		floats.reset();
		Assert.Equal(0f, floats.getAverage());
		floats.add(8f);
		Assert.Equal(2f, floats.getAverage());

		RollingAverageVector2 vectors = new RollingAverageVector2(Vector2.zero, 2);
		vectors.add(new Vector2(4, 2));
		vectors.add(new Vector2(2, 2));
		vectors.add(new Vector2(6, 6));
		Assert.Equal(new Vector2(4, 4), vectors.getAverage());
		vectors.reset();
		Assert.Equal(Vector2.zero, vectors.getAverage());

		RollingAverageVector3 vectors3 = new RollingAverageVector3(Vector3.one, 2);
		vectors3.add(new Vector3(3, 3, 3));
		Assert.Equal(new Vector3(2, 2, 2), vectors3.getAverage());
	}

	[Fact]
	public void StatsTrackerSamplesPathAtItsInterval()
	{
		TestGame.Boot();
		SRStatsTracker tracker = SRStatsTracker.Instance;
		tracker.clearStats();
		tracker.gameState = 1;
		tracker.addPosition(0.25f, 1f, 1f);
		tracker.addPosition(0.25f, 2f, 2f);
		tracker.addPosition(0.3f, 12.7f, -3.4f);
		tracker.addPosition(0.1f, 5f, 5f);
		tracker.addPosition(1.5f, 7f, 7f);
		tracker.addPosition(0f, 9f, 9f);
		// Only three of the six positions appear in the path, so points are taken only at certain
		// accumulated times. Coordinates are cut toward zero (12.7, -3.4 becomes 12,-3), and each
		// point ends with a colon.
		Assert.EndsWith("&PPL=12,-3:7,7:9,9:", tracker.getStatURL());
		tracker.clearStats();
	}

	[Fact]
	public void TileLayerLoadsCsvAndCullsFarTiles()
	{
		TestGame.BootEngineOnly();
		ProbeLayer layer = new ProbeLayer();
		// Each row has a trailing comma, but the layer is still expected to be 3 tiles wide.
		layer.LoadText("1,1,1,\n1,0,5,\n1,1,1,", false, new Vector4(1, 1, 1, 1));
		Assert.Equal(3, layer.tilesWide);
		Assert.Equal(3, layer.tilesHigh);
		Assert.Equal(new int[] { 1, 1, 1, 1, 0, 5, 1, 1, 1 }, layer.getTileArray());
		Assert.Null(GameObject.Find("tileGO"));

		layer.cullTileMapVisibility(2000f, 0f, 1f);
		Assert.DoesNotContain(layer.children, node => node.isVisible);
		layer.cullTileMapVisibility(24f, -24f, 1f);
		Assert.DoesNotContain(layer.children, node => !node.isVisible);
	}

	[Fact]
	public void CollisionLayerGivesBodiesToEdgeTilesOnly()
	{
		TestGame.BootEngineOnly();
		ProbeLayer layer = new ProbeLayer();
		// The only empty cell is the last one of the middle row. The expected count of 5 matches
		// the filled cells that touch it, diagonals included.
		layer.LoadText("1,1,1,1,1\n1,1,1,1,1\n1,1,1,1,0\n1,1,1,1,1\n1,1,1,1,1", true, new Vector4(1, 1, 1, 1));
		int bodies = 0;
		foreach (FNode node in layer.children)
		{
			if (node is SRTile) bodies++;
		}
		Assert.Equal(5, bodies);
	}

	/// <summary>
	/// SRTilemapLayer keeps its tiles in the protected _childNodes list, so this subclass makes
	/// that list public for the assertions.
	/// </summary>
	private class ProbeLayer : SRTilemapLayer
	{
		public ProbeLayer() : base("obnetix-tiles") { }

		public System.Collections.Generic.List<FNode> children { get { return _childNodes; } }
	}
}
