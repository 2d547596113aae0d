/*
 * A single global first-in, first-out queue of pending jobs that is created on first access to
 * Instance. Job.CreateJob adds to it, and consumers take jobs off in creation order.
 */
using System.Collections.Generic;

public class JobQueue
{
    static JobQueue _instance;

    Queue<Job> _jobQueue;

    public static JobQueue Instance {
        get {
            // Lazy creation; a plain class with a private constructor, so Instance is the only way
            // to get it.
            if (_instance == null)
            {
                _instance = new JobQueue();
                return _instance;
            }
            else
            {
                return _instance;
            }
        }
    }

    private JobQueue ()
    {
        _jobQueue = new Queue<Job>();
    }

    public bool JobWaiting {
        get { return _jobQueue.Count > 0; }
    }

    public int JobCount {
        get { return _jobQueue.Count; }
    }

    public void Enqueue(Job j)
    {
        _jobQueue.Enqueue(j);
    }

    /// <summary>
    /// Returns null instead of throwing when the queue is empty, so callers can poll without
    /// checking JobWaiting first.
    /// </summary>
    public Job Dequeue()
    {
        if(_jobQueue.Count > 0)
        {
            return _jobQueue.Dequeue();
        }
        else
        {
            return null;
        }
    }

    public void Clear()
    {
        _jobQueue.Clear();
    }
}
