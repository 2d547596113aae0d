/*
 * A bed placement mode that outlines the tile under the cursor and the tile above it each frame.
 * The outline is green when both tiles are floor with no queued job and red otherwise. A left
 * click on a green spot queues one bed job for the pair, and a right click returns to the normal
 * mode.
 */
using UnityEngine;
using System;

class BuildBedMouseMode :  MouseMode
{
    /// <summary>
    /// Recomputed every frame before the outline is coloured and the click is read, so it never
    /// carries over from an earlier cursor position.
    /// </summary>
    bool canBuildHere;
    Tile currentTile;
    public override void ExitMode()
    {
        RendererOff();
    }

    public override void MouseHandler()
    {
        if (CheckScroll()) {
            return;
        }
        currentTile = MouseController.Instance.TileUnderCursor;
        // The tile above is null off the map or on the top row, and then nothing can be built.
        Tile currTile2 = (currentTile == null) ? null : LevelManager.Instance.WorldMap.GetTileAt(currentTile.X, currentTile.Y + 1);
        // Check to see if the square can be built on.
        if (currentTile == null || currTile2 == null) {
            canBuildHere = false;
        }else{
            // Both tiles must be floor, and a pending job on either one vetoes the spot even when
            // both are floor.
            if (currentTile.Type == Tile.TileType.Floor && currTile2.Type == Tile.TileType.Floor) {
                canBuildHere = true;
            }else{
                canBuildHere = false;
            }
            if (currentTile.WaitingBuild || currTile2.WaitingBuild) {
                canBuildHere = false;
            }
        }

        MouseController.Instance.LineRenderer.enabled = true;
        MouseController.Instance.LineRenderer.material.color= (canBuildHere) ? Color.green : Color.red;
        // The outline is two tiles tall. For a cursor tile at (4,7) it runs from x 3.5 to 4.5 and
        // y 6.5 to 8.5, which covers tiles 7 and 8.
        if (currentTile != null) {
            // Draw line around mouse
            Vector3[] LinePoints = {new Vector3(currentTile.X - 0.5f, currentTile.Y - 0.5f, -1), 
                                        new Vector3(currentTile.X + 0.5f, currentTile.Y - 0.5f, -1), 
                                        new Vector3(currentTile.X + 0.5f, currentTile.Y + 1.5f, -1), 
                                        new Vector3(currentTile.X - 0.5f, currentTile.Y + 1.5f, -1),
                                        new Vector3(currentTile.X - 0.5f, currentTile.Y - 0.5f, -1)};
            MouseController.Instance.LineRenderer.SetPositions(LinePoints);
            MouseController.Instance.LineRenderer.positionCount = 5;
        }
        if (Input.GetMouseButtonDown(0) && canBuildHere) {
            // The lower tile is the one under the cursor and the upper tile is passed as the job's
            // second tile.
            Job.CreateJob(Job.JobType.BuildBed, currentTile, currTile2);
        }else if (Input.GetMouseButtonDown(1)) {
            MouseController.Instance.SetMode("Normal");
        }
    }
}
