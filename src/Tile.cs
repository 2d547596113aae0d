/*
 * Models one grid cell: its type, resource stock, power state, door state and cached neighbours.
 * Setting Type does most of the work: it marks generators and ship connections as powered line
 * carriers, builds door animations, notifies the attached TileScript through TileTypeChanged and
 * clears the pathfinding caches. GetNeighbors keeps only walkable tiles, while GetAllNeighbors
 * keeps every in-map tile for power spreading. Mine tiles build up resources while their network
 * is powered and queue a pickup job, and GetResources resets that job flag when the stock is
 * collected.
 */
using UnityEngine;

public class Tile
{
	#region Enums

	public enum TileType
	{
		Unbuildable,
		Soil,
		Floor,
		Wall,
		Generator,
		ShipConnection,
		Door,
		ResourceSilicon,
		ResourceSteel,
		ResourceCopper,
		Condenser,
		Dispenser,
		Mine,
		LifeSupport,
		Hydroponics,
		Bed_0,
		Bed_1,
		Ship
	}

	public enum Orientation
	{
		Horizontal,
		Vertical
	}

	#endregion

	#region Fields

	private int _x;
	private int _y;
	private TileType _type;
	private Map map;
	private Tile[] neighbors;
	private Tile[] allNeighbors;
	private string _resourceType;
	private float _resourceAmount;
	private bool _powered;
	private bool _hasPowerLines;
	private int _powerNetwork = -1;
	private float _powerRequired;
	private Orientation orientation;
	private bool waitingBuild;
	private string doorPrefix = string.Empty;
	private bool jobQueued;
	private bool open;

	private SpriteAnimator animator;

	private TileScript tileScript;

	#endregion

	#region Delegates

	public delegate void TileTypeChangedHandler(Tile tile);

	public delegate void BuildQueuedHandler(Tile tile);

	public delegate void BuildCompleteHandler(Tile tile);

	#endregion

	#region Events

	/// <summary>
	/// These events are raised without a null check, so a handler must be attached before Type or
	/// WaitingBuild is set.
	/// </summary>
	public event TileTypeChangedHandler TileTypeChanged;

	public event BuildQueuedHandler BuildQueued;

	public event BuildCompleteHandler BuildComplete;

	#endregion

	#region Constructor

	public Tile(int x, int y, Map map, TileType type, string resourceType = "")
	{
		this._x = x;
		this._y = y;
		this._type = type;
		this.map = map;
		this._resourceType = resourceType;
	}

	#endregion

	#region Properties

	public Orientation TileOrientation
	{
		get
		{
			return this.orientation;
		}
		set
		{
			this.orientation = value;
		}
	}

	public bool CanBuildOn
	{
		get
		{
			return this._type == TileType.Soil;
		}
	}

	public TileType Type
	{
		get
		{
			return this._type;
		}

		set
		{
			this._type = value;

			// Generators and ship connections start powered and carrying lines. Ship tiles only
			// carry lines and get their power from the network fill.
			if (this._type == TileType.Generator || this._type == TileType.ShipConnection)
			{
				_powered = true;
				_hasPowerLines = true;
			}
			else if (this._type == TileType.Ship)
			{
				_hasPowerLines = true;
			}

			if (this._type == TileType.Door)
			{
				this.SetupDoorAnimations();
			}

			// Neighbour caches are cleared after the event because walkability may have changed,
			// and this tile's walkable neighbours may list it.
			this.TileTypeChanged(this);

			foreach (Tile tile in this.GetNeighbors())
			{
				tile.ClearNeighbors();
			}

			this.ClearNeighbors();
		}
	}

	public int X
	{
		get
		{
			return this._x;
		}
	}

	public int Y
	{
		get
		{
			return this._y;
		}
	}

	/// <summary>
	/// A cost large enough to mark a tile as impassable; GetNeighbors drops any tile whose entry
	/// cost equals it.
	/// </summary>
	public static int BlockedCost
	{
		get
		{
			return 90000;
		}
	}

	public string ResourceType
	{
		get
		{
			return this._resourceType;
		}
		set
		{
			this._resourceType = value;
		}
	}

	public int ResourceAmount
	{
		get
		{
			return (int)this._resourceAmount;
		}
	}

