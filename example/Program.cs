// The host's part, which Unity plays in a real build: builds the scene that the editor would hold, sets the fields
// that the inspector would set, reads commands from stdin, runs frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds one scene at a time: each Build method first calls Load, and Run and Show then act on
/// whichever scene was built last.
/// </summary>
public static class Program {
	/// <summary>
	/// The controller's colour list comes from these values, and Name looks colours up here in
	/// reverse, so a colour not in this map prints as "-".
	/// </summary>
	public static readonly Dictionary<string, Color> colors = new() {
		["red"] = new(1, 0, 0), ["green"] = new(0, 1, 0), ["blue"] = new(0, 0, 1), ["yellow"] = new(1, 1, 0), ["magenta"] = new(1, 0, 1)
	};
	/// <summary>
	/// The current game's controller, or null while a tween demo runs; without it "continue" is
	/// unreadable and Show prints only the tweened transforms.
	/// </summary>
	static GameController game;
	static List<Transform> tweened = new();

	static GameObject Make(string name, GameObject parent = null, bool active = true) {
		var o = new GameObject(name);
		if (parent != null) o.transform.parent = parent.transform;
		o.SetActive(active);
		return o;
	}

	static T MakePlayer<T>(string name) where T : Player, new() {
		var p = Make(name).AddComponent<T>();
		// The collector is set 1 above the player before the player moves to (0, 3, 0); a child's
		// world position adds its parent's, so the collector ends at (0, 4, 0).
		p.ballCollectorTransform = Make("BallCollector", p.gameObject).transform;
		p.ballCollectorTransform.localPosition = new(0, 1, 0);
		p.magnetMeshRenderer = Make("Magnet", p.gameObject).AddComponent<MeshRenderer>();
		p.playerNameText = Make("Name", p.gameObject).AddComponent<TextMeshPro>();
		p.transform.position = new(0, 3, 0);
		return p;
	}

	static List<Text> Rows(GameObject panel, string name) => Enumerable.Range(1, 5).Select(i => Make(name + i, panel).AddComponent<Text>()).ToList();

	/// <summary>
	/// Engine.Reset empties the scene, timers, time and input, so nothing from an earlier build is
	/// left to run or to be found.
	/// </summary>
	static void Load() { Engine.Reset(); game = null; tweened.Clear(); }

	/// <summary>
	/// Sets every field the inspector would before any frame runs; Engine.Frame(0) then runs Awake,
	/// Start and one Update without moving time, so the game opens on its start panel at time 0.
	/// </summary>
	public static GameController BuildGame() {
		Load();
		var g = game = Make("GameController").AddComponent<GameController>();
		g.colorList = colors.Values.ToList();
		g.MIN_X = g.MIN_Z = -20;
		g.MAX_X = g.MAX_Z = 20;
		var ball = Make("Ball");
		ball.AddComponent<MeshRenderer>();
		g.ballPrefab = ball.AddComponent<Ball>();
		g.aiPlayerPrefab = MakePlayer<AIPlayer>("AIPlayer");
		// While inactive, the prefab gets no frames and FindObjectsOfType skips it, so it is never
		// counted as a player.
		g.aiPlayerPrefab.gameObject.SetActive(false);
		g.myPlayer = MakePlayer<Player>("MyPlayer");
		g.startPanel = Make("StartPanel");
		g.startPanel.AddComponent<DragToStart>();
		// The in-game and end panels start hidden; Show prints whichever of the three panels is
		// active.
		g.inGamePanel = Make("InGamePanel", null, false);
		g.endGamePanel = Make("EndGamePanel", null, false);
		g.player_name_text_list = Rows(g.inGamePanel, "Name");
		g.player_score_text_list = Rows(g.inGamePanel, "Score");
		g.endPanel_player_name_text_list = Rows(g.endGamePanel, "Name");
		g.endPanel_player_score_text_list = Rows(g.endGamePanel, "Score");
		g.remainingTimeText = Make("RemainingTime", g.inGamePanel).AddComponent<Text>();
		Make("AdManager").AddComponent<AdManager>();
		Engine.Frame(0);
		return g;
	}

