/// <summary>
/// A supply pickup job with no work or resources that announces the retrieval from the mine tile on
/// completion.
/// </summary>
class PickupSuppliesJob : Job
{
    public PickupSuppliesJob()
    {
        // With zero required work, the first DoWork call with any positive time completes it.
        _workRequired = 0f;

        OnJobComplete += new JobCompleteEventHandler(FinishedPickup);
    }

    void FinishedPickup()
    {
        MessageSystem.Instance.AddMessage("Supplies retrieved from the mine at " + _jobTile.X + ", " + _jobTile.Y + "!", "green");
    }

    public override string Description()
    {
        return "";
    }

}
