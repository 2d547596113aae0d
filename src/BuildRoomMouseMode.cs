/*
 * A room drawing mode in which a left-button press anchors one corner, dragging shows a rectangle,
 * and release queues the room. On release the border tiles of the rectangle get wall jobs and the
 * inner tiles get floor jobs. Tiles that already hold floor, wall, a bed, a dispenser, a door or
 * hydroponics are skipped. The rectangle is drawn green or red while dragging and is refused whole
 * when BuildIsOK fails. A right click cancels the drag and returns to the normal mode.
 */
using UnityEngine;
using System;

class BuildRoomMouseMode : MouseMode
{
    /// <summary>
    /// sx and sy hold the anchor tile from the left-button press and stay fixed for the rest of the
    /// drag.
    /// </summary>
    int sx;
    int sy;
    /// <summary>
    /// True from the left-button press until release or cancel. While false, no check is run and
    /// the outline is turned off each frame.
    /// </summary>
    bool dragging;

    #region Public Methods
    public override void MouseHandler()
    {
        if(CheckScroll()) return;
        Vector3 mouseCurrentLocation = CameraController.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
        // Adding 0.5 before the cast maps a world point to the tile whose centre is nearest, as
        // TileUnderCursor does.
        int mouseCx = (int)(mouseCurrentLocation.x + 0.5f);
        int mouseCy = (int)(mouseCurrentLocation.y + 0.5f);
        // Decide if we can build here.
        bool BuildOk = dragging ? BuildIsOK(mouseCx, mouseCy) : false;
        if (dragging && BuildOk) {
            MouseController.Instance.LineRenderer.material.color = Color.green;
        }else if(dragging){
            MouseController.Instance.LineRenderer.material.color = Color.red;
        }
        if (Input.GetMouseButtonDown(0)) {
            // A width of 1 makes the outline a full tile thick while dragging. The right-click
            // branch restores 0.1.
            MouseController.Instance.LineRenderer.endWidth = MouseController.Instance.LineRenderer.startWidth = 1;
            sx = mouseCx;
            sy = mouseCy;
            dragging = true;
        }else if (Input.GetMouseButtonDown(1)){
            MouseController.Instance.LineRenderer.endWidth = MouseController.Instance.LineRenderer.startWidth = 0.1f;
            dragging = false;
            RendererOff();
            MouseController.Instance.SetMode("Normal");
        }

        if (dragging) {
            if (Input.GetMouseButtonUp(0)) {
                if (BuildOk) {
                    int xStart = sx;
                    int yStart = sy;

                    int xEnd = mouseCx;
                    int yEnd = mouseCy;
                    // Swap xStart and xEnd
                    if (xStart > xEnd) {
                        // Swap without a temporary. For xStart 7 and xEnd 3, xStart becomes 10,
                        // then xEnd becomes 7, then xStart becomes 3.
                        xStart = xEnd + xStart;
                        xEnd = xStart - xEnd;
                        xStart -= xEnd;
                    }
                    if (yStart > yEnd) {
                        yStart = yEnd + yStart;
                        yEnd = yStart - yEnd;
                        yStart -= yEnd;
                    }
                    // For a drag from (2,2) to (4,4) on empty tiles, the eight border tiles get
                    // walls and only (3,3) gets a floor.
                    for (int i = xStart; i <= xEnd; i ++ ) {
                        for (int j = yStart; j <= yEnd; j ++ ) {
                            Tile t = LevelManager.Instance.WorldMap.GetTileAt(i, j);
                            // BuildIsOK already passed for this same rectangle in this frame, so
                            // every tile here exists and none is null.
                            if (NeedToBuild(t)) {
                                if ((i == xStart) || (i == xEnd) || (j == yStart) || (j == yEnd)) {
                                    // Build Wall
                                    Job.CreateJob(Job.JobType.BuildWall, t, null);
                                } else {
                                    // Build Floor
                                    Job.CreateJob(Job.JobType.BuildFloor, t, null);
                                }
                            }
                        }
                    }

                    RendererOff();
                    dragging = false;
                }else{
                    RendererOff();
                    dragging = false;
                    // A refused rectangle queues nothing. The drag ends and the player must press
                    // again.
                    return;
                }
            }else{
                
                // Draw line around mouse
                Vector3[] LinePoints = {new Vector3(sx - 0.5f, sy, -1), new Vector3(mouseCx, sy, -1), new Vector3(mouseCx, mouseCy, -1), new Vector3(sx, mouseCy, -1),new Vector3(sx, sy+0.5f, -1)};
                MouseController.Instance.LineRenderer.SetPositions(LinePoints);
                MouseController.Instance.LineRenderer.positionCount = 5;
                MouseController.Instance.LineRenderer.enabled = true;
            }
        }else{
            RendererOff();
        }
    }

    #endregion

    #region Private Methods
    bool NeedToBuild(Tile t) {
        // Returns true for every tile type not listed, including soil and resource tiles, so those
        // are built over.
        if(t.Type == Tile.TileType.Floor || 
            t.Type == Tile.TileType.Wall ||
            t.Type == Tile.TileType.Bed_0 || 
            t.Type == Tile.TileType.Bed_1 || 
            t.Type == Tile.TileType.Dispenser || 
            t.Type == Tile.TileType.Door || 
            t.Type == Tile.TileType.Hydroponics) {
            return false;
        }
        return true;
    }


    /// <summary>
    /// The whole rectangle is refused if any tile is empty space, ship, a ship connection, or a
    /// mine, condenser, generator or life support, or has a queued job. A tile past the map edge is
    /// empty space.
    /// </summary>
    bool BuildIsOK(int curx, int cury) {
        // The same corner ordering as in the release branch, so both walk the same rectangle.
        int xStart = sx;
        int yStart = sy;

        int xEnd = curx;
        int yEnd = cury;
        // Swap xStart and xEnd
        if (xStart > xEnd) {
            xStart = xEnd + xStart;
            xEnd = xStart - xEnd;
            xStart -= xEnd;
        }
        if (yStart > yEnd) {
            yStart = yEnd + yStart;
            yEnd = yStart - yEnd;
            yStart -= yEnd;
        }
        // Check for overlapping
        for (int i = xStart; i <= xEnd; i ++ ) {
            for (int j = yStart; j <= yEnd; j ++ ) {
                Tile t = LevelManager.Instance.WorldMap.GetTileAt(i, j);
                if(t == null || t.Type == Tile.TileType.Unbuildable || t.Type == Tile.TileType.Ship || t.WaitingBuild || t.Type == Tile.TileType.ShipConnection || t.Type == Tile.TileType.Mine || t.Type == Tile.TileType.Condenser || t.Type == Tile.TileType.Generator || t.Type == Tile.TileType.LifeSupport){
                    return false;
                }
            }
        }

        return true;
    }
    #endregion
    public override void ExitMode()
    {
        RendererOff();
    }
}
