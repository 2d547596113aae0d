/*
 * Erases the tile under the cursor one step at a time on left click, outlining it each frame on
 * the shared line renderer. Ship, ship connection and the three resource tile types are never
 * erased. A door becomes a wall, furniture and walls become floor, and anything else becomes soil.
 * After that the walls are fixed, required power is zeroed and a break sound plays, while right
 * click returns to Normal mode.
 */
using UnityEngine;

internal class EraseMouseMode : MouseMode
{
    Tile currentTile;

    public EraseMouseMode()
    {
    }

    public override void ExitMode()
    {
        RendererOff();
    }

    public override void MouseHandler()
    {
        if (CheckScroll())
        {
            return;
        }

        currentTile = MouseController.Instance.TileUnderCursor;

        MouseController.Instance.LineRenderer.enabled = true;
        if (currentTile != null)
        {
            Vector3[] linePositions = {
                new Vector3(currentTile.X - 0.5f,currentTile.Y - 0.5f,-1), //0
                new Vector3(currentTile.X + 0.5f,currentTile.Y - 0.5f,-1), //1
                new Vector3(currentTile.X + 0.5f, currentTile.Y + 0.5f,-1),  //2
                new Vector3(currentTile.X - 0.5f,currentTile.Y + 0.5f,-1), //3
                new Vector3(currentTile.X - 0.5f,currentTile.Y - 0.5f,-1)  //0
            };

            MouseController.Instance.LineRenderer.SetPositions(linePositions);
            MouseController.Instance.LineRenderer.positionCount = 5;
        }

        if (Input.GetMouseButtonDown(0) && currentTile != null && currentTile.Type != Tile.TileType.Ship && currentTile.Type != Tile.TileType.ShipConnection
            && currentTile.Type != Tile.TileType.ResourceSteel && currentTile.Type != Tile.TileType.ResourceCopper && currentTile.Type != Tile.TileType.ResourceSilicon)
        {
            // If the tile we are deleting is a bed, we need to delete the other half as well
            if (currentTile.Type == Tile.TileType.Bed_0)
            {
                // The Bed_0 half has its partner one tile above and the Bed_1 half one tile below;
                // the partner goes straight to floor.
                Tile tile = LevelManager.Instance.WorldMap.GetTileAt(currentTile.X, currentTile.Y + 1);
                tile.Type = Tile.TileType.Floor;
            }

            // Both bed checks read the type before the assignment below replaces it; once it is
            // replaced the tile is no longer a bed and the other half would stay.
            if (currentTile.Type == Tile.TileType.Bed_1)
            {
                Tile tile = LevelManager.Instance.WorldMap.GetTileAt(currentTile.X, currentTile.Y - 1);
                tile.Type = Tile.TileType.Floor;
            }

            // Repeated clicks peel away layers: a door goes to wall, then to floor, then to soil.
            currentTile.Type = currentTile.Type == Tile.TileType.Door ? Tile.TileType.Wall : 
                (currentTile.Type == Tile.TileType.Bed_0 || currentTile.Type == Tile.TileType.Dispenser || currentTile.Type == Tile.TileType.Hydroponics ||
                currentTile.Type == Tile.TileType.LifeSupport || currentTile.Type == Tile.TileType.Wall || currentTile.Type == Tile.TileType.Bed_1) ?
                Tile.TileType.Floor : Tile.TileType.Soil;
            // Neighbouring walls lose their joint towards the erased tile.
            LevelManager.Instance.FixWalls(currentTile);

            // The erased tile no longer asks for power, whatever it held before.
            currentTile.PowerRequired = 0;

            SoundManager.Instance.PlayClip("Break");
        }
        else if (Input.GetMouseButtonDown(1)) // Cancel current build
        {
            MouseController.Instance.SetMode("Normal");
        }
    }
}
