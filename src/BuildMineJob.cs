/// <summary>
/// A mine job, the costliest shown at 10 Copper, 10 Steel and 20 units of work; on completion the
/// tile becomes a Mine drawing 5 power.
/// </summary>
class BuildMineJob : Job
{
    public BuildMineJob()
    {
        _requiredResources.Add("Copper", 10);
        _requiredResources.Add("Steel", 10);
        _workRequired = 20f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        _jobTile.Type = Tile.TileType.Mine;
        _jobTile.HasPowerLines = true;
        _jobTile.PowerRequired = 5;

        // Power nodes are updated right away, after the mine's lines and demand are set.
        LevelManager.Instance.UpdatePowerNodes();

        MessageSystem.Instance.AddMessage("Mine complete at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Mine at " + _jobTile.X + "," + _jobTile.Y;
    }

}
