/// <summary>
/// A floor job costing 1 Steel and 1 unit of work that, on completion, turns the tile into Floor.
/// </summary>
class BuildFloorJob : Job
{
    public BuildFloorJob()
    {
        _requiredResources.Add("Steel", 1);
        _workRequired = 1f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        // No power lines are set here, so a floor does not carry power.
        _jobTile.Type = Tile.TileType.Floor;
        
        MessageSystem.Instance.AddMessage("Floor completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Floor at " + _jobTile.X + "," + _jobTile.Y;
    }

}