	public static Basics BuildBasics() {
		Load();
		var b = Make("Basics").AddComponent<Basics>();
		tweened.Add(b.cubeA = Make("CubeA").transform);
		tweened.Add(b.cubeB = Make("CubeB").transform);
		b.cubeB.position = new(3, 0, 0);
		Engine.Frame(0);
		return b;
	}

	public static Sequences BuildSequences() {
		Load();
		var s = Make("Sequences").AddComponent<Sequences>();
		tweened.Add(s.target = Make("Target").transform);
		Engine.Frame(0);
		return s;
	}

	// One command line; a press, drag, release or key runs one frame of 1/60 s.
	public static void Run(string line) {
		// Words are split on spaces with empty ones dropped; an empty line leaves no w[0], and a
		// missing or non-numeric argument also throws, and Main reports each of these as
		// unreadable.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float Number(int i) => float.Parse(w[i]);
		switch (w[0]) {
			// Seconds become whole frames: "wait 0.5" runs 30 frames of 1/60 s, zero or less runs
			// none, and the return skips the shared frame below.
			case "wait": for (var i = (int)MathF.Round(Number(1) * 60); i > 0; i--) Engine.Frame(1 / 60f); return;
			case "press": Input.Press(Number(1), Number(2)); break;
			case "drag": Input.mousePosition = new(Number(1), Number(2), 0); break;
			case "release": Input.Release(); break;
			// Key names ignore case, so "key s" presses S; an unknown name throws
			// ArgumentException.
			case "key": Input.PressKey(Enum.Parse<KeyCode>(w[1], true)); break;
			// With no game this case does not match, so "continue" falls through to default.
			case "continue" when game != null:
				if (game.endGamePanel.activeInHierarchy) game.continueClicked();
				else Console.WriteLine("no Continue button on the screen");
				return;
			case "show": Show(); return;
			default: throw new FormatException();
		}
		// The press, release or key set above is seen in this frame only and cleared at its end.
		Engine.Frame(1 / 60f);
	}

	static string Name(Color c) => colors.FirstOrDefault(p => p.Value == c).Key ?? "-";

	static void Show() {
		foreach (var t in tweened) Console.WriteLine($"{t.gameObject.name}: position {t.position} rotation {t.eulerAngles} scale {t.localScale}");
		if (game == null) return;
		var panel = new[] { game.startPanel, game.inGamePanel, game.endGamePanel }.First(p => p.activeInHierarchy);
		Console.WriteLine($"state {game.gameState}, {panel.name} shown, remaining time \"{game.remainingTimeText.text}\"");
		// On the start panel the name list is empty, so the loop prints nothing and the null score
		// list is never read.
		var (names, scores) = panel == game.inGamePanel ? (game.player_name_text_list, game.player_score_text_list)
			: panel == game.endGamePanel ? (game.endPanel_player_name_text_list, game.endPanel_player_score_text_list) : (new(), null);
		for (var i = 0; i < names.Count; i++) Console.WriteLine($"  {i + 1}. {names[i].text} {scores[i].text} {Name(names[i].color)}");
		foreach (var p in Object.FindObjectsOfType<Player>()) Console.WriteLine($"{p.playerName} at {p.transform.position} score {p.score} {Name(p.c)}");
		Console.WriteLine($"balls in play {Object.FindObjectsOfType<Ball>().Count(b => !b.isCollected)}");
	}

	public static void Main(string[] args) {
		switch (args.FirstOrDefault()) {
			case "basics": BuildBasics(); break;
			case "sequences": BuildSequences(); break;
			default: BuildGame(); break;
		}
		// Reads until stdin ends; a bad line is reported and skipped, while any other exception
		// ends the program.
		for (string line; (line = Console.ReadLine()) != null;)
			try { Run(line); } catch (Exception e) when (e is FormatException or ArgumentException or IndexOutOfRangeException) { Console.WriteLine("can't read: " + line); }
	}
}
