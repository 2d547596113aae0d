/// <summary>
/// A water condenser job costing 5 Copper, 3 Steel, 2 Silicon and 10 units of work; on completion
/// the tile becomes a Condenser that draws 5 power.
/// </summary>
class BuildCondenserJob : Job
{
    public BuildCondenserJob()
    {
        _requiredResources.Add("Copper", 5);
        _requiredResources.Add("Steel", 3);
        _requiredResources.Add("Silicon", 2);
        _workRequired = 10f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        _jobTile.Type = Tile.TileType.Condenser;
        _jobTile.HasPowerLines = true;
        // PowerManager adds this positive demand to the tile's network total every frame, while
        // the tile is marked powered.
        _jobTile.PowerRequired = 5;

        MessageSystem.Instance.AddMessage("Condenser completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Condenser at " + _jobTile.X + "," + _jobTile.Y;
    }

}
