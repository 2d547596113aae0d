/*
 * Base for all work orders. A subclass constructor fills in the required resources and work amount
 * and subscribes its completion handler to OnJobComplete. CreateJob picks the subclass for a
 * JobType, attaches one or two tiles, marks them WaitingBuild and enqueues the job on JobQueue.
 * Whoever takes the job calls DoWork with elapsed time; once accumulated work exceeds the required
 * amount, the handler runs, the tiles are released and a placement sound plays.
 */
using System;
using System.Collections.Generic;



public abstract class Job
{
	/// <summary>
	/// Maps a resource name to an amount. Only subclass constructors fill it, and RequiredResources
	/// exposes this same dictionary.
	/// </summary>
	protected Dictionary<string, int> _requiredResources = new Dictionary<string, int>();

    protected Tile _jobTile;
    /// <summary>
    /// Second tile for structures that span two tiles; null for single-tile jobs.
    /// </summary>
    protected Tile _jobTile2;
    protected float _workRequired;
    protected float _workComplete;

    public delegate void JobCompleteEventHandler();
    
    /// <summary>
    /// Raised without a null check; each subclass subscribes a handler in its constructor.
    /// </summary>
    public event JobCompleteEventHandler OnJobComplete;

    public enum JobType
    {
        BuildWall,
        BuildDoor,
        BuildFloor,
        BuildMine,
        BuildLifeSupport,
        BuildBed,
        BuildPower,
        BuildWaterCondenser,
        BuildWaterDispenser,
        BuildPlant,
        BuildGenerator,

        PickupSupplies,
    }

    /// <summary>
    /// t is marked at once, so it must not be null; t2 is optional. Example:
    /// CreateJob(JobType.BuildBed, a, b) marks both a and b WaitingBuild and queues a BuildBedJob.
    /// </summary>
    public static Job CreateJob(JobType type, Tile t, Tile t2 = null)
    {
        Job output;
        switch (type)
        {
            case JobType.BuildDoor:
                output = new BuildDoorJob();
                break;
            
            case JobType.BuildFloor:
                output = new BuildFloorJob();
                break;
            case JobType.BuildPower:
                output = new BuildWireJob();
                break;
            case JobType.BuildWall:
                output = new BuildWallJob();
                break;
            case JobType.BuildGenerator:
                output = new BuildGeneratorJob();
                break;
            case JobType.BuildWaterDispenser:
                output = new BuildDispenserJob();
                break;
            case JobType.BuildWaterCondenser:
                output = new BuildCondenserJob();
                break;
            case JobType.BuildMine:
                output = new BuildMineJob();
                break;
            case JobType.BuildPlant:
                output = new BuildHydroponicsJob();
                break;
            case JobType.BuildLifeSupport:
                output = new BuildLifeSupportJob();
                break;
            case JobType.BuildBed:
                output = new BuildBedJob();
                break;

            case JobType.PickupSupplies:
                output = new PickupSuppliesJob();
				break;

            // Reached only for values outside the declared enum, because every named JobType has a
            // case.
            default:
                throw new Exception("Unknown job type!");
        }

        output._jobTile = t;
        output._jobTile2 = t2;
        t.WaitingBuild = true;
        if(t2 != null)
        {
            t2.WaitingBuild = true;
        }
        output._workComplete = 0.0f;
        // The returned job is already queued.
        JobQueue.Instance.Enqueue(output);

        return output;
    }

    public Tile JobTile {
        get { return _jobTile; }
    }

    public Tile JobTile2 {
        get { return _jobTile2; }
    }

    /// <summary>
    /// Example: 1.5 done of 3 gives 0.5. With PickupSuppliesJob's zero required work, float
    /// division gives NaN before any work and Infinity after.
    /// </summary>
    public float PercentComplete { get { return _workComplete / _workRequired; } }

    public Dictionary<string, int> RequiredResources { get { return _requiredResources; } }

    public virtual void DoWork(float time)
    {
        _workComplete += time;
        // The comparison is strict: with 3 required, three calls of 1.0 reach exactly 3.0 and do
        // not finish, but a fourth does.
        if (_workComplete > _workRequired)
        {
            OnJobComplete();
            _jobTile.WaitingBuild = false;
            if (_jobTile2 != null)
            {
                _jobTile2.WaitingBuild = false;
            }
            // PickupSuppliesJob completes silently; every other job type plays the "Place" clip
            // through SoundManager.
            if (this.GetType() != typeof(PickupSuppliesJob))
            {
                SoundManager.Instance.PlayClip("Place");
            }
        }
    }

    /// <summary>
    /// Raises the completion event directly, skipping DoWork's tile release and sound.
    /// </summary>
    protected void FinishJob()
    {
        OnJobComplete();
    }

    public abstract string Description();

}
