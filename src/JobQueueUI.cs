using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Shows the job queue count every frame. JobQueue.Instance must exist.
/// </summary>
public class JobQueueUI : MonoBehaviour
{
	public Text UpdateText;

	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		this.UpdateText.text = string.Format("Jobs in Queue: {0}", JobQueue.Instance.JobCount);
	}
}
