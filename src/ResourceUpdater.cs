/*
 * Each frame, writes the player's copper, silicon and steel totals for the chosen location into
 * three UI texts, reading each total by resource name.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceUpdater : MonoBehaviour
{

	public Text copper;
	public Text silicon;
	public Text steel;
	public PlayerController.ResourceLocation location;

	void Update()
	{
		this.copper.text = PlayerController.Instance.GetResourceTotal("Copper", this.location).ToString();
		this.silicon.text = PlayerController.Instance.GetResourceTotal("Silicon", this.location).ToString();
		this.steel.text = PlayerController.Instance.GetResourceTotal("Steel", this.location).ToString();
	}
}
