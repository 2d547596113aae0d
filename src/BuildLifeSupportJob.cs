/// <summary>
/// A life support job costing 2 Copper, 5 Steel, 2 Silicon and 10 units of work; on completion the
/// tile becomes LifeSupport drawing 5 power.
/// </summary>
class BuildLifeSupportJob : Job
{
    public BuildLifeSupportJob()
    {
        _requiredResources.Add("Copper", 2);
        _requiredResources.Add("Steel", 5);
        _requiredResources.Add("Silicon", 2);
        _workRequired = 10f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        // WinManager counts these tiles toward RequiredLifeSupport only while they are powered.
        _jobTile.Type = Tile.TileType.LifeSupport;
        _jobTile.HasPowerLines = true;
        _jobTile.PowerRequired = 5;

        MessageSystem.Instance.AddMessage("Life Support completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build A Life Support Unit at " + _jobTile.X + "," + _jobTile.Y;
    }

}
