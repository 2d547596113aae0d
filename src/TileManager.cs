/*
 * Maps tiles to sprites for rendering. Most types map directly to one assigned sprite. Walls and
 * wire overlays pick from a 16-entry array using a 4-bit mask of matching orthogonal neighbours.
 * Doors pick horizontal or vertical art depending on whether walls sit to their left and right.
 * Only one instance is kept, reached through the static Instance set in Start.
 */
using UnityEngine;

public class TileManager : MonoBehaviour
{
	public Sprite soilSprite;
	public Sprite copperSprite;
	public Sprite siliconSprite;
	public Sprite steelSprite;
	public Sprite floorSprite;

	public Sprite[] wallSprite;
	public Sprite[] wireSprite;
	public Sprite solarSprite;
	public Sprite[] doorSprite;
	public Sprite farmSprite;
	public Sprite condenserSprite;
	public Sprite dispenserSprite;
	public Sprite[] bedSprite;
	public Sprite mineSprite;
	public Sprite shipConnectorSprite;
	public Sprite oxygenSprite;
	public Sprite[] shipSprites;

	private static TileManager _instance;

	private bool wiresVisible = true;

	public static TileManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Types with no case here, such as Unbuildable, Wall, Door and Ship, give null. The Tile
	/// indexer handles walls and doors, and ShipSprite handles ships.
	/// </summary>
	private Sprite this[Tile.TileType type]
	{
		get
		{
			switch (type)
			{
			case Tile.TileType.Soil:
				return this.soilSprite;
			case Tile.TileType.Floor:
				return this.floorSprite;
			case Tile.TileType.Generator:
				return this.solarSprite;
			case Tile.TileType.ShipConnection:
				return this.shipConnectorSprite;
			case Tile.TileType.ResourceSilicon:
				return this.siliconSprite;
			case Tile.TileType.ResourceCopper:
				return this.copperSprite;
			case Tile.TileType.ResourceSteel:
				return this.steelSprite;
			case Tile.TileType.Condenser:
				return this.condenserSprite;
			case Tile.TileType.Dispenser:
				return this.dispenserSprite;
			case Tile.TileType.Mine:
				return this.mineSprite;
			case Tile.TileType.LifeSupport:
				return this.oxygenSprite;
			case Tile.TileType.Hydroponics:
				return this.farmSprite;
			case Tile.TileType.Bed_0:
				return this.bedSprite[1];
			case Tile.TileType.Bed_1:
				return this.bedSprite[0];
			default:
				return null;
			}
		}
	}

	public Sprite this[Tile tile]
	{
		get
		{
			switch (tile.Type)
			{
			case Tile.TileType.Door:
				// Besides choosing the sprite, this records the door's orientation on the tile.
				Tile rightTile = LevelManager.Instance.WorldMap.GetTileAt(tile.X + 1, tile.Y);
				Tile leftTile = LevelManager.Instance.WorldMap.GetTileAt(tile.X - 1, tile.Y);
				if (rightTile != null && leftTile != null && rightTile.Type == Tile.TileType.Wall && leftTile.Type == Tile.TileType.Wall)
				{
					tile.TileOrientation = Tile.Orientation.Horizontal;
					return doorSprite[0];
				}
				else
				{
					tile.TileOrientation = Tile.Orientation.Vertical;
					return doorSprite[1];
				}
			case Tile.TileType.Wall:
				// Mask bits are up 1, right 2, down 4 and left 8. Walls above and to the left give
				// 9 and select wallSprite[9], so wallSprite needs 16 entries.
				int offset = 0;
				Tile t = LevelManager.Instance.WorldMap.GetTileAt(tile.X, tile.Y + 1);
				if (t != null && t.Type == Tile.TileType.Wall)
				{
					offset += 1;
				}
				t = LevelManager.Instance.WorldMap.GetTileAt(tile.X + 1, tile.Y);
				if (t != null && t.Type == Tile.TileType.Wall)
				{
					offset += 2;
				}
				t = LevelManager.Instance.WorldMap.GetTileAt(tile.X, tile.Y - 1);
				if (t != null && t.Type == Tile.TileType.Wall)
				{
					offset += 4;
				}
				t = LevelManager.Instance.WorldMap.GetTileAt(tile.X - 1, tile.Y);
				if (t != null && t.Type == Tile.TileType.Wall)
				{
					offset += 8;
				}
				return wallSprite[offset];
			default:
				return this[tile.Type];
			}
		}
	}

	public Sprite WireSprite(int X, int Y)
	{
		// A tile without power lines gets no wire sprite. Otherwise the same up/right/down/left
		// mask used for walls indexes wireSprite.
		if (!LevelManager.Instance.WorldMap.GetTileAt(X, Y).HasPowerLines)
		{
			return null;
		}

		int offset = 0;
		Tile t = LevelManager.Instance.WorldMap.GetTileAt(X, Y + 1);
		if (t != null && t.HasPowerLines)
		{
			offset += 1;
		}
		t = LevelManager.Instance.WorldMap.GetTileAt(X + 1, Y);
		if (t != null && t.HasPowerLines)
		{
			offset += 2;
		}
		t = LevelManager.Instance.WorldMap.GetTileAt(X, Y - 1);
		if (t != null && t.HasPowerLines)
		{
			offset += 4;
		}
		t = LevelManager.Instance.WorldMap.GetTileAt(X - 1, Y);
		if (t != null && t.HasPowerLines)
		{
			offset += 8;
		}

		return wireSprite[offset];
	}

	/// <summary>
	/// index comes from LevelManager's ShipSpriteIndex counter, which moves on by one for each ship
	/// tile rendered.
	/// </summary>
	public Sprite ShipSprite(int index)
	{
		return this.shipSprites[index];
	}
	
	// Use this for initialization
	void Start()
	{
		if (_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{
			TileManager._instance = this;
		}
	}
}
