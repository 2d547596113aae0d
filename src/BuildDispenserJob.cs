/// <summary>
/// A water dispenser job costing 5 Copper, 4 Steel and 10 units of work; on completion the tile
/// becomes a Dispenser drawing 1 power.
/// </summary>
class BuildDispenserJob : Job
{
    public BuildDispenserJob()
    {
        _requiredResources.Add("Copper", 5);
        _requiredResources.Add("Steel", 4);
        _workRequired = 10f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        // WinManager counts Dispenser tiles toward its goal only while they are powered.
        _jobTile.Type = Tile.TileType.Dispenser;
        _jobTile.HasPowerLines = true;
        _jobTile.PowerRequired = 1;

        MessageSystem.Instance.AddMessage("Water Dispenser completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Water Dispenser at " + _jobTile.X + "," + _jobTile.Y;
    }

}
