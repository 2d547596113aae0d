/*
 * A water condenser placement mode that outlines the single tile under the cursor each frame. The
 * outline is green only on soil that has no queued job. A left click there queues a condenser job,
 * and a right click switches back to the normal mode.
 */
using UnityEngine;
using System;
class BuildCondenserMouseMode :  MouseMode
{
    /// <summary>
    /// Set again every frame from the current tile, so the colour and the click always reflect the
    /// same check.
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
            // Soil is the only tile type accepted, and the pending-job test after this can still
            // turn a soil tile down.
            if (currentTile.Type == Tile.TileType.Soil) {
                canBuildHere = true;
            }else{
                canBuildHere = false;
            }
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
            // Only one tile is involved, so the job's second tile is null.
            Job.CreateJob(Job.JobType.BuildWaterCondenser, currentTile, null);
        }else if (Input.GetMouseButtonDown(1)) {
            MouseController.Instance.SetMode("Normal");
        }
    }
}
