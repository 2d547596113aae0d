/// <summary>
/// A hydroponics bay job costing 3 Copper, 3 Steel, 1 Silicon and 5 units of work; on completion
/// the tile becomes Hydroponics drawing 3 power.
/// </summary>
class BuildHydroponicsJob : Job
{
    public BuildHydroponicsJob()
    {
        _requiredResources.Add("Copper", 3);
        _requiredResources.Add("Steel", 3);
        _requiredResources.Add("Silicon", 1);
        _workRequired = 5f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        // WinManager counts these tiles toward RequiredHydroponicsBays only while they are
        // powered.
        _jobTile.Type = Tile.TileType.Hydroponics;
        _jobTile.HasPowerLines = true;
        _jobTile.PowerRequired = 3;

        MessageSystem.Instance.AddMessage("Hydroponics Lab completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Hydroponics Bay at " + _jobTile.X + "," + _jobTile.Y;
    }

}
