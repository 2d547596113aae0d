/// <summary>
/// A solar panel job costing 5 Silicon, 1 Steel and 15 units of work; on completion the tile
/// becomes a Generator that supplies power to its network.
/// </summary>
class BuildGeneratorJob : Job
{
    public BuildGeneratorJob()
    {
        _requiredResources.Add("Silicon", 5);
        _requiredResources.Add("Steel", 1);
        _workRequired = 15f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        _jobTile.Type = Tile.TileType.Generator;
        _jobTile.HasPowerLines = true;
        // PowerManager sums only tiles with Powered set, so the panel marks itself powered for its
        // supply to count.
        _jobTile.Powered = true;
        // Negative demand is supply: a network with one panel (-10) and two condensers (5 each)
        // totals 0, which counts as powered.
        _jobTile.PowerRequired = -10;

        LevelManager.Instance.UpdatePowerNodes();

        MessageSystem.Instance.AddMessage("Solar Panel completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Solar Panels at " + _jobTile.X + "," + _jobTile.Y;
    }

}
