/// <summary>
/// A wire job costing 1 Copper and 2 units of work that adds power lines to the tile without
/// changing its type.
/// </summary>
class BuildWireJob : Job
{
    public BuildWireJob()
    {
        _requiredResources.Add("Copper", 1);
        _workRequired = 2f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        _jobTile.HasPowerLines = true;

        // Power nodes are updated once the new line is in place.
        LevelManager.Instance.UpdatePowerNodes();
        MessageSystem.Instance.AddMessage("Wire completed at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Wire at " + _jobTile.X + "," + _jobTile.Y;
    }

}
