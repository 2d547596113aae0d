using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the player controller's state into the label every frame.
/// </summary>
public class PlayerStateUI : MonoBehaviour
{
	
	public Text UpdateText;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		this.UpdateText.text = "Player State: " + PlayerController.Instance.State;
	}
}
