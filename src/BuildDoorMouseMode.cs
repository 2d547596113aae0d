/*
 * A door placement mode that outlines the tile under the cursor and colours it by whether a door
 * fits there. A door fits only in a wall tile with no queued job that sits in a straight wall run.
 * That means walls on two opposite sides and soil or floor on the other two. A left click on a
 * fitting tile queues a door job, and a right click turns the outline off and returns to the
 * normal mode.
 */
using UnityEngine;
using System;

class BuildDoorMouseMode : MouseMode
{
    bool OKToBuild;

    Tile currentTile;
    #region Public Methods

    public override void MouseHandler()
    {
        // Scrolling takes the whole frame, so no build check or click happens while the view pans.
        if(CheckScroll()) return;
            currentTile = MouseController.Instance.TileUnderCursor;

            if (currentTile == null) {
                OKToBuild = false;
            }else{
                // The tile is known to exist here, so the lookup inside BuildIsOK for these same
                // coordinates returns a real tile.
                OKToBuild = BuildIsOK(currentTile.X, currentTile.Y);
            }
            MouseController.Instance.LineRenderer.enabled = true;
            MouseController.Instance.LineRenderer.material.color= (OKToBuild) ? Color.green : Color.red;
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
            // A left click on an unfit tile is ignored, and because of the else the right click is
            // not checked in that frame.
            if (Input.GetMouseButtonDown(0)) {
                if (OKToBuild) {
                    Job.CreateJob(Job.JobType.BuildDoor, currentTile, null);
                }
            }else if(Input.GetMouseButtonDown(1))
            {
                RendererOff();
                MouseController.Instance.SetMode("Normal");
            }
        }

        #endregion

        #region Private Methods

        // Returns whether a door can be built on the given tile.
        bool BuildIsOK(int curx, int cury) {
            // Is it a wall and not waiting build?
            Tile currTile = LevelManager.Instance.WorldMap.GetTileAt(curx, cury);
            // Only an existing wall can become a door, and a wall already waiting for a job is
            // refused.
            if (currTile.WaitingBuild || currTile.Type != Tile.TileType.Wall) {
                return false;
            }
            // Get tiles east and west
            Tile t1 = LevelManager.Instance.WorldMap.GetTileAt(curx - 1, cury);
            Tile t2 = LevelManager.Instance.WorldMap.GetTileAt(curx + 1, cury);
            // A wall on the map's left or right edge has a missing neighbour and can never hold a
            // door.
            if (t1 == null || t2 == null) {
                return false;
            }
            
            // Check for east - west wall situation
            int eastWest = (t1.Type == Tile.TileType.Wall) ? 1 : 0;
            eastWest += (t2.Type == Tile.TileType.Wall) ? 1 : 0;

            int walkableTiles = 0;
            // A tile type is either soil or floor, never both, so each neighbour adds at most 1
            // and a total of 2 means both sides are walkable.
            walkableTiles += (t1.Type == Tile.TileType.Soil) ? 1 : 0;
            walkableTiles += (t1.Type == Tile.TileType.Floor) ? 1 : 0;
            walkableTiles += (t2.Type == Tile.TileType.Soil) ? 1 : 0;
            walkableTiles += (t2.Type == Tile.TileType.Floor) ? 1 : 0;

            // Get tiles north and south
            t1 = LevelManager.Instance.WorldMap.GetTileAt(curx, cury - 1);
            t2 = LevelManager.Instance.WorldMap.GetTileAt(curx, cury + 1);
            if (t1 == null || t2 == null) {
                return false;
            }
            
            // Check for north - south wall situation
            int northSouth = (t1.Type == Tile.TileType.Wall) ? 1 : 0;
            northSouth += (t2.Type == Tile.TileType.Wall) ? 1 : 0;

            int walkableTiles2 = 0;
            walkableTiles2 += (t1.Type == Tile.TileType.Soil) ? 1 : 0;
            walkableTiles2 += (t1.Type == Tile.TileType.Floor) ? 1 : 0;
            walkableTiles2 += (t2.Type == Tile.TileType.Soil) ? 1 : 0;
            walkableTiles2 += (t2.Type == Tile.TileType.Floor) ? 1 : 0;
            
            // One axis must be all wall and the other all walkable. For a wall at (5,5) with walls
            // at (4,5) and (6,5) and floor at (5,4) and (5,6), eastWest is 2 and walkableTiles2 is
            // 2, so the result is true. A corner, with one wall neighbour per axis, gives false.
            if (walkableTiles2 == 2 && eastWest == 2 || northSouth == 2 && walkableTiles == 2) {
                return true;
            }
            return false;
        }
        #endregion

    public override void ExitMode()
    {
        RendererOff();
    }

    }
