using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.Controller;

/// <summary>
/// Does the engine's part for this game: builds the scenes the scripts load, with the inspector
/// values the code implies and blank placeholder art, runs frames of a fixed 0.1 s, hands in the
/// mouse and the UI buttons' calls, and prints what the HUD shows.
/// </summary>
public class GameHost
{
	/// <summary>
	/// Used as Time.deltaTime for every frame. With CameraController's moveSpeed of 10, one frame
	/// of edge panning moves the camera 10 × 0.1 = 1 world unit, so 10 frames move it 10 units.
	/// </summary>
	public const float FrameTime = 0.1f;

	private readonly TextWriter output;
	/// <summary>
	/// Each entry is a caption and a getter, in the order Show added them; the entry at the same
	/// index in shown holds the last line printed for it.
	/// </summary>
	private readonly List<KeyValuePair<string, Func<string>>> hud = new List<KeyValuePair<string, Func<string>>>();
	private readonly List<string> shown = new List<string>();
	private Text messageBox;
	/// <summary>
	/// The message box's lines at the last check, so that only lines not already there are printed.
	/// </summary>
	private string[] messageLines = new string[0];

	public GameHost(TextWriter output)
	{
		this.output = output;
		// Must be set before the first LoadScene, because EndOfFrame calls sceneBuilder as soon as
		// a scene is pending.
		SceneManager.sceneBuilder = this.Build;
		// Application.Quit raises quitting; Quit then stops both the Frames loop and Program's
		// read loop.
		Application.quitting += () => this.Quit = true;
	}

	public bool Quit { get; private set; }

	public string Scene { get; private set; }

	/// <summary>Loads the first scene.</summary>
	public void Start()
	{
		// Puts the cursor at the screen's centre (400, 400 on the 800 × 800 screen) instead of the
		// default 0,0, which is the bottom-left corner.
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		SceneManager.LoadScene("Menu");
		// LoadScene only records the name. Ending the frame here builds the menu at once, before
		// any input line is read.
		PlayerLoop.EndOfFrame();
	}

	/// <summary>One input line: mouse X Y, down B, up B, frames N, ui Component.Method [argument], map.</summary>
	public void Run(string line)
	{
		// Repeated spaces give no empty words; a blank line does nothing.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		switch (words[0])
		{
			case "mouse":
				// The X and Y are world tile coordinates, turned into a screen point through the
				// camera. With the camera at (20, 20), size 36 and an 800-pixel screen, there are
				// about 11.1 pixels per unit, so world (0, 20) becomes screen (177.8, 400). In a
				// scene without a camera the command is ignored.
				Camera camera = CameraController.Instance == null ? null : CameraController.Instance.Camera;
				if (camera != null)
				{
					Input.mousePosition = camera.WorldToScreenPoint(new Vector3(int.Parse(words[1]), int.Parse(words[2]), 0));
				}
				break;
			case "down":
				Input.PressButton(int.Parse(words[1]));
				break;
			case "up":
				Input.ReleaseButton(int.Parse(words[1]));
				break;
			case "frames":
				this.Frames(int.Parse(words[1]));
				break;
			case "ui":
				// Every word after the target is joined back with single spaces into one argument,
				// e.g. "ui Tooltip.ShowtoolTip Build a room" passes "Build a room".
				this.Click(words[1], words.Length > 2 ? string.Join(" ", words, 2, words.Length - 2) : null);
				break;
			case "map":
				this.PrintMap();
				break;
			default:
				this.output.WriteLine("unknown input: " + line);
				break;
		}
		this.output.Flush();
	}

	public void Frames(int count)
	{
		// Stops early once a frame has made the game quit.
		for (int i = 0; i < count && !this.Quit; i++)
		{
			PlayerLoop.RunFrame(FrameTime);
			this.PrintHud();
		}
	}

