using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A fresh Game scene, loaded from the Menu as a player loads it, driven by the host's input lines.
/// </summary>
public class Play
{
	public readonly StringWriter Output = new StringWriter();
	public readonly GameHost Host;

	public Play()
	{
		this.Host = new GameHost(this.Output);
		this.Host.Start();
		this.Run("ui SceneManagementScript.LoadGame", "frames 1");
	}

	public Map Map { get { return LevelManager.Instance.WorldMap; } }

	public PlayerController Worker { get { return PlayerController.Instance; } }

	/// <summary>The supply tile just below the ship: the ship is rows +1 to +3, columns -5 to +4.</summary>
	public Tile Ship { get { return this.Worker.ShipResourceTile; } }

	public Tile At(int dx, int dy)
	{
		return this.Map.GetTileAt(this.Ship.X + dx, this.Ship.Y + dy);
	}

	/// <summary>Sets a tile's type through the game's own setter, e.g. to lay out walls for a test.</summary>
	public Tile Set(int dx, int dy, Tile.TileType type)
	{
		Tile t = this.At(dx, dy);
		t.Type = type;
		return t;
	}

	/// <summary>Lays out a closed room: walls on the border, floor inside.</summary>
	public void Room(int left, int bottom, int right, int top)
	{
		for (int dx = left; dx <= right; dx++)
		{
			for (int dy = bottom; dy <= top; dy++)
			{
				this.Set(dx, dy, dx == left || dx == right || dy == bottom || dy == top ? Tile.TileType.Wall : Tile.TileType.Floor);
			}
		}
	}

	/// <summary>Turns the deposits below the ship into soil, so a test does not meet them by chance.</summary>
	public void ClearBelowShip()
	{
		for (int dx = -5; dx <= 4; dx++)
		{
			for (int dy = -6; dy <= 0; dy++)
			{
				if (this.At(dx, dy).Type >= Tile.TileType.ResourceSilicon && this.At(dx, dy).Type <= Tile.TileType.ResourceCopper)
				{
					this.Set(dx, dy, Tile.TileType.Soil);
				}
			}
		}
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			this.Host.Run(line);
		}
	}

	public void Click(Tile t, int button = 0)
	{
		this.Run("mouse " + t.X + " " + t.Y, "down " + button, "frames 1", "up " + button, "frames 1");
	}

	public void Drag(Tile from, Tile to)
	{
		this.Run("mouse " + from.X + " " + from.Y, "down 0", "frames 1", "mouse " + to.X + " " + to.Y, "frames 1", "up 0", "frames 1");
	}

	public bool RunUntil(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			this.Host.Frames(1);
		}
		return done();
	}

	/// <summary>Runs until the queue is empty and the worker idles.</summary>
	public bool RunUntilIdle(int maxFrames)
	{
		return this.RunUntil(() => JobQueue.Instance.JobCount == 0 && this.Worker.State == "Idle", maxFrames);
	}

	public int Total(string resource)
	{
		return this.Worker.GetResourceTotal(resource, PlayerController.ResourceLocation.All);
	}

	public int Carried(string resource)
	{
		return this.Worker.GetResourceTotal(resource, PlayerController.ResourceLocation.CryOS);
	}

	public string Messages { get { return MessageSystem.Instance.MessageBox.text; } }

	/// <summary>Reads a private field, for state that the game shows only on screen.</summary>
	public static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
