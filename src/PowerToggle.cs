using UnityEngine;

/// <summary>
/// Wire overlay toggle. The check mark mirrors LevelManager's wire visibility every frame.
/// </summary>
public class PowerToggle : MonoBehaviour
{

	public GameObject checkMark;

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		this.checkMark.SetActive(LevelManager.Instance.WiresVisible);
	}

	public void Toggle()
	{
		LevelManager.Instance.SetWireVisualState(!LevelManager.Instance.WiresVisible);
	}

	public void TurnOff()
	{
		LevelManager.Instance.SetWireVisualState(false);
	}

	public void TurnOn()
	{
		LevelManager.Instance.SetWireVisualState(true);
	}
}
