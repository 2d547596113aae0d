/*
 * Shows a UI panel with the given text at the mouse position plus an offset in screen pixels, and
 * hides it when asked.
 */
using UnityEngine;
using UnityEngine.UI;


public class Tooltip : MonoBehaviour
{
	public GameObject tooltipPanel;
	public Text tooltipText;
	public Vector3 tooltipOffset = new Vector3(10, 0, 0);

	public void ShowtoolTip(string text)
	{
		this.tooltipPanel.SetActive(true);
		this.tooltipText.text = text;

		this.tooltipPanel.transform.position = Input.mousePosition + this.tooltipOffset;
	}

	public void HideTooltip()
	{
		this.tooltipPanel.SetActive(false);
	}
}
