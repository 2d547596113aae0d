/*
 * A mine placement mode that outlines the tile under the cursor. The outline is green only on a
 * steel, silicon or copper resource tile with no queued job, and red otherwise. A left click on a
 * green tile queues a mine job, and a right click switches back to the normal mode.
 */
using UnityEngine;
using System;
class BuildMineMouseMode : MouseMode
{
    /// <summary>
    /// Holds the result for the current frame only. It is reassigned before the outline colour and
    /// the click use it.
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
        // Check to see if the square can be built on.
        if (currentTile == null) {
            canBuildHere = false;
        }else{
            // The three resource types are the only ones accepted. Any other type, including plain
            // soil or floor, falls to false.
            if (currentTile.Type == Tile.TileType.ResourceSteel) {
                canBuildHere = true;
            }else if(currentTile.Type == Tile.TileType.ResourceSilicon){
                canBuildHere = true;
            }else if(currentTile.Type == Tile.TileType.ResourceCopper){
                canBuildHere = true;
            }else{
                canBuildHere = false;
            }
            // The pending-job test runs after the type test, so a resource tile that is already
            // queued is still refused.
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
            // The job covers just the one resource tile, so its second tile is null.
            Job.CreateJob(Job.JobType.BuildMine, currentTile, null);
        }else if(Input.GetMouseButtonDown(1))
        {
            MouseController.Instance.SetMode("Normal");
        }
    }
}
