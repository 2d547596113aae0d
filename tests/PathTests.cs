/*
 * Checks Path.FindPath on a width-5 map split by a wall column at x = 1. OpenMap lays the walls,
 * and Find searches with Tile's normal entry cost, blocked cost and estimate. The two tests differ
 * only in whether (1,4) is left open.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// The scripts keep static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PathTests
{
	static Map OpenMap(int width, params (int x, int y)[] walls)
	{
		Map map = new Map(width);
		foreach ((int x, int y) in walls)
		{
			Tile t = map.GetTileAt(x, y);
			t.TileTypeChanged += tile => { };
			t.Type = Tile.TileType.Wall;
		}
		return map;
	}

	static Queue<Tile> Find(Map map, int sx, int sy, int ex, int ey)
	{
		return Path.FindPath(map.GetTileAt(sx, sy), map.GetTileAt(ex, ey), Tile.CostToEnterNormal, Tile.BlockedCost, Tile.CostEstimate);
	}

	[Fact]
	public void PathGoesAroundWallsAndEndsAtTheEnd()
	{
		// Only (1,4) is open in the wall column, so any route from (0,0) to (2,0) must pass
		// through it.
		Map map = OpenMap(5, (1, 0), (1, 1), (1, 2), (1, 3));
		List<Tile> steps = Find(map, 0, 0, 2, 0).ToList();

		Assert.Equal(map.GetTileAt(2, 0), steps.Last());
		Assert.DoesNotContain(map.GetTileAt(0, 0), steps);
		Tile previous = map.GetTileAt(0, 0);
		foreach (Tile step in steps)
		{
			// Each step must be one estimate unit from the tile before, starting from the start
			// tile, which the queue leaves out.
			Assert.Equal(1, Tile.CostEstimate(previous, step));
			Assert.NotEqual(Tile.TileType.Wall, step.Type);
			previous = step;
		}
		Assert.Contains(map.GetTileAt(1, 4), steps);
	}

	[Fact]
	public void UnreachableEndGivesAnEmptyPath()
	{
		Map map = OpenMap(5, (1, 0), (1, 1), (1, 2), (1, 3), (1, 4));
		Assert.Empty(Find(map, 0, 0, 3, 3));
	}
}
