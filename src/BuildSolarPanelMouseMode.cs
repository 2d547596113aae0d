/*
 * Shows a one-tile cursor outline that is green where a generator can be built and red elsewhere,
 * and queues a BuildGenerator job on left click. A tile is buildable when it exists, is Soil and
 * is not already waiting for a build, and this is worked out again every frame before the click is
 * read. Right click returns to Normal mode.
 */
using UnityEngine;

internal class BuildSolarPanelMouseMode : MouseMode
{
    bool canBuildHere;
    Tile currentTile;

    public BuildSolarPanelMouseMode()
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

        if (currentTile == null)
        {
            canBuildHere = false;
        }
        else
        {
            if (currentTile.Type == Tile.TileType.Soil)
            {
                canBuildHere = true;
            }
            else
            {
                canBuildHere = false;
            }

            // A tile already waiting for a build is refused even when it is Soil.
            if (currentTile.WaitingBuild)
            {
                canBuildHere = false;
            }
        }

        MouseController.Instance.LineRenderer.enabled = true;
        MouseController.Instance.LineRenderer.material.color = canBuildHere ? Color.green : Color.red;
        if (currentTile != null)
        {
            // The five corners trace the square around the tile centre, and the last repeats the
            // first to close the loop; a tile at (4,2) gets corners from (3.5,1.5) to (4.5,2.5).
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

        // GetMouseButtonDown is true only on the press frame, so holding the button queues one
        // job.
        if (Input.GetMouseButtonDown(0) && canBuildHere)
        {
            Job.CreateJob(Job.JobType.BuildGenerator, currentTile, null);
        }
        else if (Input.GetMouseButtonDown(1)) // Cancel current build
        {
            MouseController.Instance.SetMode("Normal");
        }
    }
}
