/*
 * Drives the single worker as a state machine stepped once per frame from Update. Idle takes a job
 * from JobQueue, and CheckSupplies compares what the job needs with what the worker carries. The
 * two pathing states run a search on a background thread, and the going states then walk the
 * resulting path tile by tile. GettingSupplies swaps resources with the ship store, and DoingJob
 * works the job until its completion handler sets Idle again. The path field and the findingPath
 * and pathFound flags are shared between the game thread and the search thread.
 */
using System.Collections.Generic;
using System.Threading;
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private static PlayerController _instance;
    public static PlayerController Instance
    {
        get
        {
            return _instance;
        }
    }

    enum PlayerState { Idle, CheckSupplies, PathingToJob, PathingToShip, GettingSupplies, GoingToJob, GoingToShip, DoingJob }
    enum PlayerAction { Idle, Walking, Grabbing, Welding }
    /// <summary>
    /// Which store GetResourceTotal reads: the carried one, the ship's, or both.
    /// </summary>
    public enum ResourceLocation { CryOS, Ship, All }

    /// <summary>
    /// Tile the worker counts as standing on; it changes only when a step finishes in WalkPath or
    /// through SetPosition.
    /// </summary>
    private Tile currentTile;
    /// <summary>
    /// Tile being stepped into, or null between steps; while it is set, the going states keep
    /// walking even when the queue is empty.
    /// </summary>
    private Tile destinationTile;

    /// <summary>
    /// Seconds spent on the current step, reset to 0 when the step completes.
    /// </summary>
    private float elapsedTime;

    /// <summary>
    /// Tiles still to walk, filled by the search thread and dequeued by WalkPath.
    /// </summary>
    private Queue<Tile> path;
    private SpriteAnimator animator;

    private Job currentJob;
    private PlayerState state;

    /// <summary>
    /// Ship stock, while CryOSResources holds what the worker carries.
    /// </summary>
    private Dictionary<string, int> shipResources = new Dictionary<string, int>();
    private Dictionary<string, int> CryOSResources = new Dictionary<string, int>();

    private Tile shipResourceTile;
    private float shipStoredPower = 9001;

    /// <summary>
    /// Facing used in animation names: 0 north, 1 east, 2 south, and any other value west.
    /// </summary>
    private int dir;
    private PlayerAction action;

    private PlayerState shipFollowUpState = PlayerState.GettingSupplies;

    /// <summary>
    /// Resource names whose carried amounts are emptied into the ship store in DoGetSupplies.
    /// </summary>
    private List<string> Resources = new List<string> { "Steel", "Copper", "Silicon" };
    bool findingPath, pathFound, threadStarted;
    /// <summary>
    /// Job types cancelled for lack of supplies; DoIdle puts such jobs back on the queue until ship
    /// and carried stock together cover them.
    /// </summary>
    List<Type> unsuppliedJobTypes = new List<Type>();

    /// <summary>
    /// Seconds per tile; at 1 with 0.25-second frames a step takes four frames.
    /// </summary>
    public float tileMoveTime = 1f;

    #region Accessors
    public Tile ShipResourceTile
    {
        get
        {
            return shipResourceTile;
        }

        set
        {
            shipResourceTile = value;
        }
    }

    public float ShipStoredPower
    {
        get
        {
            return shipStoredPower;
        }

        set
        {
            shipStoredPower = value;
        }
    }

    public string State
    {
        get
        {
            return state.ToString();
        }
    }
    #endregion

    #region Public Functions
    /// <summary>
    /// With All both stores are summed. With Ship or CryOS only that store counts, and a name it
    /// lacks adds nothing. For example, Steel with All right after Start gives 140 + 0.
    /// </summary>
    public int GetResourceTotal(string resource, ResourceLocation loc)
    {
        int total = 0;

        if (shipResources.ContainsKey(resource) && loc == ResourceLocation.Ship || loc == ResourceLocation.All)
        {
            total += shipResources[resource];
        }

        if (CryOSResources.ContainsKey(resource) && loc == ResourceLocation.CryOS || loc == ResourceLocation.All)
        {
            total += CryOSResources[resource];
        }

        return total;
    }

    #endregion

    // Use this for initialization
    void Start()
    {
        // A second PlayerController destroys its own game object, so Instance keeps the first.
        if (_instance != null)
        {
            Debug.Log("A player already exists! I am exiting.");
            Destroy(gameObject);
            return;
        }

        // Ok so this is the first real start, it must have just spawned
        _instance = this;

        animator = GetComponent<SpriteAnimator>();

        // All three keys must exist in both stores, because later code reads and writes them
        // through the indexer.
        CryOSResources.Add("Copper", 0);
        CryOSResources.Add("Silicon", 0);
        CryOSResources.Add("Steel", 0);

        shipResources.Add("Copper", 50);
        shipResources.Add("Silicon", 25);
        shipResources.Add("Steel", 140);
    }

    private void Update()
    {
        // The handler for the current state runs once per frame, and each handler sets the state
        // the next frame will run.
        switch (state)
        {
            case PlayerState.Idle:
                DoIdle();
                break;
            case PlayerState.CheckSupplies:
                DoCheckSupplies();
                break;
            case PlayerState.PathingToJob:
                DoPathToJob();
                break;
            case PlayerState.PathingToShip:
                DoPathToShip();
                break;
            case PlayerState.GettingSupplies:
                DoGetSupplies();
                break;
            case PlayerState.GoingToJob:
                DoGoingToJob();
                break;
            case PlayerState.GoingToShip:
                DoGoingToShip();
                break;
            case PlayerState.DoingJob:
                DoDoingJob();
                break;
        }
    }

    // Need to cancel because we couldn't pick up resources for the job
    private void CancelJob()
    {
        // The job goes back on the queue, and anything already carried stays with the worker.
        JobQueue.Instance.Enqueue(currentJob);
        currentJob = null;
        state = PlayerState.Idle;
    }

    private void DoIdle()
    {
        if (JobQueue.Instance.JobWaiting)
        {
            // We go the job
            currentJob = JobQueue.Instance.Dequeue();

            // If the job is one of the types that we could not supply, we need to check if we have enough stuff, if we don't put the job back into the queue and return
            if (unsuppliedJobTypes.Contains(currentJob.GetType()))
            {
                // Stock is counted in both stores here, since a trip to the ship can pick up what
                // is missing.
                if (!HaveSuppliesTotal())
                {
                    JobQueue.Instance.Enqueue(currentJob);
                    currentJob = null;
                    return;
                }
                else
                {
                    // The type is cleared now and is added again by DoGetSupplies if this attempt
                    // also falls short.
                    unsuppliedJobTypes.Remove(currentJob.GetType());
                }
            }

            // Once the job signals completion, the handler returns the worker to Idle with the
            // idle animation.
            currentJob.OnJobComplete += () =>
            {
                // Reset our state to idle
                state = PlayerState.Idle;
                action = PlayerAction.Idle;
                SetAnimation();
            };

            state = PlayerState.CheckSupplies;
        }
    }

    private void DoCheckSupplies()
    {
        // If we're working with salvage, we actually might have supplies so making sure is a little bit more tricky

        if (currentJob.GetType() == typeof(PickupSuppliesJob))
        {
            // A pickup job needs nothing from the ship, but anything already carried is dropped at
            // the ship first, since DoGetSupplies starts by depositing everything.
            if (CryOSResources["Steel"] > 0 || CryOSResources["Copper"] > 0 || CryOSResources["Silicon"] > 0)
            {
                state = PlayerState.PathingToShip;
            }
            else
            {
                state = PlayerState.PathingToJob;
            }
        }
        else
        {
            // Other jobs go to the ship only when the carried amounts fall short of the job's
            // requirements.
            if (!HaveSupplies())
            {
                state = PlayerState.PathingToShip;
            }
            else
            {
                state = PlayerState.PathingToJob;
            }
        }
    }

    private void DoPathToJob()
    {
        // Pathing spans frames. The first frame starts a thread, frames wait while findingPath is
        // set, and the frame after it clears reads pathFound. findingPath is set before the thread
        // starts, so a result is never read before its search has run.
        if (!findingPath && !threadStarted)
        {
            findingPath = true;
            ThreadStart ts = new ThreadStart(FindPathToJob);
            Thread thread = new Thread(ts);
            thread.Start();
            threadStarted = true;
        }
        else if (findingPath) { }
        else
        {
            // Cleared so that the next entry into a pathing state starts a new search.
            threadStarted = false;
            if (!pathFound)
            {
                MessageSystem.Instance.AddMessage("I can't get to the location for " + currentJob.Description() + "!", "red");
                CancelJob();
            }
            else
            {
                state = PlayerState.GoingToJob;
            }
        }
    }

    private void DoPathToShip()
    {
        // Same frame pattern as DoPathToJob, with the ship as the target and GoingToShip as the
        // next state.
        if (!findingPath && !threadStarted)
        {
            findingPath = true;
            ThreadStart ts = new ThreadStart(FindPathToShip);
            Thread thread = new Thread(ts);
            thread.Start();
            threadStarted = true;
        }
        else if (findingPath) { }
        else
        {
            threadStarted = false;
            if (!pathFound)
            {
                MessageSystem.Instance.AddMessage("I can't get to the ship to gather/drop supplies for " + currentJob.Description() + "!", "red");
                CancelJob();
            }
            else
            {
                state = PlayerState.GoingToShip;
            }
        }
    }

    private void DoGetSupplies()
    {
        // Waits for the grab animation started on arrival at the ship before moving any resources.
        if (animator.IsPlaying)
        {
            return;
        }

        // Put everything we have into the ship storage
        foreach (string res in Resources)
        {
            shipResources[res] += CryOSResources[res];
            CryOSResources[res] = 0;
        }

        Dictionary<string, int> jobSupplies = currentJob.RequiredResources;

        //Continue until we have enough supplies
        int jobCopper = jobSupplies.ContainsKey("Copper") ? jobSupplies["Copper"] : 0;
        int jobSteel = jobSupplies.ContainsKey("Steel") ? jobSupplies["Steel"] : 0;
        int jobSilicon = jobSupplies.ContainsKey("Silicon") ? jobSupplies["Silicon"] : 0;

        int jobTotal = (jobCopper + jobSteel + jobSilicon);

        if (jobTotal == 0) // Oh hey, we don't need any resources at all
        {
            state = PlayerState.PathingToJob;
            return;
        }

        // jobTotal is above zero here, so the ratios are defined and add up to 1.
        float copperRatio = (float)jobCopper / jobTotal;
        float steelRatio = (float)jobSteel / jobTotal;
        float siliRatio = (float)jobSilicon / jobTotal;

        // The load is 200 units split by each resource's share of the job's needs, then cut to the
        // ship's stock below. A job needing 10 Copper and 30 Steel gives 50 Copper and 150 Steel;
        // with the starting stock of 50 Copper and 140 Steel the worker takes 50 and 140, which
        // covers the job.
        int copperAmt = (int)(copperRatio * 200);
        int steelAmt = (int)(steelRatio * 200);
        int siliAmt = (int)(siliRatio * 200);

        if (copperAmt > shipResources["Copper"])
        {
            copperAmt = shipResources["Copper"];
        }

        if (steelAmt > shipResources["Steel"])
        {
            steelAmt = shipResources["Steel"];
        }

        if (siliAmt > shipResources["Silicon"])
        {
            siliAmt = shipResources["Silicon"];
        }

        shipResources["Copper"] -= copperAmt;
        CryOSResources["Copper"] += copperAmt;

        shipResources["Steel"] -= steelAmt;
        CryOSResources["Steel"] += steelAmt;

        shipResources["Silicon"] -= siliAmt;
        CryOSResources["Silicon"] += siliAmt;

        // If even the full withdrawal does not cover the job, the type is remembered and the job
        // requeued, and the withdrawn amounts stay carried.
        if (!HaveSupplies())
        {
            MessageSystem.Instance.AddMessage("There are not enough supplies for " + currentJob.Description() + "!", "red");
            unsuppliedJobTypes.Add(currentJob.GetType());
            CancelJob();
        }
        else
        {
            state = PlayerState.PathingToJob;
        }
    }

    private void DoGoingToJob()
    {
        // Walking continues while tiles remain or a step is still in progress.
        if ((path != null && path.Count > 0) || destinationTile != null)
        {
            // We can keep moving along the path
            WalkPath();
        }
        else // We've finished the path
        {
            // Otherwise we'll change to DoingJob and let the next loop handle that, because it's empty pathing this loop
            if (currentJob.GetType() == typeof(PickupSuppliesJob))
            {
                action = PlayerAction.Grabbing;
            }
            else
            {
                action = PlayerAction.Welding;
                SoundManager.Instance.PlayClip("Weld");
            }
            
            // Faces the job tile before the grab or weld animation is chosen.
            SetDirection();
            SetAnimation();
            path = null;

            state = PlayerState.DoingJob;

            // Resources are spent on arrival, and DoDoingJob gives them back if it later finds the
            // worker out of reach of the job.
            foreach (KeyValuePair<string, int> kvp in currentJob.RequiredResources)
            {
                CryOSResources[kvp.Key] -= kvp.Value;
            }
        }
    }

    private void DoGoingToShip()
    {
        if ((path != null && path.Count > 0) || destinationTile != null)
        {
            // We can keep moving along the path
            WalkPath();
        }
        else // We've finished the path
        {
            // Arrival at the ship always faces north and plays the grab animation, which
            // DoGetSupplies waits for.
            dir = 0;
            action = PlayerAction.Grabbing;
            SetAnimation();
            path = null;

            state = PlayerState.GettingSupplies;
        }
    }

    private void DoDoingJob()
    {
        // Goes back to pathing when the worker is more than one tile from the job tile, and from
        // the second job tile where there is one.
        if (Tile.CostEstimate(currentJob.JobTile, currentTile) > 1 && (currentJob.JobTile2 == null || Tile.CostEstimate(currentJob.JobTile2, currentTile) > 1))
        {
            // The resources spent on arrival come back, so the next arrival spends them once.
            foreach (KeyValuePair<string, int> kvp in currentJob.RequiredResources)
            {
                CryOSResources[kvp.Key] += kvp.Value;
            }
            state = PlayerState.PathingToJob;
            return;
        }

        // Non-pickup jobs progress by the frame's elapsed time.
        if (currentJob.GetType() != typeof(PickupSuppliesJob))
        {
            currentJob.DoWork(Time.deltaTime);
        }
        else
        {
            if (animator.IsPlaying)
            {
                return;
            }

            // After the grab animation, the tile's resources move into the carried store under the
            // tile's ResourceType. That type must be one of the three keys added in Start, or the
            // indexer throws.
            CryOSResources[currentJob.JobTile.ResourceType] += currentJob.JobTile.GetResources(currentJob.JobTile.ResourceAmount);
            currentJob.DoWork(10000);
        }
    }

    #region Helper Functions
    /// <summary>
    /// Faces along x when the job tile's x differs, otherwise south if the job tile is lower,
    /// otherwise north.
    /// </summary>
    void SetDirection()
    {
        dir = 0;

        if (currentJob.JobTile.X < currentTile.X)
        {
            dir = 3;
        }
        else if (currentJob.JobTile.X > currentTile.X)
        {
            dir = 1;
        }
        else if (currentJob.JobTile.Y < currentTile.Y)
        {
            dir = 2;
        }
    }

    void WalkPath()
    {
        // We can't pass through a closed door
        if (destinationTile != null && destinationTile.IsDoor && !destinationTile.DoorOpen)
        {
            return;
        }

        action = PlayerAction.Walking;

        // A new step begins by taking the next tile. A door is opened first and the step waits,
        // returning at the top each frame until DoorOpen is true.
        if (destinationTile == null)
        {
            destinationTile = path.Dequeue();

            if (destinationTile.IsDoor)
            {
                destinationTile.OpenDoor();
                action = PlayerAction.Idle;
                SetAnimation();
                return;
            }
        }

        Vector3 currentPos = new Vector3(currentTile.X, currentTile.Y, 0);
        Vector3 destPos = new Vector3(destinationTile.X, destinationTile.Y, 0);

        elapsedTime += Time.deltaTime;
        // Moves from the current tile toward the next. Clamp01 stops overshoot on a long frame, so
        // elapsed 1.1 with tileMoveTime 1 puts the worker exactly on the next tile.
        transform.position = Vector3.Lerp(currentPos, destPos, Mathf.Clamp01(elapsedTime / tileMoveTime));

        dir = 0;

        if (destPos.x < currentPos.x)
        {
            dir = 3;
        }
        else if (destPos.x > currentPos.x)
        {
            dir = 1;
        }
        else if (destPos.y < currentPos.y)
        {
            dir = 2;
        }

        SetAnimation();

        // When the step completes, the door being left is closed and the worker's tile advances.
        if (elapsedTime >= tileMoveTime)
        {
            if (currentTile.IsDoor)
            {
                currentTile.CloseDoor();
            }

            currentTile = destinationTile;

            destinationTile = null;
            elapsedTime = 0;
        }
    }

    /// <summary>
    /// Counts carried stock only, and a job with no requirements always passes.
    /// </summary>
    bool HaveSupplies()
    {
        foreach (KeyValuePair<string, int> kvp in currentJob.RequiredResources)
        {
            if (GetResourceTotal(kvp.Key, ResourceLocation.CryOS) < kvp.Value)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Like HaveSupplies, but counts the ship store as well.
    /// </summary>
    bool HaveSuppliesTotal()
    {
        foreach (KeyValuePair<string, int> kvp in currentJob.RequiredResources)
        {
            if (GetResourceTotal(kvp.Key, ResourceLocation.All) < kvp.Value)
            {
                return false;
            }
        }

        return true;
    }
    #endregion

    string GetAnimationName(string animSubName)
    {
        switch(dir)
        {
            case 0:
                return animSubName + "_N";
            case 1:
                return animSubName + "_E";
            case 2:
                return animSubName + "_S";
            default:
                return animSubName + "_W";
        }
    }

    /// <summary>
    /// Plays the action's animation for the current facing, such as Move_E.
    /// </summary>
    void SetAnimation()
    {
        switch (action)
        {
            case PlayerAction.Idle:
                animator.Play(GetAnimationName("Idle"));
                break;
            case PlayerAction.Walking:
                animator.Play(GetAnimationName("Move"));
                break;
            case PlayerAction.Grabbing:
                animator.Play(GetAnimationName("Grab"));
                break;
            case PlayerAction.Welding:
                animator.Play(GetAnimationName("Weld"));
                break;
        }
    }

    /// <summary>
    /// Runs on the search thread. It tries neighbours of JobTile that are Soil, then any neighbour
    /// of JobTile, then neighbours of JobTile2, skipping the other job tile each time. It keeps the
    /// first non-empty path, so the worker ends up beside the job rather than on it.
    /// </summary>
    void FindPathToJob()
    {
        findingPath = true;
        pathFound = false;

        foreach (Tile neighbor in currentJob.JobTile.GetNeighbors())
        {
            if (neighbor != currentJob.JobTile2 && neighbor.Type == Tile.TileType.Soil)
            {
                path = Path.FindPath(currentTile, neighbor, new Path.EnterCostDelegate(Tile.CostToEnterNormal), Tile.BlockedCost, new Path.CostEstimateDelegate(Tile.CostEstimate));
            }

            if (path != null && path.Count > 0)
            {
                pathFound = true;
                findingPath = false;
                return;
            }
        }

        foreach (Tile neighbor in currentJob.JobTile.GetNeighbors())
        {
            if (neighbor != currentJob.JobTile2)
            {
                path = Path.FindPath(currentTile, neighbor, new Path.EnterCostDelegate(Tile.CostToEnterNormal), Tile.BlockedCost, new Path.CostEstimateDelegate(Tile.CostEstimate));
            }

            if (path != null && path.Count > 0)
            {
                pathFound = true;
                findingPath = false;
                return;
            }
        }

        if (currentJob.JobTile2 != null)
        {
            foreach (Tile neighbor in currentJob.JobTile2.GetNeighbors())
            {
                if (neighbor != currentJob.JobTile)
                {
                    path = Path.FindPath(currentTile, neighbor, new Path.EnterCostDelegate(Tile.CostToEnterNormal), Tile.BlockedCost, new Path.CostEstimateDelegate(Tile.CostEstimate));
                }

                if (path != null && path.Count > 0)
                {
                    pathFound = true;
                    findingPath = false;
                    return;
                }
            }
        }

        // No pass found a path, so pathFound stays false and the game thread reports the failure
        // and cancels the job.
        findingPath = false;
    }

    void FindPathToShip()
    {
        findingPath = true;
        pathFound = false;

        // A single search straight to ShipResourceTile.
        path = Path.FindPath(currentTile, shipResourceTile, new Path.EnterCostDelegate(Tile.CostToEnterNormal), Tile.BlockedCost, new Path.CostEstimateDelegate(Tile.CostEstimate));

        if (path != null && path.Count > 0)
        {
            pathFound = true;
            findingPath = false;
            return;
        }

        pathFound = false;
        findingPath = false;
    }

    /// <summary>
    /// This function is used for cheat-menu stuff
    /// </summary>
    /// <param name="T"></param>
    public void MoveTo(Tile T)
    {
        // Only replaces the path; the worker walks it only while in one of the two going states.
        path = Path.FindPath(currentTile, T, new Path.EnterCostDelegate(Tile.CostToEnterNormal), Tile.BlockedCost, new Path.CostEstimateDelegate(Tile.CostEstimate));
    }

    /// <summary>
    /// This function is used for cheats and loading. It just set's the position cause we can't pathfind.
    /// </summary>
    /// <param name="T"></param>
    public void SetPosition(Tile T)
    {
        // Snaps into place without walking, and leaves any step or path already in progress as it
        // is.
        currentTile = T;
        transform.position = new Vector3(T.X, T.Y, 0);
    }
}
