/*
 * Each test builds a fresh Play and drives the game through text commands, clicks, drags and frame
 * runs, the way a player would through the host. Results are read from the game's singletons, such
 * as JobQueue.Instance and LevelManager.Instance, and from the host's printed output and messages.
 * Private state is read through Play.Field by reflection. Resource checks start from the ship's
 * stock of 50 copper, 25 silicon and 140 steel and subtract each build's cost.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Assets.Scripts.Controller;

/// <summary>One test a job of shared/jobs.md, each through the host's own scene, input and frames.</summary>
public class JobTests
{
	/// <summary>
	/// Reloading the game must leave the job queue empty, even after a drag made before the reload.
	/// </summary>
	[Fact]
	public void StartAGame()
	{
		Play play = new Play();
		play.Drag(play.At(-4, -2), play.At(-2, -4));
		play.Run("ui SceneManagementScript.LoadGame", "frames 1");

		Assert.Equal("Game", play.Host.Scene);
		Assert.Equal(0, JobQueue.Instance.JobCount);
		int deposits = 0, ship = 0;
		for (int x = 0; x < 40; x++)
		{
			for (int y = 0; y < 40; y++)
			{
				Tile.TileType type = play.Map.GetTileAt(x, y).Type;
				// Counts tiles whose type lies from ResourceSilicon to ResourceCopper in the
				// enum's order.
				deposits += type >= Tile.TileType.ResourceSilicon && type <= Tile.TileType.ResourceCopper ? 1 : 0;
				ship += type == Tile.TileType.Ship ? 1 : 0;
			}
		}
		// InRange is inclusive, so any count from 49 to 80 deposits passes.
		Assert.InRange(deposits, 80 - 31, 80);
		// Thirty ship tiles, matching the 30 ship sprites BuildGame gives TileManager.
		Assert.Equal(30, ship);
		Assert.Null(play.Map.GetTileAt(40, 0));
		Assert.Equal(Tile.TileType.Ship, play.At(-5, 3).Type);
		Assert.Equal(Tile.TileType.ShipConnection, play.At(1, 0).Type);
		Vector3 worker = play.Worker.transform.position;
		// The worker stands one tile above the ship tile. The casts truncate, so this holds only
		// while the worker sits on whole coordinates.
		Assert.Equal((play.Ship.X, play.Ship.Y + 1), ((int)worker.x, (int)worker.y));
		Vector3 camera = CameraController.Instance.transform.position;
		// Only x and y are compared, since the camera keeps its own z.
		Assert.Equal((worker.x, worker.y), (camera.x, camera.y));
		Assert.True(play.At(-5, 3).Powered);
		Assert.Equal(play.At(1, 0).PowerNetwork, play.At(-5, 3).PowerNetwork);
		Assert.Contains("Jobs in Queue: 0", play.Output.ToString());
		// The HUD prints the starting stock that later tests subtract costs from.
		Assert.Contains("ship copper/silicon/steel: 50/25/140", play.Output.ToString());
	}

	[Fact]
	public void PanTheCamera()
	{
		Play play = new Play();
		Vector3 start = CameraController.Instance.transform.position;
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Tile before = MouseController.Instance.TileUnderCursor;

		// Towards the map's middle, so that the tile under the screen's centre stays on the map.
		int way = start.x < 20 ? 1 : -1;
		// A point 60 units from the ship lies far beyond the 36-unit half-width of the view, e.g.
		// 400 + 60 × 11.1 ≈ 1067 pixels, which is off the screen's edge. Ten frames of panning at
		// 1 unit each move the camera 10 units toward the map's middle.
		play.Run("mouse " + (play.Ship.X + way * 60) + " " + play.Ship.Y, "frames 10");

		Assert.Equal(start.x + way * 10, CameraController.Instance.transform.position.x, 3);
		Assert.Equal(start.y, CameraController.Instance.transform.position.y, 3);
		// The cursor goes back to the centre so that the tile under it shows the camera's 10-unit
		// shift.
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Assert.Equal(before.X + way * 10, MouseController.Instance.TileUnderCursor.X);
	}

	[Fact]
	public void BuildARoom()
	{
		Play play = new Play();
		play.ClearBelowShip();
		play.Run("ui MouseController.SetMode Room");
		play.Drag(play.At(-4, -2), play.At(-2, -4));
		// A 3 × 3 drag in room mode queues one job for each of the nine tiles.
		Assert.Equal(9, JobQueue.Instance.JobCount);

		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(Tile.TileType.Floor, play.At(-3, -3).Type);
		Assert.Equal(8, new[] { play.At(-4, -2), play.At(-3, -2), play.At(-2, -2), play.At(-4, -3), play.At(-2, -3), play.At(-4, -4), play.At(-3, -4), play.At(-2, -4) }.Count(t => t.Type == Tile.TileType.Wall));
		// Steel falls by 5 for each of the 8 walls and by 1 more: 140 − 40 − 1 = 99.
		Assert.Equal(140 - 8 * 5 - 1, play.Total("Steel"));
		Assert.Contains("Wall complete at", play.Output.ToString());
	}

	[Fact]
	public void LayWire()
	{
		Play play = new Play();
		play.ClearBelowShip();
		play.Run("ui MouseController.SetMode Wire");
		Assert.True(LevelManager.Instance.WiresVisible);
		play.Drag(play.At(-1, 0), play.At(-1, -3));
		// Four tiles from y 0 down to y −3, one job each; copper then falls by one per tile.
		Assert.Equal(4, JobQueue.Instance.JobCount);
		Assert.Contains("Jobs in Queue: 4", play.Output.ToString());

		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(50 - 4, play.Total("Copper"));
		Tile end = play.At(-1, -3);
		Assert.True(end.HasPowerLines);
		Assert.Equal(play.At(1, 0).PowerNetwork, end.PowerNetwork);
		GameObject[,] wires = Play.Field<GameObject[,]>(LevelManager.Instance, "wireObjects");
		// A wire joined to the ship's connection is drawn in the level's powered colour.
		Assert.Equal(LevelManager.Instance.PoweredColor, wires[end.X, end.Y].GetComponent<SpriteRenderer>().color);

		// A run past the map's edge queues its tiles on the map. The view is centred first, so the
		// cursor stays clear of the screen's edge, where it would pan.
		CameraController.Instance.SetPosition(20, play.Ship.Y);
		// With the camera at x 20, world x −3 is at about 400 − 23 × 11.1 ≈ 144 pixels, inside the
		// screen. Of the dragged tiles only x 1 and x 0 are on the map, which gives the 2 jobs.
		play.Run("mouse 1 " + play.Ship.Y, "down 0", "frames 1", "mouse -3 " + play.Ship.Y, "frames 1", "up 0", "frames 1");
		Assert.Equal(2, JobQueue.Instance.JobCount);
	}

	/// <summary>
	/// Columns: mode, ground the machine needs, resulting type, PowerRequired, then copper, steel
	/// and silicon cost. The solar panel's negative requirement adds power, as
	/// ShipPowerDrainsAndRunsOut relies on.
	/// </summary>
	[Theory]
	[InlineData("SolarPanel", Tile.TileType.Soil, Tile.TileType.Generator, -10, 0, 1, 5)]
	[InlineData("Condenser", Tile.TileType.Soil, Tile.TileType.Condenser, 5, 5, 3, 2)]
	[InlineData("Dispenser", Tile.TileType.Floor, Tile.TileType.Dispenser, 1, 5, 4, 0)]
	[InlineData("Hydroponics", Tile.TileType.Floor, Tile.TileType.Hydroponics, 3, 3, 3, 1)]
	[InlineData("LifeSupport", Tile.TileType.Floor, Tile.TileType.LifeSupport, 5, 2, 5, 2)]
	public void BuildAMachine(string mode, Tile.TileType ground, Tile.TileType built, float power, int copper, int steel, int silicon)
	{
		Play play = new Play();
		play.ClearBelowShip();
		// The other ground is put under the first click, so that click must queue nothing.
		Tile wrong = play.Set(-3, -2, ground == Tile.TileType.Soil ? Tile.TileType.Floor : Tile.TileType.Soil);
		Tile target = play.Set(-1, -2, ground);
		play.Run("ui MouseController.SetMode " + mode);

		play.Click(wrong);
		Assert.False(wrong.WaitingBuild);
		play.Click(target);
		Assert.True(target.WaitingBuild);

		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(built, target.Type);
		Assert.Equal(power, target.PowerRequired);
		// E.g. a condenser leaves 45 copper, 137 steel and 23 silicon.
		Assert.Equal((50 - copper, 140 - steel, 25 - silicon), (play.Total("Copper"), play.Total("Steel"), play.Total("Silicon")));
	}

	[Fact]
	public void BuildABed()
	{
		Play play = new Play();
		play.ClearBelowShip();
		// The lower tile has no walkable neighbour but the upper one, so the worker builds from
		// beside the upper tile.
		Tile lower = play.Set(-2, -3, Tile.TileType.Floor);
		Tile upper = play.Set(-2, -2, Tile.TileType.Floor);
		play.Set(-3, -3, Tile.TileType.Wall);
		play.Set(-1, -3, Tile.TileType.Wall);
		play.Set(-2, -4, Tile.TileType.Wall);
		play.Run("ui MouseController.SetMode Bed");

		// Clicking the upper tile alone queues nothing; clicking the lower one marks both halves.
		play.Click(upper);
		Assert.False(upper.WaitingBuild);
		play.Click(lower);
		Assert.True(lower.WaitingBuild && upper.WaitingBuild);

		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal((Tile.TileType.Bed_0, Tile.TileType.Bed_1), (lower.Type, upper.Type));
		Assert.Equal(140 - 3, play.Total("Steel"));
	}

	[Fact]
	public void BuildADoorAndWalkThroughIt()
	{
		Play play = new Play();
		play.ClearBelowShip();
		play.Room(-5, -5, -1, -2);
		play.Run("ui MouseController.SetMode Door");
		// A corner of the room, at x −5 and y −2, is refused; the middle of its top side, at x −3,
		// takes the door.
		play.Click(play.At(-5, -2));
		Assert.False(play.At(-5, -2).WaitingBuild);
		Tile door = play.At(-3, -2);
		play.Click(door);
		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(Tile.TileType.Door, door.Type);

		play.Run("ui MouseController.SetMode Dispenser");
		play.Click(play.At(-4, -4));
		// Building inside the room makes the worker pass the door. It opens on the way and its
		// private open flag is false again once the work is done.
		Assert.True(play.RunUntil(() => door.DoorOpen, 2000));
		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(Tile.TileType.Dispenser, play.At(-4, -4).Type);
		Assert.False(Play.Field<bool>(door, "open"));
	}

	[Fact]
	public void MineOreAndCarryItToTheShip()
	{
		Play play = new Play();
		play.ClearBelowShip();
		// A full charge, so that the ship's power lasts through the long run.
		play.Worker.ShipStoredPower = 20000;
		Tile deposit = play.Set(-2, 0, Tile.TileType.ResourceCopper);
		deposit.ResourceType = "Copper";
		play.Run("ui MouseController.SetMode Mine");
		play.Click(deposit);
		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(Tile.TileType.Mine, deposit.Type);
		Assert.True(PowerManager.Instance.NetworkIsPowered(deposit.PowerNetwork));

		// Up to 1700 frames, 170 s of game time, may pass before the mine queues its pickup job.
		Assert.True(play.RunUntil(() => JobQueue.Instance.JobCount == 1, 1700));
		Assert.Equal(40, deposit.ResourceAmount);
		Assert.Contains("Created a job for resource pickup.", play.Messages);
		Assert.True(play.RunUntilIdle(1000));
		Assert.InRange(play.Carried("Copper"), 40, 50);
		// The mine costs 10 copper; everything carried counts toward the total.
		Assert.Equal(50 - 10 + play.Carried("Copper"), play.Total("Copper"));
		Assert.Contains("Supplies retrieved from the mine", play.Messages);

		// The next visit to the ship leaves the ore there.
		play.Run("ui MouseController.SetMode Room");
		play.Drag(play.At(-4, -3), play.At(-4, -3));
		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(0, play.Carried("Copper"));
	}

	[Fact]
	public void EraseTiles()
	{
		Play play = new Play();
		play.ClearBelowShip();
		Tile door = play.Set(-4, -2, Tile.TileType.Door);
		Tile bed0 = play.Set(-3, -3, Tile.TileType.Bed_0);
		Tile bed1 = play.Set(-3, -2, Tile.TileType.Bed_1);
		Tile wall = play.Set(-2, -2, Tile.TileType.Wall);
		Tile dispenser = play.Set(-1, -2, Tile.TileType.Dispenser);
		Tile panel = play.Set(-1, -4, Tile.TileType.Generator);
		Tile deposit = play.Set(-2, -4, Tile.TileType.ResourceSteel);
		play.Run("ui MouseController.SetMode Erase");

		// Every erased tile is clicked once, ship tiles and a deposit included, to show which ones
		// erase refuses.
		foreach (Tile t in new[] { door, bed1, wall, dispenser, panel, deposit, play.At(0, 1), play.At(1, 0) })
		{
			play.Click(t);
		}

		// An erased door becomes a wall; erasing one half of a bed clears both halves.
		Assert.Equal(Tile.TileType.Wall, door.Type);
		Assert.Equal((Tile.TileType.Floor, Tile.TileType.Floor), (bed0.Type, bed1.Type));
		Assert.Equal((Tile.TileType.Floor, Tile.TileType.Floor), (wall.Type, dispenser.Type));
		Assert.Equal(0, dispenser.PowerRequired);
		Assert.Equal(Tile.TileType.Soil, panel.Type);
		Assert.Equal(Tile.TileType.ResourceSteel, deposit.Type);
		Assert.Equal(Tile.TileType.Ship, play.At(0, 1).Type);
		Assert.Equal(Tile.TileType.ShipConnection, play.At(1, 0).Type);
		// Erasing plays the Break clip on one of the sound pool's sources.
		Assert.Contains(Play.Field<List<AudioSource>>(SoundManager.Instance, "audios"), a => a.clip != null && a.clip.name == "Break");
	}

	[Fact]
	public void LeaveAMode()
	{
		Play play = new Play();
		LineRenderer outline = MouseController.Instance.LineRenderer;
		play.Run("ui MouseController.SetMode Condenser", "mouse " + play.Ship.X + " " + (play.Ship.Y - 2), "frames 1");
		Assert.True(outline.enabled);
		// A right click, button 1, leaves the mode, hides the outline and clears its points.
		play.Click(play.At(0, -2), 1);
		Assert.IsType<NormalMouseMode>(MouseController.Instance.mouseMode);
		Assert.False(outline.enabled);
		Assert.Equal(0, outline.positionCount);

		play.Run("ui MouseController.SetMode Room");
		// One frame with the cursor at screen point (50, 30) is enough to drop room mode back to
		// the normal mode.
		Input.mousePosition = new Vector3(50, 30, 0);
		play.Run("frames 1");
		Assert.IsType<NormalMouseMode>(MouseController.Instance.mouseMode);

		// An unknown mode name also leaves the normal mode in place.
		play.Run("ui MouseController.SetMode Wire", "ui MouseController.SetMode Nonsense");
		Assert.IsType<NormalMouseMode>(MouseController.Instance.mouseMode);

		// A click off the map builds nothing, and the right click still leaves. The view is centred
		// first, so the cursor stays clear of the screen's edge, where it would pan.
		CameraController.Instance.SetPosition(20, play.Ship.Y);
		foreach (string mode in new[] { "Condenser", "Dispenser", "Door", "Hydroponics", "Mine", "LifeSupport", "Bed", "Room" })
		{
			play.Run("ui MouseController.SetMode " + mode, "mouse -3 " + play.Ship.Y, "down 0", "frames 1", "up 0", "frames 1", "down 1", "frames 1", "up 1", "frames 1");
			Assert.IsType<NormalMouseMode>(MouseController.Instance.mouseMode);
		}
		// A bed's lower half on the top row, y 39, would put its upper half off the map, so
		// neither click queues a job.
		Tile top = play.Map.GetTileAt(play.Ship.X, 39);
		top.Type = Tile.TileType.Floor;
		play.Run("ui MouseController.SetMode Bed");
		play.Click(top);
		play.Click(top, 1);
		Assert.IsType<NormalMouseMode>(MouseController.Instance.mouseMode);
		Assert.Equal(0, JobQueue.Instance.JobCount);
	}

	[Fact]
	public void WorkerFetchesInProportionAndHoldsJobsShortOfSupplies()
	{
		Play play = new Play();
		play.ClearBelowShip();
		Dictionary<string, int> ship = Play.Field<Dictionary<string, int>>(play.Worker, "shipResources");
		ship["Silicon"] = 3;
		play.Run("ui MouseController.SetMode SolarPanel");
		Tile panel = play.At(-2, -2);
		play.Click(panel);
		play.Run("ui MouseController.SetMode Room");
		play.Drag(play.At(-4, -4), play.At(-4, -4));

		// The worker fetches for both jobs at once: 166 silicon is wanted but capped at the ship's
		// 3, and 33 steel is taken. The panel then waits for silicon.
		Assert.True(play.RunUntil(() => play.Messages.Contains("There are not enough supplies for Build Solar Panels"), 500));
		// 5 silicon and 1 steel: 5/6 and 1/6 of 200, each capped by the ship's stock.
		Assert.Equal((3, 33), (play.Carried("Silicon"), play.Carried("Steel")));
		Assert.True(play.RunUntil(() => play.At(-4, -4).Type == Tile.TileType.Wall, 500));
		// The condition is never true, so this just runs 100 more frames and shows that the panel
		// is still not built.
		play.RunUntil(() => false, 100);
		Assert.Equal(Tile.TileType.Soil, panel.Type);

		ship["Silicon"] += 10;
		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(Tile.TileType.Generator, panel.Type);
		// After the top-up the ship holds 13 silicon, and the panel's 5 is spent.
		Assert.Equal(13 - 5, play.Total("Silicon"));
	}

	[Fact]
	public void ShipPowerDrainsAndRunsOut()
	{
		Play play = new Play();
		play.Worker.ShipStoredPower = 4010;
		play.Run("frames 1");
		// 30 ship tiles draw 2 a second each: 6 in a frame of 0.1 s.
		Assert.Equal(4004, play.Worker.ShipStoredPower, 2);
		Assert.Equal("4004", PowerManager.Instance.PowerText.text);
		// The bar is 200 wide at a full 20000: 200 × 4004 / 20000 = 40.04.
		Assert.Equal(200 * 4004 / 20000f, PowerManager.Instance.PowerBar.sizeDelta.x, 2);

		Tile panels = play.Set(-5, 0, Tile.TileType.Generator);
		panels.PowerRequired = -70;
		LevelManager.Instance.UpdatePowerNodes();
		play.Run("frames 10");
		// Panels giving 70 a second against the ship's drain of 60 a second add a net 10 a second.
		// Ten frames make 1 s, so the store rises from 4004 to 4014.
		Assert.Equal(4014, play.Worker.ShipStoredPower, 2);

		panels.PowerRequired = 0;
		Assert.True(play.RunUntil(() => play.Host.Scene == "GameLost", 1000));
		string output = play.Output.ToString();
		int[] warnings = new[] { "Are you thinking about stopping", "Increase ship power levels immediately", "becoming critical", "critically low" }.Select(w => output.IndexOf(w)).ToArray();
		Assert.True(warnings[0] > 0 && warnings[0] < warnings[1] && warnings[1] < warnings[2] && warnings[2] < warnings[3], output);
		// The stub's Object equality reports the destroyed LevelManager as equal to null.
		Assert.True(LevelManager.Instance == null);
	}

	[Fact]
	public void WinCheck()
	{
		Play play = new Play();
		play.Run("ui WinManager.CheckConditions true");
		Assert.Contains("You need 10 beds. You have 0", play.Messages);
		Assert.Contains("You need 5 hydroponics bays. You have 0", play.Messages);

		Tile.TileType[] buildings = Enumerable.Repeat(Tile.TileType.Bed_0, 10).Concat(new[] { Tile.TileType.Dispenser, Tile.TileType.Dispenser, Tile.TileType.Condenser, Tile.TileType.LifeSupport, Tile.TileType.LifeSupport }).Concat(Enumerable.Repeat(Tile.TileType.Hydroponics, 5)).ToArray();
		for (int i = 0; i < buildings.Length; i++)
		{
			// Twenty buildings in two rows of ten, x −5 to 4 at y 4 and 5, each marked as having
			// power lines.
			play.Set(i % 10 - 5, 4 + i / 10, buildings[i]).HasPowerLines = true;
		}
		GameObject winButton = WinManager.Instance.WinButton;
		Assert.True(play.RunUntil(() => winButton.activeSelf, 60));
		string output = play.Output.ToString();
		Assert.Contains("You now have enough hydroponics labs.", output);
		Assert.Contains("You have completed preparations and won!", output);

		// Turning the first bed back into floor leaves 9 beds, which drops the win.
		play.Set(-5, 4, Tile.TileType.Floor);
		Assert.True(play.RunUntil(() => !winButton.activeSelf, 60));
		Assert.Contains("You no longer have enough beds.", play.Messages);
		Assert.Contains("You can no longer complete the game.", play.Messages);
	}

	[Fact]
	public void Messages()
	{
		Play play = new Play();
		MessageSystem.Instance.AddMessage("Hello", "red");
		MessageSystem.Instance.AddMessage("Hello", "red");
		// The same message added twice shows only once.
		Assert.Equal("<color=\"red\">Hello</color>", play.Messages);
		Assert.Contains(Play.Field<List<AudioSource>>(SoundManager.Instance, "audios"), a => a.isPlaying && a.clip.name == "Message");
		for (int i = 1; i <= 6; i++)
		{
			MessageSystem.Instance.AddMessage("line " + i, "green");
		}
		Assert.Equal(6, play.Messages.Split('\n').Length);
		Assert.StartsWith("<color=\"green\">line 1</color>", play.Messages);

		MessageDropper.Instance.AddMessage("Later", 1);
		// With a delay of 1, the message is still absent after 9 frames (0.9 s) and present after
		// 11 frames (1.1 s).
		play.Run("frames 9");
		Assert.DoesNotContain("Later", play.Messages);
		play.Run("frames 2");
		Assert.EndsWith("<color=\"white\">Later</color>", play.Messages);
	}

	[Fact]
	public void HudLabels()
	{
		Play play = new Play();
		play.Run("ui MouseController.SetMode Room");
		play.Drag(play.At(-4, -4), play.At(-4, -4));
		play.RunUntil(() => play.Worker.State == "GettingSupplies", 500);
		play.Run("frames 20");
		string output = play.Output.ToString();
		Assert.Contains("Jobs in Queue: 1", output);
		Assert.Contains("Player State: GettingSupplies", output);
		// A single wall needs only steel, so the worker takes all 140, leaving 0 on the ship.
		Assert.Contains("ship copper/silicon/steel: 50/25/0", output);
		Assert.Contains("carried copper/silicon/steel: 0/0/140", output);
	}

	[Fact]
	public void WireOverlay()
	{
		Play play = new Play();
		Transform overlay = Play.Field<GameObject>(LevelManager.Instance, "wireParent").transform;
		play.Run("ui PowerToggle.Toggle", "frames 1");
		Assert.True(LevelManager.Instance.WiresVisible);
		// The overlay is drawn at z −0.5 while shown and pushed back to z 1 while hidden.
		Assert.Equal(-0.5f, overlay.position.z);
		Assert.Contains("wire overlay: on", play.Output.ToString());
		play.Run("ui PowerToggle.TurnOff", "frames 1");
		Assert.Equal(1f, overlay.position.z);
		Assert.EndsWith("wire overlay: off", play.Output.ToString().Trim());
		// TurnOn followed by two toggles ends with the overlay shown.
		play.Run("ui PowerToggle.TurnOn", "ui PowerToggle.Toggle", "ui PowerToggle.Toggle");
		Assert.True(LevelManager.Instance.WiresVisible);
	}

	[Fact]
	public void Tooltip()
	{
		Play play = new Play();
		global::Tooltip tooltip = Object.FindObjectsOfType<global::Tooltip>()[0];
		play.Run("ui Tooltip.ShowtoolTip Build a room", "frames 1");
		Assert.True(tooltip.tooltipPanel.activeSelf);
		Assert.Contains("tooltip: Build a room", play.Output.ToString());
		// The panel sits 10 pixels right of the cursor.
		Assert.Equal(Input.mousePosition.x + 10, tooltip.tooltipPanel.transform.position.x);
		play.Run("ui Tooltip.HideTooltip", "frames 1");
		Assert.False(tooltip.tooltipPanel.activeSelf);
	}

	[Fact]
	public void SoundAndMusic()
	{
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter printed = new System.IO.StringWriter();
		// AudioSource.Play writes to the console, not to the host's output, so the console is
		// captured here and restored in finally.
		System.Console.SetOut(printed);
		try
		{
			Play play = new Play();
			play.Worker.ShipStoredPower = 20000;
			List<AudioSource> pool = Play.Field<List<AudioSource>>(SoundManager.Instance, "audios");
			SoundManager.Instance.PlayClip("Nothing");
			Assert.DoesNotContain(pool, a => a.isPlaying);
			for (int i = 0; i < 6; i++)
			{
				SoundManager.Instance.PlayClip("Weld");
			}
			// Six Weld calls leave only 5 sources playing, since Weld lasts 1 s and no frame runs
			// in between.
			Assert.Equal(5, pool.Count(a => a.isPlaying));

			play.Run("frames 1250");
			// 1250 frames are 125 s, longer than either song, so at least two "sound: Song" lines
			// appear.
			Assert.True(printed.ToString().Split("sound: Song").Length > 2);
		}
		finally
		{
			System.Console.SetOut(console);
		}
	}

	[Fact]
	public void Scenes()
	{
		Play play = new Play();
		// The click ends the frame, so the scene has changed without running any frames.
		play.Run("ui SceneManagementScript.LoadWin");
		Assert.Equal("GameWon", play.Host.Scene);
		Assert.True(LevelManager.Instance == null);
		play.Run("ui SceneManagementScript.LoadMenu");
		Assert.Equal("Menu", play.Host.Scene);
		play.Run("ui SceneManagementScript.LoadGame", "frames 1");
		Assert.True(LevelManager.Instance != null);
		play.Run("ui SceneManagementScript.Exit");
		// Exit ends in Application.Quit, whose quitting event sets the host's Quit.
		Assert.True(play.Host.Quit);
	}

	[Fact]
	public void CheatMoves()
	{
		Play play = new Play();
		play.ClearBelowShip();
		Tile target = play.At(-4, -4);
		play.Run("ui PlayerController.SetPosition " + target.X + " " + target.Y);
		Assert.Equal((target.X, target.Y), ((int)play.Worker.transform.position.x, (int)play.Worker.transform.position.y));
		play.Run("ui PlayerController.MoveTo " + play.Ship.X + " " + play.Ship.Y);
		Queue<Tile> path = Play.Field<Queue<Tile>>(play.Worker, "path");
		// From 4 tiles left and 4 below the ship, the path holds 4 + 4 = 8 steps, ending on the
		// ship tile.
		Assert.Equal(8, path.Count);
		Assert.Equal(play.Ship, path.Last());

		// Moved away mid-job, the worker walks back and spends the job's steel once.
		play.Run("ui MouseController.SetMode Room");
		play.Drag(play.At(-1, -5), play.At(-1, -5));
		Assert.True(play.RunUntil(() => play.Worker.State == "DoingJob", 1000));
		play.Run("ui PlayerController.SetPosition " + play.Ship.X + " " + play.Ship.Y);
		Assert.True(play.RunUntilIdle(2000));
		Assert.Equal(Tile.TileType.Wall, play.At(-1, -5).Type);
		// The wall's 5 steel is spent once, even though the worker was moved away in the middle of
		// the job.
		Assert.Equal(140 - 5, play.Total("Steel"));
	}
}
