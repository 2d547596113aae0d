/// <summary>
/// A bed job covering two tiles: it costs 3 Steel and 3 units of work, and when Job.DoWork
/// completes it, the first tile becomes Bed_0 and the second becomes Bed_1.
/// </summary>
class BuildBedJob : Job
{
    public BuildBedJob()
    {
        _requiredResources.Add("Steel", 3);
        _workRequired = 3f;

        OnJobComplete += new JobCompleteEventHandler(FinishedBuilding);
    }

    void FinishedBuilding()
    {
        // _jobTile2 must not be null, so this job has to be created through Job.CreateJob with a
        // second tile.
        _jobTile.Type = Tile.TileType.Bed_0;
        _jobTile2.Type = Tile.TileType.Bed_1;
        _jobTile.HasPowerLines = true;
        _jobTile2.HasPowerLines = true;

        // Runs after both halves have gained power lines, so the update sees the finished bed.
        LevelManager.Instance.UpdatePowerNodes();

        MessageSystem.Instance.AddMessage("Bed complete at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "Build Bed at " + _jobTile.X + "," + _jobTile.Y;
    }

}