	public bool Powered
	{
		get
		{
			return this._powered;
		}

		set
		{
			this._powered = value;
		}
	}

	public bool HasPowerLines
	{
		get
		{
			return _hasPowerLines;
		}

		set
		{
			_hasPowerLines = value;
		}
	}

	/// <summary>
	/// Reads -1 and stores -1 whenever the tile is unpowered, so Powered must be set true before a
	/// network is assigned.
	/// </summary>
	public int PowerNetwork
	{
		get
		{
			if (_powered)
			{
				return _powerNetwork;
			}
			else
			{
				return -1;
			}
		}

		set
		{
			if (_powered)
			{
				_powerNetwork = value;
			}
			else
			{
				_powerNetwork = -1;
			}
		}
	}

	public bool PowerGenerator
	{
		get
		{
			return _type == TileType.Generator || _type == TileType.ShipConnection;
		}
	}

	public float PowerRequired
	{
		get
		{
			return this._powerRequired;
		}
		set
		{
			this._powerRequired = value;
		}
	}

	public bool WaitingBuild
	{
		get
		{
			return this.waitingBuild;
		}

		// The event fires on every assignment, even when the value is unchanged, and before the
		// field is updated.
		set
		{
			if (value)
			{
				this.BuildQueued(this);
			}
			else
			{
				this.BuildComplete(this);
			}

			this.waitingBuild = value;
		}
	}

	public bool IsDoor
	{
		get
		{
			return this._type == TileType.Door;
		}
	}

	public TileScript TileScript
	{
		set
		{
			this.tileScript = value;
		}
	}

	/// <summary>
	/// True only once the opening animation has finished playing. Relies on the animator that
	/// SetupDoorAnimations creates.
	/// </summary>
	public bool DoorOpen
	{
		get
		{
			return this.open && !this.animator.IsPlaying;
		}
	}

	#endregion

	#region Methods

	public void ClearNeighbors()
	{
		this.neighbors = null;
	}

	/// <summary>
	/// Returns the walkable orthogonal neighbours in left, right, down, up order and caches them
	/// until ClearNeighbors. Off-map positions come back null and are skipped.
	/// </summary>
	public Tile[] GetNeighbors()
	{
		if (this.neighbors != null)
		{
			return this.neighbors;
		}
		else
		{
			System.Collections.Generic.List<Tile> validNeighbors = new System.Collections.Generic.List<Tile>();
			Tile t;

			t = this.map.GetTileAt(this._x - 1, this._y);
			if (t != null && Tile.CostToEnterNormal(t) != BlockedCost)
			{
				validNeighbors.Add(t);
			}

			t = this.map.GetTileAt(this._x + 1, this._y);
			if (t != null && Tile.CostToEnterNormal(t) != BlockedCost)
			{
				validNeighbors.Add(t);
			}

			t = this.map.GetTileAt(this._x, this._y - 1);
			if (t != null && Tile.CostToEnterNormal(t) != BlockedCost)
			{
				validNeighbors.Add(t);
			}

			t = this.map.GetTileAt(this._x, this._y + 1);
			if (t != null && Tile.CostToEnterNormal(t) != BlockedCost)
			{
				validNeighbors.Add(t);
			}

			this.neighbors = validNeighbors.ToArray();

			return this.neighbors;
		}
	}

	/// <summary>
	/// Returns all in-map orthogonal neighbours, whatever their type. The result depends only on
	/// position, so its cache is never cleared.
	/// </summary>
	public Tile[] GetAllNeighbors()
	{
		if (this.allNeighbors != null)
		{
			return this.allNeighbors;
		}
		else
		{
			System.Collections.Generic.List<Tile> validNeighbors = new System.Collections.Generic.List<Tile>();
			Tile t;

			t = this.map.GetTileAt(this._x - 1, this._y);
			if (t != null)
			{
				validNeighbors.Add(t);
			}

			t = this.map.GetTileAt(this._x + 1, this._y);
			if (t != null)
			{
				validNeighbors.Add(t);
			}

			t = this.map.GetTileAt(this._x, this._y - 1);
			if (t != null)
			{
				validNeighbors.Add(t);
			}

			t = this.map.GetTileAt(this._x, this._y + 1);
			if (t != null)
			{
				validNeighbors.Add(t);
			}

			this.allNeighbors = validNeighbors.ToArray();

			return this.allNeighbors;
		}
	}

