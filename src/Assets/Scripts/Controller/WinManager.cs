/*
 * Tracks whether the colony meets its win conditions by periodically counting working structures
 * on the map and announcing any change. Update accumulates frame time and calls CheckConditions
 * once more than CheckDelay seconds have built up; other code can also call it directly with
 * outputNeeds set to list what is still missing. CheckConditions counts only tiles that are marked
 * powered and sit on a network that PowerManager reports as powered. Each condition keeps a flag
 * holding its last announced state, so a message goes out only when a condition flips, and
 * WinButton is shown or hidden as the combined state changes.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Controller
{
    class WinManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first WinManager to run Start; any later one destroys its own GameObject, so
        /// Instance keeps pointing at the first.
        /// </summary>
        private static WinManager _instance;

        public static WinManager Instance { get { return _instance; } }

        public GameObject WinButton;

        /// <summary>
        /// Seconds between automatic checks; at 5 seconds and 60 frames per second, CheckConditions
        /// runs roughly every 300 frames.
        /// </summary>
        public float CheckDelay = 5;
        

        /// <summary>
        /// Minimum powered counts for each kind of structure; a condition holds when its count is
        /// greater than or equal to its threshold.
        /// </summary>
        public int RequiredBeds = 10;
        public int RequiredDispensers = 2;
        public int RequiredCondensers = 1;
        public int RequiredLifeSupport = 2;
        public int RequiredHydroponicsBays = 5;

        float elapsed;

        /// <summary>
        /// Last announced state of each condition; comparing against these flags keeps messages to
        /// transitions instead of repeating them on every check.
        /// </summary>
        bool battery;
        bool beds;
        bool dispensers;
        bool condensers;
        bool lifesupport;
        bool hydroponics;

        /// <summary>
        /// True while all five structure conditions hold; the battery flag plays no part in it.
        /// </summary>
        bool winGame;


        


        private void Start()
        {
            if (_instance != null)
            {
                Debug.Log("A win manager already exists! I am exiting.");
                Destroy(this.gameObject);
                return;
            }
            _instance = this;
            
        }

        private void Update()
        {
            elapsed += Time.deltaTime;


            if(elapsed > CheckDelay)
            {
                // Resetting to zero instead of subtracting CheckDelay drops the overshoot, so the
                // real interval is a little longer than CheckDelay.
                elapsed = 0;
                CheckConditions();
            }
        }

        public void CheckConditions(bool outputNeeds = false)
        {
            // Power nodes are updated before this method queries PowerManager or reads any tile's
            // power state.
            LevelManager.Instance.UpdatePowerNodes();
            // The battery state is announced when it changes but does not count toward winning.
            if (!battery)
            {
                if (PowerManager.Instance.BatteryNetworkIsPowered())
                {
                    battery = true;
                    MessageSystem.Instance.AddMessage("<b>The battery is now powered.</b>", "lightblue");
                }
            }
            else
            {
                if (!PowerManager.Instance.BatteryNetworkIsPowered())
                {
                    battery = false;
                    MessageSystem.Instance.AddMessage("<b>The battery is losing power.</b>", "purple");
                }
            }

            int beds_count = 0;
            int dispensers_count = 0;
            int condensers_count = 0;
            int lifesupport_count = 0;
            int hydroponics_count = 0;


            // The map is square, with Map allocating mapWidth by mapWidth tiles, so mapWidth
            // bounds both x and y.
            for(int x = 0; x < LevelManager.Instance.mapWidth; x++)
            {
                for (int y = 0; y < LevelManager.Instance.mapWidth; y++)
                {
                    Tile tile = LevelManager.Instance.WorldMap.GetTileAt(x, y);
                    // A structure counts only if its tile is powered and its network has enough
                    // supply; built but unpowered structures add nothing.
                    if (!tile.Powered || !PowerManager.Instance.NetworkIsPowered(tile.PowerNetwork))
                    {
                        continue;
                    }
                    switch (tile.Type)
                    {
                        // Only the Bed_0 half is counted. BuildBedJob turns one tile into Bed_0
                        // and a second into Bed_1, so each bed adds exactly one.
                        case Tile.TileType.Bed_0:
                            beds_count++;
                            break;
                        case Tile.TileType.Dispenser:
                            dispensers_count++;
                            break;
                        case Tile.TileType.Condenser:
                            condensers_count++;
                            break;
                        case Tile.TileType.LifeSupport:
                            lifesupport_count++;
                            break;
                        case Tile.TileType.Hydroponics:
                            hydroponics_count++;
                            break;
                    }
                }
            }

            // Example: with RequiredBeds at 10, reaching 10 powered beds sets the flag and
            // announces it once. Falling back to 9 clears the flag and announces the loss.
            if (!beds)
            {
                if (beds_count >= RequiredBeds)
                {
                    beds = true;
                    MessageSystem.Instance.AddMessage("<b>You now have enough beds.</b>", "lightblue");
                }
            }
            else
            {
                if (beds_count < RequiredBeds)
                {
                    beds = false;
                    MessageSystem.Instance.AddMessage("<b>You no longer have enough beds.</b>", "purple");
                }
            }

            if (!dispensers)
            {
                if (dispensers_count >= RequiredDispensers)
                {
                    dispensers = true;
                    MessageSystem.Instance.AddMessage("<b>You now have enough dispensers.</b>", "lightblue");
                }
            }
            else
            {
                if (dispensers_count < RequiredDispensers)
                {
                    dispensers = false;
                    MessageSystem.Instance.AddMessage("<b>You no longer have enough dispensers.</b>", "purple");
                }
            }

            if (!condensers)
            {
                if (condensers_count >= RequiredCondensers)
                {
                    condensers = true;
                    MessageSystem.Instance.AddMessage("<b>You now have enough condensers.</b>", "lightblue");
                }
            }
            else
            {
                if (condensers_count < RequiredCondensers)
                {
                    condensers = false;
                    MessageSystem.Instance.AddMessage("<b>You no longer have enough condensers.</b>", "purple");
                }
            }

            if (!lifesupport)
            {
                if (lifesupport_count >= RequiredLifeSupport)
                {
                    lifesupport = true;
                    MessageSystem.Instance.AddMessage("<b>You now have enough life support.</b>", "lightblue");
                }
            }
            else
            {
                if (lifesupport_count < RequiredLifeSupport)
                {
                    lifesupport = false;
                    MessageSystem.Instance.AddMessage("<b>You no longer have enough life support.</b>", "purple");
                }
            }

            if (!hydroponics)
            {
                if (hydroponics_count >= RequiredHydroponicsBays)
                {
                    hydroponics = true;
                    MessageSystem.Instance.AddMessage("<b>You now have enough hydroponics labs.</b>", "lightblue");
                }
            }
            else
            {
                if (hydroponics_count < RequiredHydroponicsBays)
                {
                    hydroponics = false;
                    MessageSystem.Instance.AddMessage("<b>You no longer have enough hydroponics labs.</b>", "purple");
                }
            }



            // WinButton must be assigned in the inspector, because it is used as soon as all five
            // conditions hold.
            if (!winGame)
            {
                if(beds && dispensers && condensers && lifesupport && hydroponics)
                {
                    winGame = true;
                    MessageSystem.Instance.AddMessage("<b>You have completed preparations and won!</b>", "lightblue");
                    MessageSystem.Instance.AddMessage("<b>You may keep playing, but may slip back in to not winning.</b>", "green");
                    MessageSystem.Instance.AddMessage("<b>Use the menu to exit to the win screen</b>", "green");
                    WinButton.SetActive(true);
                    
                }
            }
            else
            {
                // A win can be lost again when any condition lapses; this hides the button.
                if (!beds || !dispensers || !condensers || !lifesupport || !hydroponics)
                {
                    winGame = false;
                    MessageSystem.Instance.AddMessage("<b>You can no longer complete the game.</b>", "purple");
                    WinButton.SetActive(false);

                }
            }

            // Shortfall messages are produced only on request, after the flags above have been
            // updated, so they describe this same scan.
            if (!outputNeeds)
            {
                return;
            }
            if (!beds)
            {
                // Example: RequiredBeds 10 with 7 counted gives "You need 10 beds. You have 7".
                MessageSystem.Instance.AddMessage(string.Format("You need {0} beds. You have {1}", RequiredBeds, beds_count), "orange");
            }
			if(!dispensers)
            {
                MessageSystem.Instance.AddMessage(string.Format("You need {0} water dispensers. You have {1}", RequiredDispensers, dispensers_count), "orange");
            }
            if (!condensers)
            {
                MessageSystem.Instance.AddMessage(string.Format("You need {0} water condensers. You have {1}", RequiredCondensers, condensers_count), "orange");
            }
            if (!lifesupport)
            {
                MessageSystem.Instance.AddMessage(string.Format("You need {0} life support. You have {1}", RequiredLifeSupport, lifesupport_count), "orange");
            }
            if (!hydroponics)
            {
                MessageSystem.Instance.AddMessage(string.Format("You need {0} hydroponics bays. You have {1}", RequiredHydroponicsBays, hydroponics_count), "orange");
            }
        }
    }
}
