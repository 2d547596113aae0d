/*
 * A water dispenser placement mode. Each frame it outlines the tile under the cursor in green when
 * that tile is floor with no queued job, and in red otherwise. A left click on a green tile queues
 * a dispenser job, and a right click leaves for the normal mode.
 */
using UnityEngine;
using System;
class BuildDispenserMouseMode : MouseMode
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
            // Floor is required here. A tile off the map counts as not buildable because it is
            // null.
            if (currentTile.Type == Tile.TileType.Floor) {
                canBuildHere = true;
            }else{
                canBuildHere = false;
            }
            // A tile that already waits for a build is refused even when it is floor, so no two
            // jobs are queued on one tile.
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
            // A left click on a red tile does nothing, and the right-click branch is skipped in
            // that frame.
            Job.CreateJob(Job.JobType.BuildWaterDispenser, currentTile, null);
        }else if (Input.GetMouseButtonDown(1)) {
            MouseController.Instance.SetMode("Normal");
        }
    }


}
