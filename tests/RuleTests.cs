/*
 * Checks the rules jobs rest on: unreachable build targets, room and door placement, power
 * networks and the ship battery, mining thresholds, sprite animation, and wall, wire and door
 * sprites. Each test builds its own Play and lays out tiles by offset from the ship's supply tile,
 * usually after clearing deposits below the ship. It then clicks, drags or runs frames and checks
 * tiles, the job queue, totals and messages.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
	[Fact]
	public void UnreachableJobGivesAMessageAndSpendsNothing()
	{
		Play play = new Play();
		play.ClearBelowShip();
		// The border of (-4,-4) to (-2,-2) becomes wall, so the only floor tile, (-3,-3), is
		// closed in and its dispenser job cannot be reached.
		play.Room(-4, -4, -2, -2);
		Tile inside = play.At(-3, -3);
		play.Run("ui MouseController.SetMode Dispenser");
		play.Click(inside);

		Assert.True(play.RunUntil(() => play.Messages.Contains("I can't get to the location for Build Water Dispenser at " + inside.X + "," + inside.Y + "!"), 500));
		// Two hundred more frames give the job time to draw on resources, and the checks below
		// must still hold.
		play.Run("frames 200");
		Assert.Equal((50, 140), (play.Total("Copper"), play.Total("Steel")));
		Assert.Equal(Tile.TileType.Floor, inside.Type);
		Assert.True(inside.WaitingBuild);
	}

	[Fact]
	public void RoomPlacementRules()
	{
		Play play = new Play();
		play.ClearBelowShip();
		play.Run("ui MouseController.SetMode Room");
		// This drag reaches rows +1 and +2, inside the ship, and queues no jobs; the next one
		// covers the condenser at (-4,-5) and queues none either.
		play.Drag(play.At(-2, -1), play.At(-1, 2));
		Assert.Equal(0, JobQueue.Instance.JobCount);
		play.Set(-4, -5, Tile.TileType.Condenser);
		play.Drag(play.At(-4, -4), play.At(-3, -5));
		Assert.Equal(0, JobQueue.Instance.JobCount);

		play.Set(-3, -2, Tile.TileType.Wall);
		// The 3 by 3 drag covers 9 tiles; the one already a wall at (-3,-2) gets no job, leaving
		// 8.
		play.Drag(play.At(-4, -2), play.At(-2, -4));
		Assert.Equal(8, JobQueue.Instance.JobCount);
		Assert.False(play.At(-3, -2).WaitingBuild);
		// This drag shares (-2,-4) with the room just queued, and (-1,-5) is expected to stay
		// unmarked.
		play.Drag(play.At(-2, -4), play.At(-1, -5));
		Assert.False(play.At(-1, -5).WaitingBuild);
	}

	[Fact]
	public void DoorPlacementRules()
	{
		Play play = new Play();
		play.ClearBelowShip();
		play.Set(-3, -2, Tile.TileType.Wall);
		play.Set(-3, -4, Tile.TileType.Wall);
		play.Set(-2, -3, Tile.TileType.Wall);
		Tile wall = play.Set(-3, -3, Tile.TileType.Wall);
		play.Run("ui MouseController.SetMode Door");
		// The wall at (-3,-3) has walls above, below and to the right, and clicking it queues no
		// door.
		play.Click(play.At(-4, -3));
		play.Click(wall);
		Assert.False(wall.WaitingBuild);

		// With its right neighbour soil, the wall keeps walls only above and below, so the click
		// queues a door that is built vertical.
		play.Set(-2, -3, Tile.TileType.Soil);
		play.Click(wall);
		Assert.True(wall.WaitingBuild);
		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(Tile.TileType.Door, wall.Type);
		Assert.Equal(Tile.Orientation.Vertical, wall.TileOrientation);
		Assert.Equal("Vert_", Play.Field<string>(wall, "doorPrefix"));
	}

	[Fact]
	public void PowerNetworksAndTheBattery()
	{
		Play play = new Play();
		play.ClearBelowShip();
		Tile panel = play.Set(-4, -4, Tile.TileType.Generator);
		// With PowerRequired at -10, the generator meets the condenser's draw of 5, and the two
		// share a network apart from the ship's.
		panel.PowerRequired = -10;
		Tile condenser = play.Set(-4, -5, Tile.TileType.Condenser);
		condenser.HasPowerLines = true;
		condenser.PowerRequired = 5;
		LevelManager.Instance.UpdatePowerNodes();
		play.Run("frames 1");
		int ship = play.At(1, 0).PowerNetwork;
		Assert.NotEqual(ship, panel.PowerNetwork);
		Assert.Equal(panel.PowerNetwork, condenser.PowerNetwork);
		Assert.True(PowerManager.Instance.NetworkIsPowered(panel.PowerNetwork));
		// A draw of 15 is more than the generator's 10, so the network loses power; network -1 is
		// expected unpowered too.
		condenser.PowerRequired = 15;
		play.Run("frames 1");
		Assert.False(PowerManager.Instance.NetworkIsPowered(panel.PowerNetwork));
		Assert.False(PowerManager.Instance.NetworkIsPowered(-1));

		// Lines from (-4,-3) up to (-4,0) join the condenser's network to the ship's, which is
		// powered while the battery is not.
		for (int dy = -3; dy <= 0; dy++)
		{
			play.At(-4, dy).HasPowerLines = true;
		}
		LevelManager.Instance.UpdatePowerNodes();
		play.Run("frames 1");
		Assert.Equal(play.At(1, 0).PowerNetwork, condenser.PowerNetwork);
		Assert.True(PowerManager.Instance.NetworkIsPowered(condenser.PowerNetwork));
		Assert.False(PowerManager.Instance.BatteryNetworkIsPowered());
		play.Worker.ShipStoredPower = 60;
		Assert.False(PowerManager.Instance.NetworkIsPowered(condenser.PowerNetwork));
	}

	[Fact]
	public void MiningThresholdsAndGetResources()
	{
		Play play = new Play();
		Tile mine = play.Set(-2, 0, Tile.TileType.Mine);
		mine.ResourceType = "Steel";
		mine.HasPowerLines = true;
		mine.PowerRequired = 5;
		LevelManager.Instance.UpdatePowerNodes();
		play.Run("frames 1");

		// 159 units queue nothing and one more queues a job, a total of 160; another 100 leaves 50
		// in the mine and no second job.
		mine.DoMining(159);
		Assert.Equal(0, JobQueue.Instance.JobCount);
		mine.DoMining(1);
		Assert.Equal(1, JobQueue.Instance.JobCount);
		mine.DoMining(100);
		Assert.Equal((50, 1), (mine.ResourceAmount, JobQueue.Instance.JobCount));
		// Asking for 60 returns only the 50 held.
		Assert.Equal(50, mine.GetResources(60));

		mine.DoMining(10);
		Assert.Equal(2, mine.GetResources(50));
		mine.DoMining(158);
		Assert.Equal(2, JobQueue.Instance.JobCount);

		// With ShipStoredPower set to 10, a further DoMining(10) is expected to leave
		// ResourceAmount at 40.
		play.Worker.ShipStoredPower = 10;
		mine.DoMining(10);
		Assert.Equal(40, mine.ResourceAmount);
	}

	[Fact]
	public void SpriteAnimatorLoopsOrStopsOnItsLastFrame()
	{
		Play play = new Play();
		GameObject o = new GameObject();
		SpriteRenderer sr = o.AddComponent<SpriteRenderer>();
		SpriteAnimator animator = o.AddComponent<SpriteAnimator>();
		// Two animations share three frames with a 0.15 delay: Spin loops and Once does not.
		Sprite[] frames = { new Sprite(), new Sprite(), new Sprite() };
		foreach (bool loop in new[] { true, false })
		{
			SpriteAnimator.Animation a = new SpriteAnimator.Animation();
			a.Name = loop ? "Spin" : "Once";
			a.Frames = frames;
			a.frameDelay = 0.15f;
			a.Loop = loop;
			animator.Animations.Add(a);
		}
		play.Run("frames 1");

		// Play shows the first frame at once; after 10 frames Once has stopped on its last frame
		// while Spin keeps going.
		animator.Play("Once");
		Assert.Same(frames[0], sr.sprite);
		play.Run("frames 10");
		Assert.False(animator.IsPlaying);
		Assert.Same(frames[2], sr.sprite);

		animator.Play("Spin");
		play.Run("frames 10");
		Assert.True(animator.IsPlaying);
		Assert.Contains(sr.sprite, frames);
		// An unknown name stops playback.
		animator.Play("Unknown");
		Assert.False(animator.IsPlaying);
	}

	[Fact]
	public void WallAndWireSpritesFollowTheirNeighbours()
	{
		Play play = new Play();
		play.ClearBelowShip();
		play.Set(-3, -2, Tile.TileType.Wall);
		play.Set(-4, -3, Tile.TileType.Wall);
		Tile wall = play.Set(-3, -3, Tile.TileType.Wall);
		// With wall neighbours above and to the left the sprite index is 1 + 8; with all four it
		// is 15.
		Assert.Same(TileManager.Instance.wallSprite[1 + 8], TileManager.Instance[wall]);
		play.Set(-2, -3, Tile.TileType.Wall);
		play.Set(-3, -4, Tile.TileType.Wall);
		Assert.Same(TileManager.Instance.wallSprite[15], TileManager.Instance[wall]);
		// A set type renders that tile alone; FixWalls renders the walls beside a tile again.
		SpriteRenderer shown = Play.Field<TileScript>(wall, "tileScript").GetComponent<SpriteRenderer>();
		Assert.Same(TileManager.Instance.wallSprite[1 + 8], shown.sprite);
		LevelManager.Instance.FixWalls(play.At(-3, -4));
		Assert.Same(TileManager.Instance.wallSprite[15], shown.sprite);

		Assert.Null(TileManager.Instance.WireSprite(wall.X, wall.Y));
		wall.HasPowerLines = true;
		play.At(-2, -3).HasPowerLines = true;
		// With lines on the wall and its right neighbour the wire sprite is index 2; a door set
		// among walls on all four sides gets doorSprite[0] and Horizontal.
		Assert.Same(TileManager.Instance.wireSprite[2], TileManager.Instance.WireSprite(wall.X, wall.Y));
		Tile door = play.Set(-3, -3, Tile.TileType.Door);
		Assert.Same(TileManager.Instance.doorSprite[0], TileManager.Instance[door]);
		Assert.Equal(Tile.Orientation.Horizontal, door.TileOrientation);
	}
}