	/// <summary>
	/// Manhattan distance; for example, (2,3) to (5,7) is 3 + 4 = 7.
	/// </summary>
	public static int CostEstimate(Tile a, Tile b)
	{
		return System.Math.Abs(a.X - b.X) + System.Math.Abs(a.Y - b.Y);
	}

	public static int CostToEnterNormal(Tile t)
	{
		switch (t._type)
		{
			case TileType.Soil:
			case TileType.Floor:
			case TileType.ResourceSilicon:
			case TileType.ResourceSteel:
			case TileType.ResourceCopper:
			case TileType.Door:
				return 1;
			default:
				return BlockedCost;
		}
	}

	/// <summary>
	/// Power paths may cross any tile except an Unbuildable one.
	/// </summary>
	public static int CostToEnterPower(Tile t)
	{
		if (t._type == TileType.Unbuildable)
		{
			return BlockedCost;
		}
		else
		{
			return 1;
		}
	}

	public void OpenDoor()
	{
		if (this.open || !this.IsDoor)
		{
			return;
		}

		this.animator.Play(this.doorPrefix + "Open");
		this.open = true;
	}

	public void CloseDoor()
	{
		if (!this.open || !this.IsDoor)
		{
			return;
		}

		this.animator.Play(this.doorPrefix + "Close");
		this.open = false;
	}

	/// <summary>
	/// time is in seconds (TileScript passes Time.deltaTime), so at 0.25 per second the stock
	/// reaches the pickup threshold of 40 after 160 powered seconds and the cap of 50 after 200.
	/// jobQueued allows only one pickup job until GetResources is called.
	/// </summary>
	public void DoMining(float time)
	{
		float rate = 0.25f;
		float max = 50f;
		float pickupThreshold = 40f;

		if (this._powered && PowerManager.Instance.NetworkIsPowered(this._powerNetwork))
		{
			this._resourceAmount += time * rate;

			if (!this.jobQueued && this._resourceAmount >= pickupThreshold)
			{
				MessageSystem.Instance.AddMessage("Created a job for resource pickup.", "yellow");
				Job.CreateJob(Job.JobType.PickupSupplies, this, null);
				this.jobQueued = true;
			}

			if (this._resourceAmount > max)
			{
				this._resourceAmount = max;

				if (!this.jobQueued)
				{
					Job.CreateJob(Job.JobType.PickupSupplies, this, null);
					this.jobQueued = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns the requested amount, or the whole-number part of the stock if less is stored. With
	/// 42.7 stored, asking for 50 returns 42 and leaves 0.7. Clearing jobQueued lets mining queue
	/// another pickup.
	/// </summary>
	public int GetResources(int amount)
	{
		this.jobQueued = false;

		if (amount <= this._resourceAmount)
		{
			this._resourceAmount -= amount;
			return amount;
		}
		else
		{
			amount = (int)this._resourceAmount;
			this._resourceAmount -= amount;
			return amount;
		}
	}

	/// <summary>
	/// Needs the TileScript link from SetTile and LevelManager's DoorAnimator. It copies the
	/// animation list into a new animator and picks Horiz_ when walls sit to the left and right,
	/// otherwise Vert_. OpenDoor and CloseDoor put this prefix in front of their animation names.
	/// </summary>
	private void SetupDoorAnimations()
	{
		this.animator = this.tileScript.gameObject.AddComponent<SpriteAnimator>();
		this.animator.Animations.Clear();
		this.animator.Animations.AddRange(LevelManager.Instance.DoorAnimator.Animations);

		if (LevelManager.Instance.WorldMap.GetTileAt(this._x - 1, this._y).Type == Tile.TileType.Wall
		    && LevelManager.Instance.WorldMap.GetTileAt(this._x + 1, this._y).Type == Tile.TileType.Wall)
		{
			doorPrefix = "Horiz_";
		}
		else
		{
			doorPrefix = "Vert_";
		}
	}

	#endregion
}
