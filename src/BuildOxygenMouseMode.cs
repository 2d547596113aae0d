/*
 * A life support placement mode. Each frame it outlines the tile under the cursor, in green on
 * floor with no queued job and in red elsewhere. A left click on a green tile queues a life
 * support job, and a right click returns to the normal mode.
 */
using UnityEngine;
using System;
class BuildOxygenMouseMode : MouseMode
{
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
        // Check to see if the square can be built on.
        if (currentTile == null) {
            canBuildHere = false;
        }else{
            // Only floor qualifies, and a missing tile from a cursor off the map has already set
            // false above.
            if (currentTile.Type == Tile.TileType.Floor) {
                canBuildHere = true;
            }else{
                canBuildHere = false;
            }
            // A queued job on the tile overrides the floor check, so a tile can't take a second
            // build.
            if (currentTile.WaitingBuild) {
                canBuildHere = false;
            }
        }

        MouseController.Instance.LineRenderer.enabled = true;
        MouseController.Instance.LineRenderer.material.color= (canBuildHere) ? Color.green : Color.red;
        if (currentTile != null) {
            // Draw line around mouse
            Vector3[] LinePoints = {new Vector3(currentTile.X - 0.5f, currentTile.Y - 0.5f, -1), 
                                        new Vector3(currentTile.X + 0.5f, currentTile.Y - 0.5f, -1), 
                                        new Vector3(currentTile.X + 0.5f, currentTile.Y + 0.5f, -1), 
                                        new Vector3(currentTile.X - 0.5f, currentTile.Y + 0.5f, -1),
                                        new Vector3(currentTile.X - 0.5f, currentTile.Y - 0.5f, -1)};
            MouseController.Instance.LineRenderer.SetPositions(LinePoints);
            MouseController.Instance.LineRenderer.positionCount = 5;
        }
        if (Input.GetMouseButtonDown(0) && canBuildHere) {
            // One tile is used, so the job is given null for its second tile.
            Job.CreateJob(Job.JobType.BuildLifeSupport, currentTile, null);
        }else if (Input.GetMouseButtonDown(1)) {
            MouseController.Instance.SetMode("Normal");
        }
    }
}
