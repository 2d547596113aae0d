/// <summary>
/// A square grid, mapWidth by mapWidth, filled with soil tiles.
/// </summary>
public class Map
{
    Tile[,] mapData;

    int mapWidth = 1024;

    public Map (int mapW)
    {
        mapWidth = mapW;
        mapData = new Tile[mapWidth, mapWidth];

        int x = 0;
        int y = 0;

        for (x = 0; x < mapWidth; x++)
        {
            for (y = 0; y < mapWidth; y++)
            {
                mapData[x, y] = new Tile(x, y, this, Tile.TileType.Soil, string.Empty);
                
            }
        }
    }

    /// <summary>
    /// Callers must handle a null result for out-of-range coordinates, for example x = -1.
    /// </summary>
    public Tile GetTileAt(int x, int y)
    {
        if (x >= 0 && y >= 0 && x < mapWidth && y < mapWidth)
        {
            return mapData[x, y];
        }
        else
        {
            // We're asking for a tile that's outside the bounds of the current map.  
            // We could length check, but return null seems a more logical and useful response
            return null;
        }
    }

}
