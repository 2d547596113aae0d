/// <summary>
/// A wall job costing 5 Steel and 3 units of work. On completion it turns the tile into a Wall,
/// reassigns the type of each neighbouring tile that is already a wall, and then asks LevelManager
/// to fix walls around it.
/// </summary>
class BuildWallJob : Job
{
    public BuildWallJob()
    {
        _requiredResources.Add("Steel", 5);
        _workRequired = 3f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        _jobTile.Type = Tile.TileType.Wall;
        Map map = LevelManager.Instance.WorldMap;
        int x = _jobTile.X;
        int y = _jobTile.Y;
        // Map.GetTileAt returns null outside the map, so these four lookups need the job tile to
        // lie away from the map edge.
        if(map.GetTileAt(x + 1, y).Type == Tile.TileType.Wall)
        {
            map.GetTileAt(x + 1, y).Type = Tile.TileType.Wall;
        }

        if (map.GetTileAt(x - 1, y).Type == Tile.TileType.Wall)
        {
            map.GetTileAt(x - 1, y).Type = Tile.TileType.Wall;
        }

        if (map.GetTileAt(x, y + 1).Type == Tile.TileType.Wall)
        {
            map.GetTileAt(x, y + 1).Type = Tile.TileType.Wall;
        }

        if (map.GetTileAt(x, y - 1).Type == Tile.TileType.Wall)
        {
            map.GetTileAt(x, y - 1).Type = Tile.TileType.Wall;
        }
        
        MessageSystem.Instance.AddMessage("Wall complete at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
		
		// Runs last, after this tile and its wall neighbours have had their types set.
		LevelManager.Instance.FixWalls(_jobTile);
    }

    public override string Description()
    {
        return "Build Wall at " + _jobTile.X + "," + _jobTile.Y;
    }
}
