/*
 * Per-tile component that draws its Tile's sprite, greys it while a build is queued and runs
 * mining each frame for Mine tiles. Setup must run after a SpriteRenderer has been added.
 */
using UnityEngine;

public class TileScript : MonoBehaviour
{
	private Tile tile;
	private SpriteRenderer sr;

	public void Setup()
	{
		this.sr = this.GetComponent<SpriteRenderer>();
		if (this.sr == null)
		{
			Destroy(this.gameObject);
		}
	}

	public void Update()
	{
		if (this.tile.Type == Tile.TileType.Mine)
		{
			this.tile.DoMining(Time.deltaTime);
		}
	}

	public void SetTile(Tile t)
	{
		this.tile = t;
		t.TileScript = this;
	}

	public void ShowBuildStarted(Tile tile)
	{
		this.sr.color = Color.gray;
	}

	public void ShowBuildComplete(Tile tile)
	{
		this.sr.color = Color.white;
	}

	public void Render(Tile tile)
	{
		if (tile.Type != Tile.TileType.Ship)
		{
			this.sr.sprite = TileManager.Instance[tile];
		}
		else
		{
			// The post-increment gives each successive ship tile the next ship sprite.
			this.sr.sprite = TileManager.Instance.ShipSprite(LevelManager.Instance.ShipSpriteIndex++);
		}
		
	}
}
