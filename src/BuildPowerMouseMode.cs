/*
 * Lets the player drag a straight line of tiles with the left button and queues a BuildPower job
 * on each tile of it. A left press records the start tile. Each following frame snaps the cursor
 * to the start's row or column and draws a two-point preview on the shared line renderer. The left
 * release walks that line and creates the jobs, while a right press clears the drag and hands
 * control back to Normal mode.
 */
using UnityEngine;

internal class BuildPowerMouseMode : MouseMode
{
    /// <summary>
    /// Drag start in whole tile coordinates, set on left press and zeroed on right press.
    /// </summary>
    int sx;
    int sy;
    /// <summary>
    /// Drag end, always on the start's row or column because the dragging branch copies one start
    /// coordinate into it.
    /// </summary>
    int ex;
    int ey;

    bool dragging;

    public BuildPowerMouseMode()
    {
    }

    public override void MouseHandler()
    {
        if (CheckScroll())
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Start Drag

            Vector3 mousePos = CameraController.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
            // Adding 0.5 before the cast rounds non-negative world coordinates to the nearest
            // tile, so 3.6 becomes 4 and 3.4 becomes 3.
            sx = (int)(mousePos.x + 0.5f);
            sy = (int)(mousePos.y + 0.5f);

            dragging = true;
        }
        else if (Input.GetMouseButtonDown(1)) // Right mouse button
        {
            sx = 0;
            sy = 0;
            dragging = false;

            MouseController.Instance.SetMode("Normal");
        }

        if (dragging)
        {
            Vector3 mousePos = CameraController.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
            int x = (int)(mousePos.x + 0.5f);
            int y = (int)(mousePos.y + 0.5f);

            // The axis with the larger movement wins and a tie goes vertical: from start (2,3)
            // with the cursor at (7,5), 5 beats 2, so the end is (7,3).
            if (Mathf.Abs(x - sx) > Mathf.Abs(y - sy))
            {
                ex = x;
                ey = sy;
            }
            else
            {
                ey = y;
                ex = sx;
            }

            Vector3[] linePos = { new Vector3(sx, sy, -1), new Vector3(ex, ey, -1) };

            MouseController.Instance.LineRenderer.SetPositions(linePos);
            MouseController.Instance.LineRenderer.positionCount = 2;
            MouseController.Instance.LineRenderer.enabled = true;
        }
        else
        {
            MouseController.Instance.LineRenderer.positionCount = 0;
            MouseController.Instance.LineRenderer.enabled = false;
        }

        if (Input.GetMouseButtonUp(0) && dragging) // Left mouse button up
        {
            // Finish Drag

            if (sx == ex)
            {
                // Equal x means a vertical line, which also covers a zero-length drag. Every loop
                // runs from the smaller coordinate to the larger one inclusive, so the start and
                // end tiles both get jobs.
                if (sy < ey)
                {
                    for (int y = sy; y <= ey; y++)
                    {
                        // Null tiles and tiles that already have power lines are skipped.
                        if (LevelManager.Instance.WorldMap.GetTileAt(sx, y) != null && !LevelManager.Instance.WorldMap.GetTileAt(sx, y).HasPowerLines)
                        {
                            Job.CreateJob(Job.JobType.BuildPower, LevelManager.Instance.WorldMap.GetTileAt(sx, y), null);
                        }
                    }
                }
                else
                {
                    for (int y = ey; y <= sy; y++)
                    {
                        if (LevelManager.Instance.WorldMap.GetTileAt(sx, y) != null && !LevelManager.Instance.WorldMap.GetTileAt(sx, y).HasPowerLines)
                        {
                            Job.CreateJob(Job.JobType.BuildPower, LevelManager.Instance.WorldMap.GetTileAt(sx, y), null);
                        }
                    }
                }
            }
            else if (sx < ex)
            {
                for (int x = sx; x <= ex; x++)
                {
                    if (LevelManager.Instance.WorldMap.GetTileAt(x, sy) != null && !LevelManager.Instance.WorldMap.GetTileAt(x, sy).HasPowerLines)
                    {
                        Job.CreateJob(Job.JobType.BuildPower, LevelManager.Instance.WorldMap.GetTileAt(x, sy), null);
                    }
                }
            }
            else
            {
                for (int x = ex; x <= sx; x++)
                {
                    if (LevelManager.Instance.WorldMap.GetTileAt(x, sy) != null && !LevelManager.Instance.WorldMap.GetTileAt(x, sy).HasPowerLines)
                    {
                        Job.CreateJob(Job.JobType.BuildPower, LevelManager.Instance.WorldMap.GetTileAt(x, sy), null);
                    }
                }
            }

            // Clearing dragging ends the preview, and the next frame's else branch also zeroes the
            // position count.
            dragging = false;
            MouseController.Instance.LineRenderer.enabled = false;
        }
    }

    public override void ExitMode()
    {
        // Hides the shared preview so it does not carry into the next mode.
        RendererOff();
    }
}
