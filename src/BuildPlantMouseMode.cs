/*
 * A hydroponics placement mode that outlines the tile under the cursor each frame. The outline is
 * green on floor with no queued job and red otherwise. A left click on green queues a plant job,
 * and a right click switches back to the normal mode.
 */
using UnityEngine;
using System;
class BuildPlantMouseMode : MouseMode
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
            // Hydroponics goes only on floor. Off the map the tile is null and the branch above
            // has already refused it.
            if (currentTile.Type == Tile.TileType.Floor) {
                canBuildHere = true;
            }else{
                canBuildHere = false;
            }
            // A tile with a pending job stays refused even if it is floor.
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
            // The plant job uses only the clicked tile, so null is passed as the second tile.
            Job.CreateJob(Job.JobType.BuildPlant, currentTile, null);
        }else if (Input.GetMouseButtonDown(1)) {
            MouseController.Instance.SetMode("Normal");
        }
    }
}
