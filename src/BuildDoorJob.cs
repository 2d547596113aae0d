/// <summary>
/// A door job costing 1 Copper, 1 Steel and 5 units of work that, on completion, only changes the
/// tile's type to Door.
/// </summary>
class BuildDoorJob : Job
{
    public BuildDoorJob()
    {
        _requiredResources.Add("Copper", 1);
        _requiredResources.Add("Steel", 1);
        _workRequired = 5f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        // A door is given no power lines or power demand.
        _jobTile.Type = Tile.TileType.Door;

        MessageSystem.Instance.AddMessage("Door completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Door at " + _jobTile.X + "," + _jobTile.Y;
    }

}
