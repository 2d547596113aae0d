/*
 * Runs the active mouse mode once per frame. Every placement and room mode reads the cursor tile,
 * the line renderer and SetMode through the shared Instance. Mode names are mapped to mode objects
 * in SetMode, which always calls ExitMode on the old mode first.
 */
using UnityEngine;

public class MouseController : MonoBehaviour {

    // Singleton Pattern Implementation 
    static MouseController _instance;
    /// <summary>
    /// Null until Start has run on the first controller, so other code can't use it before then.
    /// </summary>
    public static MouseController Instance {
        get {
            return _instance;
        }
    }

    internal MouseMode mouseMode;
    [SerializeField]
    GameObject buttonPanel;
    Vector2 panelLocation;
    bool inPanel;

    #region Unity Methods

    void Start()
    {
        if (_instance != null) {
            Debug.Log("A mouse controller already exists! I am exiting.");
            // A second controller destroys its own object and leaves the first one as the
            // instance.
            Destroy(gameObject);
            return;
        }
        _instance = this;
        mouseMode = new NormalMouseMode();
        RectTransform rt = buttonPanel.GetComponent<RectTransform>();
        // The panel is treated as a box at the bottom-left of the screen, its own size plus 30
        // pixels taller.
        panelLocation = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y+30);
    }
    
    void Update()
    {
        if (mouseMode == null) {
            return;
        }
         Vector2 mousePosition = Input.mousePosition;
         // Screen coordinates start at the bottom-left, so the test checks that the cursor lies in
         // that corner box.
         bool inside = (mousePosition.x < panelLocation.x && mousePosition.y < panelLocation.y);
         if (inside) {
            // inPanel holds the previous frame's result, so the switch to normal happens once on
            // entering the box and not every frame inside it.
            if (mouseMode.GetType() != typeof(NormalMouseMode) && !inPanel) {
                SetMode("Normal");
            }
            inPanel = true;
        }else{
            inPanel = false;
        }
        // The mode chosen just above, possibly the new normal mode, handles this same frame.
        mouseMode.MouseHandler();
    }
    #endregion
#region Public Methods
public LineRenderer LineRenderer { 
    get{
        // Each access looks up the component again, and the modes use it several times per frame.
        return GetComponent<LineRenderer>();
    }
}

public Tile TileUnderCursor{
    get{
        Vector3 mouseLocation = CameraController.Instance.Camera.ScreenToWorldPoint(Input.mousePosition);
        // Rounds to the nearest tile centre. GetTileAt is given these coordinates directly, so it
        // decides what a point off the map returns.
        int x = (int) (mouseLocation.x + 0.5f);
        int y = (int) (mouseLocation.y + 0.5f);
        return LevelManager.Instance.WorldMap.GetTileAt(x, y);
    }
}

public int mouseScrollOffset = 10;

public void SetMode (string Mode) {
    if (mouseMode != null) {
        mouseMode.ExitMode();
    }
    switch (Mode) {
        case "Room":
        mouseMode = new BuildRoomMouseMode();
        break;
        case "Normal":
        mouseMode = new NormalMouseMode();
        break;
        case "Wire":
        mouseMode = new BuildPowerMouseMode();
        // Wire mode also turns on the wire overlay when it is entered.
        LevelManager.Instance.SetWireVisualState(true);
        break;
        case "SolarPanel":
        mouseMode = new BuildSolarPanelMouseMode();
        break;
        case "Door":
        mouseMode = new BuildDoorMouseMode();
        break;
        case "Condenser":
        mouseMode = new BuildCondenserMouseMode();
        break;
        case "Dispenser":
        mouseMode = new BuildDispenserMouseMode();
        break;
        case "Mine":
        mouseMode = new BuildMineMouseMode();
        break;
        case "Hydroponics":
        mouseMode = new BuildPlantMouseMode();
        break;
        case "LifeSupport":
        mouseMode = new BuildOxygenMouseMode();
        break;
        case "Bed":
        mouseMode = new BuildBedMouseMode();
        break;
        case "Erase":
        mouseMode = new EraseMouseMode();
        break;
        default:
        // An unknown mode name falls back to the normal mode and does not raise an error.
        mouseMode = new NormalMouseMode();
        break;

    }
}

#endregion

}