	/// <summary>A UI button: calls the public method on the scene's component of that type.</summary>
	private void Click(string target, string argument)
	{
		string[] parts = target.Split('.');
		foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			// Matches the component's short type name exactly and looks up a public method by
			// name. The first live behaviour in creation order that has both takes the click.
			MethodInfo method = b.GetType().Name == parts[0] ? b.GetType().GetMethod(parts[1]) : null;
			if (method == null)
			{
				continue;
			}
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				// Without an argument, every parameter gets its declared default value.
				if (argument == null)
				{
					args[i] = parameters[i].DefaultValue;
				}
				else if (type == typeof(Tile))
				{
					// A Tile parameter takes "X Y" and is looked up on the current world map.
					string[] xy = argument.Split(' ');
					args[i] = LevelManager.Instance.WorldMap.GetTileAt(int.Parse(xy[0]), int.Parse(xy[1]));
				}
				else
				{
					// Otherwise the one argument is converted to each parameter's type, e.g.
					// "true" for a bool in "ui WinManager.CheckConditions true".
					args[i] = Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
				}
			}
			try
			{
				method.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				// As the engine does, a button's exception is printed and the game goes on.
				this.output.WriteLine(e.InnerException);
			}
			// Ending the frame right after the call carries out the destroys and scene loads the
			// button asked for, so a caller can check Scene without running a frame.
			PlayerLoop.EndOfFrame();
			return;
		}
		// Reached when no live behaviour has both that type name and that method.
		this.output.WriteLine("no button " + target);
	}

	private void PrintHud()
	{
		if (this.messageBox != null)
		{
			string[] lines = this.messageBox.text.Split('\n');
			foreach (string message in lines)
			{
				// Only a line absent from the previous split is printed. If the box held "a" and
				// "b" and now holds "b" and "c", only "c" is printed.
				if (message != string.Empty && Array.IndexOf(this.messageLines, message) < 0)
				{
					this.output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.0}] message: {1}", Time.time, message));
				}
			}
			this.messageLines = lines;
		}
		for (int i = 0; i < this.hud.Count; i++)
		{
			string value = this.hud[i].Key + this.hud[i].Value();
			// On the first pass after a scene build shown is empty; the null added here differs
			// from any value, so every HUD line is printed once.
			if (i == this.shown.Count)
			{
				this.shown.Add(null);
			}
			if (this.shown[i] != value)
			{
				this.shown[i] = value;
				// Stamped with game time to one decimal, e.g. "[0.1] power: 4004".
				this.output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.0}] {1}", Time.time, value));
			}
		}
	}

	/// <summary>
	/// The map's tiles in view, top row first, one character a tile type (in TileType's order:
	/// " ._#SCDisc~wMLHBb="); @ is the worker, ? a tile out of view.
	/// </summary>
	private void PrintMap()
	{
		if (LevelManager.Instance == null)
		{
			return;
		}
		const string marks = " ._#SCDisc~wMLHBb=";
		Camera camera = CameraController.Instance.Camera;
		// The world corners of the view. With the camera at (20, 20), size 36 and 800 pixels there
		// are 0.09 units per pixel, so low is (−16, −16) and high is (56, 56), and the whole
		// 40-wide map is in view.
		Vector3 low = camera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 high = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		Vector3 worker = PlayerController.Instance.transform.position;
		int width = LevelManager.Instance.mapWidth;
		// The map is printed as a square of mapWidth rows and columns.
		for (int y = width - 1; y >= 0; y--)
		{
			char[] row = new char[width];
			for (int x = 0; x < width; x++)
			{
				bool inView = x >= low.x && x <= high.x && y >= low.y && y <= high.y;
				// The worker's position is rounded to the nearest tile.
				bool here = x == (int)Math.Round(worker.x) && y == (int)Math.Round(worker.y);
				// The mark is found by the tile type's integer value, used as an index into marks.
				row[x] = !inView ? '?' : here ? '@' : marks[(int)LevelManager.Instance.WorldMap.GetTileAt(x, y).Type];
			}
			this.output.WriteLine(new string(row));
		}
	}

	private void Build(string scene)
	{
		this.Scene = scene;
		// The old scene's objects are already destroyed when EndOfFrame calls this, so HUD entries
		// and the message box from that scene are dropped too.
		this.hud.Clear();
		this.shown.Clear();
		this.messageBox = null;
		this.messageLines = new string[0];
		this.output.WriteLine("scene: " + scene);
		// Only the Game scene gets the full set of objects. Every scene gets a
		// SceneManagementScript, so its load and exit methods can always be clicked through "ui".
		if (scene == "Game")
		{
			this.BuildGame();
		}
		new GameObject().AddComponent<SceneManagementScript>();
	}

	private void BuildGame()
	{
		GameObject cameraObject = new GameObject();
		cameraObject.transform.position = new Vector3(20, 20, -10);
		// Half-height 36 makes the view 72 units tall on the square screen, so from (20, 20) it
		// covers the whole 40 × 40 map. The z of −10 keeps the camera in front of the tiles.
		cameraObject.AddComponent<Camera>().orthographicSize = 36;
		cameraObject.AddComponent<CameraController>();

		TileManager tiles = new GameObject().AddComponent<TileManager>();
		tiles.soilSprite = new Sprite();
		tiles.copperSprite = new Sprite();
		tiles.siliconSprite = new Sprite();
		tiles.steelSprite = new Sprite();
		tiles.floorSprite = new Sprite();
		tiles.wallSprite = Sprites(16);
		tiles.wireSprite = Sprites(16);
		tiles.solarSprite = new Sprite();
		tiles.doorSprite = Sprites(2);
		tiles.farmSprite = new Sprite();
		tiles.condenserSprite = new Sprite();
		tiles.dispenserSprite = new Sprite();
		tiles.bedSprite = Sprites(2);
		tiles.mineSprite = new Sprite();
		tiles.shipConnectorSprite = new Sprite();
		tiles.oxygenSprite = new Sprite();
		tiles.shipSprites = Sprites(30);

		SoundManager sounds = new GameObject().AddComponent<SoundManager>();
		// The list goes into a private serialized field, as the inspector would fill it.
		SetField(sounds, "sounds", new List<SoundClip> { Clip("Weld", 1), Clip("Place", 0.5f), Clip("Break", 0.5f), Clip("Message", 0.5f) });

		MessageSystem messages = new GameObject().AddComponent<MessageSystem>();
		// The same Text is given to MessageSystem and kept for PrintHud, which reads the messages
		// the game writes into it.
		messages.MessageBox = this.messageBox = Label();
		new GameObject().AddComponent<MessageDropper>();

		GameObject worker = new GameObject();
		worker.AddComponent<SpriteRenderer>();
		SpriteAnimator workerAnimator = worker.AddComponent<SpriteAnimator>();
		foreach (string action in new[] { "Idle", "Move", "Grab", "Weld" })
		{
			foreach (string dir in new[] { "_N", "_E", "_S", "_W" })
			{
				// Sixteen animations, one for each action and compass direction; only Idle and
				// Move loop.
				workerAnimator.Animations.Add(Animation(action + dir, action == "Idle" || action == "Move"));
			}
		}
		worker.AddComponent<PlayerController>();

		// The door animator is a template whose animations each door copies; it never runs.
		GameObject doorTemplate = new GameObject();
		// An inactive object fails PlayerLoop's check, so its behaviours never get Start or
		// Update.
		doorTemplate.SetActive(false);
		SpriteAnimator doors = doorTemplate.AddComponent<SpriteAnimator>();
		foreach (string name in new[] { "Horiz_Open", "Horiz_Close", "Vert_Open", "Vert_Close" })
		{
			doors.Animations.Add(Animation(name, false));
		}

		LevelManager level = new GameObject().AddComponent<LevelManager>();
		// Columns and rows 0 to 39; the tests expect GetTileAt(40, 0) to give null.
		level.mapWidth = 40;
		level.worldObj = new GameObject().transform;
		level.DoorAnimator = doors;

		GameObject mouse = new GameObject();
		mouse.AddComponent<LineRenderer>();
		GameObject buttonPanel = new GameObject();
		buttonPanel.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 20);
		SetField(mouse.AddComponent<MouseController>(), "buttonPanel", buttonPanel);

		PowerManager power = new GameObject().AddComponent<PowerManager>();
		power.PowerBarBack = new GameObject().AddComponent<RectTransform>();
		power.PowerBarBack.sizeDelta = new Vector2(200, 20);
		power.PowerBar = new GameObject().AddComponent<RectTransform>();
		power.PowerText = Label();

		GameObject musicObject = new GameObject();
		SetField(musicObject.AddComponent<MusicManager>(), "songs", new List<SoundClip> { Clip("Song 1", 120), Clip("Song 2", 90) });

		WinManager win = new GameObject().AddComponent<WinManager>();
		win.WinButton = new GameObject();
		win.WinButton.SetActive(false);

		JobQueueUI jobs = new GameObject().AddComponent<JobQueueUI>();
		jobs.UpdateText = Label();
		PlayerStateUI state = new GameObject().AddComponent<PlayerStateUI>();
		state.UpdateText = Label();
		ResourceUpdater ship = Resources(PlayerController.ResourceLocation.Ship);
		// Two updaters fill two label sets, one for the Ship location and one for CryOS. The HUD
		// shows them as "ship" and "carried".
		ResourceUpdater carried = Resources(PlayerController.ResourceLocation.CryOS);

		PowerToggle toggle = new GameObject().AddComponent<PowerToggle>();
		toggle.checkMark = new GameObject();

		Tooltip tooltip = new GameObject().AddComponent<Tooltip>();
		tooltip.tooltipPanel = new GameObject();
		tooltip.tooltipPanel.SetActive(false);
		tooltip.tooltipText = Label();

		// Empty captions, because these labels' own text carries its caption, such as "Jobs in
		// Queue: 0".
		this.Show(string.Empty, () => jobs.UpdateText.text);
		this.Show(string.Empty, () => state.UpdateText.text);
		this.Show("ship copper/silicon/steel: ", () => ship.copper.text + "/" + ship.silicon.text + "/" + ship.steel.text);
		this.Show("carried copper/silicon/steel: ", () => carried.copper.text + "/" + carried.silicon.text + "/" + carried.steel.text);
		this.Show("power: ", () => power.PowerText.text);
		this.Show("wire overlay: ", () => toggle.checkMark.activeSelf ? "on" : "off");
		this.Show("win button: ", () => win.WinButton.activeSelf ? "shown" : "hidden");
		this.Show("tooltip: ", () => tooltip.tooltipPanel.activeSelf ? tooltip.tooltipText.text : "hidden");
	}

	private void Show(string caption, Func<string> value)
	{
		// The order of Show calls is the order in which HUD lines are printed within a frame.
		this.hud.Add(new KeyValuePair<string, Func<string>>(caption, value));
	}

	private static ResourceUpdater Resources(PlayerController.ResourceLocation location)
	{
		ResourceUpdater updater = new GameObject().AddComponent<ResourceUpdater>();
		updater.location = location;
		updater.copper = Label();
		updater.silicon = Label();
		updater.steel = Label();
		return updater;
	}

	private static Text Label()
	{
		return new GameObject().AddComponent<Text>();
	}

	private static Sprite[] Sprites(int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = new Sprite();
		}
		return sprites;
	}

	private static SpriteAnimator.Animation Animation(string name, bool loop)
	{
		SpriteAnimator.Animation animation = new SpriteAnimator.Animation();
		animation.Name = name;
		animation.Frames = Sprites(4);
		animation.frameDelay = 0.15f;
		animation.Loop = loop;
		return animation;
	}

	private static SoundClip Clip(string name, float length)
	{
		SoundClip clip = new SoundClip();
		clip.Name = name;
		clip.AudioClip = new AudioClip(name, length);
		clip.Volume = 1;
		return clip;
	}

	/// <summary>Sets a [SerializeField] private field, as the engine's scene loader does.</summary>
	private static void SetField(object target, string field, object value)
	{
		// Only instance fields that are not public and are declared on the target's own class are
		// found; another name throws here.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
