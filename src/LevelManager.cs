/*
 * Builds and owns the square tile map for a level. It creates one rendered object per tile,
 * scatters resource tiles, stamps the ship and its power connection near the centre, and moves the
 * player and camera onto the ship. Power is recomputed by flood-filling from every generator tile
 * across tiles with power lines, and each connected group gets its own network number. Wire
 * overlays are a separate grid of sprite objects that UpdateWireSprites builds on first use and
 * recolours after each power pass. SetupRender must run before PlaceShip so the tile events are
 * already hooked when the ship tiles change type.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour
{
	private Map worldMap;

	public Transform             worldObj;
	public int                   mapWidth;
	public int                   ShipSpriteIndex;
	public Color                 PoweredColor = Color.yellow;
	public SpriteAnimator        DoorAnimator;
	public static bool           gameLost = false;
	private GameObject[,]        wireObjects;
	private GameObject           wireParent;
	private bool                 wireVisuals;

	private static LevelManager _instance;

	public static LevelManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public Map WorldMap
	{
		get
		{
			return worldMap;
		}
	}

	public bool WiresVisible
	{
		get
		{
			return this.wireVisuals;
		}
	}

	/// <summary>
	/// Works in two passes: reset every tile and collect the generators, then flood one network per
	/// remaining generator. The recursion removes any generator it reaches, so two generators
	/// joined by wires end up in one network, and the loop ends once the list is empty.
	/// </summary>
	public void UpdatePowerNodes()
	{
		List<Tile> networkStarters = new List<Tile>();

		// Clear powered state
		for (int x = 0; x < mapWidth; ++x)
		{
			for (int y = 0; y < mapWidth; ++y)
			{
				Tile t = worldMap.GetTileAt(x, y);
				// Powered is cleared before PowerNetwork so the setter stores -1. This also
				// unpowers generators, which the flood fill then powers again.
				t.Powered = false;
				t.PowerNetwork = -1;

				if (t.PowerGenerator)
				{
					networkStarters.Add(t);
				}
			}
		}

		int networkNum = 0;
		while (networkStarters.Count > 0)
		{
			Tile start = networkStarters[0];
			RecursePowerNodes(start, networkStarters, networkNum);
			++networkNum;
		}

		UpdateWireSprites();
	}

	/// <summary>
	/// Depth-first fill. The !Powered check stops a tile from being visited twice. Powered is set
	/// before PowerNetwork because the setter drops the number on unpowered tiles.
	/// </summary>
	private void RecursePowerNodes(Tile t, List<Tile> networkStarters, int networkNum)
	{
		if (t.PowerGenerator && networkStarters.Contains(t))
		{
			networkStarters.Remove(t);
		}
		t.Powered = true;
		t.PowerNetwork = networkNum;
		foreach (Tile tile in t.GetAllNeighbors())
		{
			if (tile.HasPowerLines && !tile.Powered)
			{
				this.RecursePowerNodes(tile, networkStarters, networkNum);
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// Only the first instance is kept; any later one destroys its own object.
		if (_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}

		LevelManager._instance = this;

		this.worldMap = new Map(this.mapWidth);
		this.SetupRender();

		PlaceShip();
	}

	private void PlaceShip()
	{
		System.Random r = new System.Random();
		// The +1 makes the range inclusive because the upper bound of Next is exclusive. With
		// mapWidth 100 this is 50 + Next(-25, 26), which gives 25 to 75.
		int midPoint = this.mapWidth / 2 + r.Next(-(this.mapWidth / 4), (this.mapWidth / 4) + 1);
		int midPointY = this.mapWidth / 2 + r.Next(-(this.mapWidth / 4), (this.mapWidth / 4) + 1);

		// Each Ship assignment below re-renders the tile, and TileScript.Render takes and
		// increments this index. The 30 tiles are set row by row from the top, so they use ship
		// sprites 0 to 29 in order.
		this.ShipSpriteIndex = 0;
		for (int i = 0; i < 3; ++i)
		{
			for (int j = 0; j < 10; ++j)
			{
				Tile t = this.worldMap.GetTileAt(midPoint + j, midPointY - i);
				t.Type = Tile.TileType.Ship;
				t.PowerRequired = 2;
			}
		}

		// The pod is on the bottom ship row. The connection and resource tiles sit in the row just
		// below the ship. Making the connection a generator lets the final power pass spread
		// across the ship's power lines.
		Tile shipPod = worldMap.GetTileAt(midPoint + 5, midPointY - 2);
		Tile shipConnect = worldMap.GetTileAt(midPoint + 6, midPointY - 3);
		shipConnect.Type = Tile.TileType.ShipConnection;
		PlayerController.Instance.ShipResourceTile = worldMap.GetTileAt(midPoint + 5, midPointY - 3);
		PlayerController.Instance.SetPosition(shipPod);
		CameraController.Instance.SetPosition(shipPod.X, shipPod.Y);
		this.UpdatePowerNodes();
	}

	private void SetupRender()
	{
		System.Random r = new System.Random();
		for (int x = 0; x < mapWidth; ++x)
		{
			for (int y = 0; y < mapWidth; ++y)
			{
				GameObject o = new GameObject();
				o.transform.position = new Vector3(x, y, 0);
				o.transform.parent = worldObj;

				o.AddComponent<SpriteRenderer>();
				// Setup looks up the SpriteRenderer added just before. SetTile links the tile back
				// to this script, which door animation setup relies on.
				TileScript script = o.AddComponent<TileScript>();
				script.Setup();

				Tile t = worldMap.GetTileAt(x, y);

				script.Render(t);
				t.TileTypeChanged += script.Render;
				t.BuildQueued += script.ShowBuildStarted;
				t.BuildComplete += script.ShowBuildComplete;

				script.SetTile(t);
			}
		}

		// Resources
		float percentResource = 0.05f;
		// Five percent of all tiles, so a 100-wide map gets 500. The loop below redraws until it
		// hits a tile that is not already a resource, so each pick is a different tile.
		int totalResources = (int)(percentResource * mapWidth * mapWidth);
		for (int i = 0; i < totalResources; ++i)
		{
			Tile t = null;

			while (t == null || (t.Type == Tile.TileType.ResourceCopper || t.Type == Tile.TileType.ResourceSilicon || t.Type == Tile.TileType.ResourceSteel))
			{
				int x = r.Next(mapWidth);
				int y = r.Next(mapWidth);
				t = worldMap.GetTileAt(x, y);
			}

			int steelThreshold = 20;
			int copperThreshold = 60;
			// resourceVal runs from 0 to 99: 60 and up gives copper (40%), 20 to 59 gives steel
			// (40%), and below 20 gives silicon (20%).
			int resourceVal = r.Next(100);

			if (resourceVal >= copperThreshold)
			{
				t.Type = Tile.TileType.ResourceCopper;
				t.ResourceType = "Copper";
			}
			else if (resourceVal >= steelThreshold)
			{
				t.Type = Tile.TileType.ResourceSteel;
				t.ResourceType = "Steel";
			}
			else
			{
				t.Type = Tile.TileType.ResourceSilicon;
				t.ResourceType = "Silicon";
			}
		}
	}

	/// <summary>
	/// Reassigning Wall runs the Type setter, which fires TileTypeChanged so each adjacent wall
	/// re-renders its neighbour-dependent sprite.
	/// </summary>
	public void FixWalls(Tile t)
	{
		foreach (Tile adjacent in t.GetAllNeighbors())
		{
			if (adjacent.Type == Tile.TileType.Wall)
			{
				adjacent.Type = Tile.TileType.Wall;
			}
		}
	}

	public void UpdateWireSprites()
	{
		// The overlay grid is built the first time this runs. A parent z of -0.5 or 1.0 puts it on
		// one side or the other of the tiles at z 0, depending on wireVisuals.
		if (wireObjects == null || this.wireObjects.Length < 1 || this.wireParent == null)
		{
			this.wireObjects = new GameObject[this.mapWidth,this.mapWidth];
			this.wireParent = new GameObject();
			// Show wires
			if (this.wireVisuals)
			{
				this.wireParent.transform.position = new Vector3(0, 0, -0.5f);
			}
			else
			{
				this.wireParent.transform.position = new Vector3(0, 0, 1.0f);
			}
			for (int x = 0; x < this.mapWidth; ++x)
			{
				for (int y = 0; y < this.mapWidth; ++y)
				{
					GameObject o = new GameObject();
					o.transform.parent = this.wireParent.transform;
					o.transform.localPosition = new Vector3(x, y, 0);
					o.AddComponent<SpriteRenderer>();

					this.wireObjects[x, y] = o;
				}
			}
		}
		for (int x = 0; x < this.mapWidth; ++x)
		{
			for (int y = 0; y < this.mapWidth; ++y)
			{
				SpriteRenderer r = this.wireObjects[x, y].GetComponent<SpriteRenderer>();
				r.sprite = TileManager.Instance.WireSprite(x, y);
				Tile t = this.WorldMap.GetTileAt(x, y);
				if (t != null && PowerManager.Instance != null)
				{
					// A wire is coloured PoweredColor only when its tile is in a network and
					// PowerManager reports that network powered. Without a PowerManager, colours
					// are left unchanged.
					r.color = t.Powered && PowerManager.Instance.NetworkIsPowered(t.PowerNetwork) ? this.PoweredColor : Color.white;
				}
			}
		}
	}

	public void SetWireVisualState(bool state)
	{
		// Called first so wireParent exists before its position is changed.
		this.UpdateWireSprites();

		this.wireVisuals = state;

		if (this.wireVisuals)
		{
			this.wireParent.transform.position = new Vector3(0, 0, -0.5f);
		}
		else
		{
			this.wireParent.transform.position = new Vector3(0, 0, 1.0f);
		}
	}
}
