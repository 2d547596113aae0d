/*
 * Tracks power per network and drains or charges the ship's stored power. Each frame, Update
 * totals PowerRequired for every powered tile, grouped by network, so consumers add positive
 * demand and generators subtract it. The network of the tile just right of the ship resource tile
 * is the battery network: its net demand is taken from ShipStoredPower over time, low reserves
 * trigger warnings, and an empty reserve loads the GameLost scene. NetworkIsPowered and
 * BatteryNetworkIsPowered answer from the totals of the latest Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PowerManager : MonoBehaviour
{
    public RectTransform PowerBarBack;
    public RectTransform PowerBar;
    public Text PowerText;

    public bool BatteryPowered;

    private static PowerManager _instance;

	/// <summary>
	/// Net demand per network number, rebuilt each frame. Networks with no powered, non-zero tiles
	/// have no entry.
	/// </summary>
	Dictionary<int, float> powerConsumed = new Dictionary<int, float>();
    /// <summary>
    /// -1 until Update first finds a battery network.
    /// </summary>
    int batteryNetwork = -1;

	public static PowerManager Instance { get { return _instance; } }
	

    private void Start()
    {
        if(_instance != null)
        {
            Debug.Log("A power manager already exists! I am exiting.");
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

	
    public bool NetworkIsPowered(int networkNumber)
    {
        // A network with no entry, such as one holding only zero-demand tiles, counts as
        // unpowered.
        if (!powerConsumed.ContainsKey(networkNumber))
        {
            return false;
        }

        if (networkNumber == batteryNetwork)
        {
            // The battery network may run on stored power: demand 5 with 300 stored is powered,
            // but demand 300 with 300 stored is not.
            if (powerConsumed[networkNumber] < PlayerController.Instance.ShipStoredPower)
            {
                return true;
            }
            return false;
        }
        // Any other network needs supply to cover demand; for example, -10 plus 5 plus 5 gives 0,
        // which is powered.
        return powerConsumed[networkNumber] <= 0;
    }

    public bool BatteryNetworkIsPowered()
    {
        if (batteryNetwork == -1)
        {
            return false;
        }

        if (!powerConsumed.ContainsKey(batteryNetwork))
        {
            return false;
        }

        // Unlike NetworkIsPowered, this ignores stored power and is true only when the battery
        // network's generation covers its demand.
        return powerConsumed[batteryNetwork] <= 0;
    }


	// Update is called once per frame
	void Update ()
    {

		powerConsumed.Clear();
		
		for (int x = 0; x < LevelManager.Instance.mapWidth; x++)
		{
			for (int y = 0; y < LevelManager.Instance.mapWidth; y++)
			{
				Tile tile = LevelManager.Instance.WorldMap.GetTileAt(x, y);
                // Unpowered tiles and tiles with zero demand are left out of the totals.
                if(tile.Powered && tile.PowerRequired != 0)
                {
                    if (powerConsumed.ContainsKey(tile.PowerNetwork))
                    {
                        powerConsumed[tile.PowerNetwork] += tile.PowerRequired;
                    }
                    else
                    {
                        powerConsumed[tile.PowerNetwork] = tile.PowerRequired;
                    }
                }
            }
		}
		// The battery network is taken from the tile just right of the ship resource tile.
		Tile t = LevelManager.Instance.WorldMap.GetTileAt(PlayerController.Instance.ShipResourceTile.X + 1, PlayerController.Instance.ShipResourceTile.Y);

        if(t.PowerNetwork == -1)
        {
            // Returns before batteryNetwork is updated, so it keeps its previous value while that
            // tile has no network.
            return;
        }
		if(powerConsumed[t.PowerNetwork] != 0)
		{
			// Net demand is charged per second: +5 over 2 seconds removes 10, and -10 over 1
			// second adds 10.
			PlayerController.Instance.ShipStoredPower -= powerConsumed[t.PowerNetwork] * Time.deltaTime;
		}

        if(powerConsumed[t.PowerNetwork] > 0)
        {
            BatteryPowered = false;
            // Only one warning is chosen, the most severe that applies, and it is requested every
            // frame while demand exceeds supply.
            if (PlayerController.Instance.ShipStoredPower < 1000)
            {
                MessageDropper.Instance.AddMessage("Ship power levels are critically low!", 0, "red");
            }
            else if(PlayerController.Instance.ShipStoredPower < 2000)
            {
                MessageDropper.Instance.AddMessage("Ship power levels are becoming critical!", 0, "yellow");
            }
            else if(PlayerController.Instance.ShipStoredPower < 3000)
            {
                MessageDropper.Instance.AddMessage("Increase ship power levels immediately!", 0, "orange");
            }
            else if(PlayerController.Instance.ShipStoredPower < 4000)
            {
                MessageDropper.Instance.AddMessage("Are you thinking about stopping the power loss?", 0, "cyan");
            }
        }
        else
        {
            BatteryPowered = true;
        }
		// Stored power is capped at 20000, the value that fills the bar.
		if(PlayerController.Instance.ShipStoredPower > 20000)
		{
			PlayerController.Instance.ShipStoredPower = 20000;
		}
		
		if(PlayerController.Instance.ShipStoredPower < 0)
		{
			// Clamped to zero before the GameLost scene loads.
			PlayerController.Instance.ShipStoredPower = 0;
			SceneManager.LoadScene("GameLost");
		}

        batteryNetwork = t.PowerNetwork;

        Vector2 powerSize = PowerBar.sizeDelta;
        // Bar width is proportional to the fill: 10000 stored with a 200-wide background gives a
        // width of 100.
        powerSize.x = PowerBarBack.sizeDelta.x * (PlayerController.Instance.ShipStoredPower / 20000);
        PowerBar.sizeDelta = powerSize;
        // The displayed value is truncated toward zero, so 99.9 shows as 99.
        PowerText.text = ((int)PlayerController.Instance.ShipStoredPower).ToString();
    }
}
