// The host's part of the Unity engine for Moonlight: builds each level's objects as its scene would,
// runs frames for the player's typed commands and prints what is on screen. Art is a blank placeholder.
using System.Globalization;
using UnityEngine;

/// <summary>
/// Main starts one level and then passes each input line to Do, which runs a number of Engine
/// frames for the command and then, through Show, prints the active objects that have something to
/// show. Start hands Engine.Run the level list and Build. Engine calls Build again with a level's
/// name on every load, so each level builder must make its whole scene anew. The builders wire the
/// scripts' public fields to objects made by the small helpers below.
/// </summary>
public static class Play
{
	/// <summary>
	/// Order matters: Application.loadedLevel is a level's index in this array and LoadLevel(int)
	/// picks by it, so Conversation is 0, Platformer 1 and TopDown 2.
	/// </summary>
	public static readonly string[] Levels = { "Conversation", "Platformer", "TopDown" };

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : Levels[0]);
		for (string line; (line = Console.ReadLine()) != null;)
			Do(line);
	}

	public static void Start(string level)
	{
		Engine.Run(Levels, Build, level);
		Show("start");
	}

	public static void Do(string line)
	{
		var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// An empty or blank line leaves no words, so FirstOrDefault gives null and the help text
		// is printed.
		switch (word.FirstOrDefault())
		{
			case "press":
				// The key stays down for one frame only, since Engine.Frame clears Input.pressed
				// at its end.
				Input.pressed = word[1];
				Frames(1);
				break;
			case "hold":
				Input.axes[word[1]] = Number(word[2]);
				// Seconds become frames at Time.deltaTime each, so hold Vertical 1 0.5 runs 0.5 /
				// 0.02 = 25 frames; clearing afterwards keeps the axis from staying held into the
				// next command.
				Frames(Number(word[3]) / Time.deltaTime);
				Input.axes.Clear();
				break;
			case "wait":
				Frames(Number(word[1]) / Time.deltaTime);
				break;
			case "click":
				if (GameObject.Find(word[1]) is GameObject clicked)
					Engine.Send(clicked, "OnMouseDown");
				Frames(1);
				break;
			case "gizmos":
				// A copy is walked because a handler may create or destroy objects and so change
				// Engine.objects; no frame runs here, so time does not move.
				foreach (var o in Engine.objects.ToArray())
					Engine.Send(o, "OnDrawGizmos");
				break;
			default:
				Console.WriteLine("commands: press KEY | hold AXIS VALUE SECONDS | wait SECONDS | click NAME | gizmos");
				return;
		}
		Show(line);
	}

	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	static void Frames(float count)
	{
		// Rounding makes a quotient such as 0.1 / 0.02, which float arithmetic may leave just off
		// 5, run exactly 5 frames.
		for (int i = 0; i < Math.Round(count); i++)
			Engine.Frame();
	}

	static void Show(string command)
	{
		Console.WriteLine(FormattableString.Invariant($"-- {command} (t={Time.time:0.00})"));
		foreach (var o in Engine.objects.Where(o => o.activeSelf))
		{
			var text = o.GetComponent<TextMesh>();
			var shown = o.GetComponent<Renderer>();
			var anim = o.GetComponent<Animator>();
			var particles = o.GetComponent<ParticleSystem>();
			var line = o.name + " " + (Vector2)o.transform.position;
			if (text)
				line += $" \"{text.text}\"";
			if (shown is SpriteRenderer s && s.sprite)
				line += " " + s.sprite.name;
			if (shown && !shown.enabled)
				line += " hidden";
			if (shown && shown.material.color.a < 1)
				line += FormattableString.Invariant($" alpha {shown.material.color.a:0.00}");
			if (anim)
				line += string.Concat(anim.parameters.Select(p => $" {p.Key}={p.Value}"));
			if (particles)
				line += $" particles {particles.particleCount}, emission " + (particles.enableEmission ? "on" : "off");
			if (text || shown || anim || particles)
				Console.WriteLine(line);
		}
	}

	/// <summary>
	/// Engine calls this on every load, the first included; any name other than the first two
	/// builds TopDown.
	/// </summary>
	static void Build(string level)
	{
		if (level == "Conversation")
			BuildConversation();
		else if (level == "Platformer")
			BuildPlatformer();
		else
			BuildTopDown();
	}

	static GameObject Obj(string name, float x, float y, string sprite = null)
	{
		var o = new GameObject(name);
		o.transform.position = new Vector3(x, y, 0);
		if (sprite != null)
			o.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
		return o;
	}

	static GameObject Box(GameObject o, float width, float height, bool trigger = false)
	{
		var c = o.AddComponent<Collider>();
		c.size = new Vector3(width, height, 1);
		c.isTrigger = trigger;
		return o;
	}

	/// <summary>
	/// Engine's contact check skips pairs in which neither collider has a Rigidbody, so the
	/// character and enemies are built with one.
	/// </summary>
	static GameObject Body(GameObject o)
	{
		o.AddComponent<Rigidbody>();
		return Box(o, 1, 1);
	}

	static Renderer Black(bool active)
	{
		var black = Obj("Black", 0, 0, "Black");
		black.SetActive(active);
		var r = black.GetComponent<Renderer>();
		r.material.color = new Color(0, 0, 0, 0);
		return r;
	}

	static ParticleSystem Burst(GameObject o)
	{
		var p = o.AddComponent<ParticleSystem>();
		p.enableEmission = false;
		return p;
	}

	static void BuildConversation()
	{
		var conv = Obj("Dialogue", 0, 0).AddComponent<ConvSystem>();
		conv.messages = new[]
		{
			new msg { Text = "The moon fell apart tonight.", talker = 0 },
			new msg { Text = "Then we find its pieces.", talker = 1 },
			new msg { Text = "Run, before the night ends!", talker = 0 },
		};
		conv.obj = new[] { Obj("Text", 0, -3).AddComponent<TextMesh>() };
		conv.talker0 = Obj("Talker0", -4, 0, "Talker0");
		conv.talker1 = Obj("Talker1", 4, 0, "Talker1");
		conv.blackScr = Black(true);
		conv.nextLevelName = "Platformer";
	}

	static void BuildPlatformer()
	{
		Box(Obj("Ground", 0, -0.5f, "Ground"), 20, 1);
		// Ground spans y -1 to 0 and this 1-unit body spans 1 to 2, so the runner starts one unit
		// above the ground.
		var c = Body(Obj("Character", 0, 1.5f, "Left"));
		var p = c.AddComponent<Platformer>();
		p.playerRend = p.spr = c.GetComponent<SpriteRenderer>();
		p.leftSpr = p.spr.sprite;
		p.rightSpr = new Sprite { name = "Right" };
		p.defPart = c.AddComponent<ParticleSystem>();
		p.startPart = Burst(Obj("Burst", 0, 1.5f));
		p.pressAny = Obj("PressAny", 0, 3, "PressAny").GetComponent<Renderer>();
		p.gate = Box(Obj("Gate", 5, 0.5f, "Gate"), 1, 1, true);
		p.gate.AddComponent<PlatGate>();
		p.gate.SetActive(false);
		p.iconPoses = new[] { Obj("Slot1", -8, 5).transform, Obj("Slot2", -7, 5).transform, Obj("Slot3", -6, 5).transform };
		p.blackScr = Black(false);
		p.nextLevelName = "TopDown";
		float[] pieceX = { -1.5f, -3, 2.5f };
		for (int n = 1; n <= 3; n++)
		{
			// Running left from 0 the runner meets Piece1 at -1.5 before Piece2 at -3; Piece3 lies
			// to the right at 2.5.
			var piece = Box(Obj("Piece" + n, pieceX[n - 1], 0.5f, "Piece" + n), 1, 1, true).AddComponent<Item>();
			piece.Action = Item.ActionType.PlatfPiece;
			piece.parameter = n;
			piece._icon = Engine.Prefab(Obj("Icon" + n, 0, 0, "Piece" + n));
		}
		Box(Obj("Spikes", -6, 0.1f, "Spikes"), 0.5f, 0.2f, true).AddComponent<Item>().Action = Item.ActionType.Death;
	}

	static void BuildTopDown()
	{
		var c = Body(Obj("Character", 0, 0, "Character"));
		var player = c.AddComponent<TopDown>();
		player.speed = 3;
		player.anim = c.AddComponent<Animator>();
		player.cam = Obj("Camera", 0, 0).AddComponent<TVCam>();
		player.cam.target = c.transform;
		player.cam.camLimits = new Vector2(3, 2);
		Transform Hud(GameObject o)
		{
			// The parent setter keeps the world position, so each HUD object keeps its built
			// offset from the camera, which is at the origin here, and then moves with it.
			o.transform.parent = player.cam.transform;
			return o.transform;
		}
		player.icPositions = new[] { Hud(Obj("Slot1", -6, 4)), Hud(Obj("Slot2", -5, 4)), Hud(Obj("Slot3", -4, 4)) };
		player.lifeHearts = new[] { 1, 2, 3 }.Select(n => Hud(Obj("Heart" + n, 3 + n, 4, "Heart")).GetComponent<Renderer>()).ToArray();
		player.nomore = Hud(Obj("NoMore", 0, 3, "NoMore")).gameObject;
		player.nomore.SetActive(false);
		player.blackScr = Black(false);
		Hud(player.blackScr.gameObject);
		// Index 0 is left null, and indexes 1 and 2 hold the key and gem icons that match Pickup's
		// item types 1 and 2; Icon takes each icon's item, a Pickup built at the origin, out of
		// the level as a prefab.
		player.itemIconPrefabs = new[] { null, Icon("KeyIcon", Pickup("Key", 1, 0, 0)), Icon("GemIcon", Pickup("Gem", 2, 0, 0)) };
		player.itemIcons = new GameObject[0];
		// Bit 8 matches the layer Pickup gives every item, and Physics.Raycast keeps only
		// colliders whose layer bit is set in the mask.
		player.ObjMask = 1 << 8;
		player.nextLevelName = "Conversation";
		Pickup("Key", 1, 2, 0);
		Pickup("Gem", 2, 4, 0);
		Pickup("Key2", 1, 6, 0);
		Pickup("Gem2", 2, 8, 0);
		Enemy("Guard", -4, 3, Obj("Point1", -6, 3).transform, Obj("Point2", -2, 3).transform).speed = 2;
		var ghost = Enemy("Ghost", 10, -8);
		ghost.followPlayer = true;
		ghost.followingDistance = 4;
		ghost.forgetDistance = 6;
		Box(Obj("Rank2", -2, -3, "Rank2"), 1, 1, true).AddComponent<TDItem>().rank = 2;
		Box(Obj("Rank3", -3, -6, "Rank3"), 1, 1, true).AddComponent<TDItem>().rank = 3;
		Box(Obj("Exit", 4, -3, "Exit"), 1, 1, true).AddComponent<changeScene>().necessitedItems = new[] { 1, 2 };
	}

	static GameObject Pickup(string name, int type, float x, float y)
	{
		var o = Box(Obj(name, x, y, type == 1 ? "Key" : "Gem"), 1, 1, true);
		o.layer = 8;
		o.AddComponent<TVItem>().itemType = type;
		return o;
	}

	static GameObject Icon(string name, GameObject item)
	{
		var icon = Box(Obj(name, 0, 0, name), 1, 1);
		icon.AddComponent<TVIcon>().itemParentPrefab = Engine.Prefab(item);
		return Engine.Prefab(icon);
	}

	static TVEnemy Enemy(string name, float x, float y, params Transform[] path)
	{
		var o = Body(Obj(name, x, y, name));
		var e = o.AddComponent<TVEnemy>();
		e.anim = o.AddComponent<Animator>();
		e.emit = Burst(o);
		e.pathPoints = path;
		return e;
	}
}
