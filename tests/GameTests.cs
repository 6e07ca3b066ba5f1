/*
 * Checks the game and the two tween demos end to end through Program: each test builds a scene,
 * sends the command lines a user would type and asserts on positions, panels, scores and captured
 * console output. The constructor points Console at a per-test StringWriter, and Count tallies
 * lines in it, such as the ad and analytics logs. Console, the scene and Time are static and
 * shared, so parallel runs are turned off. Waits run whole frames of 1/60 s, and press, drag,
 * release and key each add one frame more, which is why expected values often carry an extra 1/60
 * s, as in 5.08 rather than 5.
 */
using System;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using Heyzap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene and runs it through the engine stand-in's frames.
public class GameTests {
	readonly StringWriter log = new();
	public GameTests() => Console.SetOut(log);

	static void Run(string line) => Program.Run(line);
	static void Wait(float seconds) => Run("wait " + seconds);
	/// <summary>
	/// The press runs one frame in which the start panel takes it, so the round is already running
	/// when Round returns.
	/// </summary>
	static GameController Round() { var g = Program.BuildGame(); Run("press 500 500"); return g; }
	static Player[] Players => UnityEngine.Object.FindObjectsOfType<Player>();
	static Ball[] Balls => UnityEngine.Object.FindObjectsOfType<Ball>();
	/// <summary>
	/// Precision 2 rounds the distance to two decimals, so any gap under about 0.005 passes.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(0, Vector3.Distance(expected, actual), 2);
	/// <summary>
	/// Splitting on the text gives one part more than its occurrences; two hits split the log into
	/// three parts.
	/// </summary>
	int Count(string text) => log.ToString().Split(text).Length - 1;

	[Fact]
	public void StartLoadsBallsPlayersAndMenu() {
		var g = Program.BuildGame();
		Assert.Equal(500, Balls.Length);
		Assert.All(Balls, b => Assert.Contains(b.c, g.colorList));
		Assert.Equal(["me", "player 1", "player 2", "player 3", "player 4"], Players.Select(p => p.playerName));
		Assert.Equal(5, Players.Select(p => p.c).Distinct().Count());
		Near(new(0, 3, 0), g.myPlayer.transform.position);
		Assert.True(g.startPanel.activeInHierarchy && !g.inGamePanel.activeInHierarchy && !g.endGamePanel.activeInHierarchy);
		Assert.Equal(1, Count("GameAnalytics initialized"));
	}

	[Fact]
	public void PressOnStartPanelStartsRoundAndOtherPressesDoNothing() {
		var g = Round();
		Assert.Equal(GameState.GAME, g.gameState);
		Assert.True(!g.startPanel.activeInHierarchy && g.inGamePanel.activeInHierarchy);
		Wait(10);
		Run("release");
		Run("press 500 500");
		Wait(20);
		Assert.Equal(GameState.MENU, g.gameState);
		Run("press 500 500");
		Assert.Equal(GameState.MENU, g.gameState);
		Assert.True(g.endGamePanel.activeInHierarchy && !g.inGamePanel.activeInHierarchy);
	}

	[Fact]
	public void DragMovesYouAtSpeedFiveUntilReleased() {
		var me = Round().myPlayer.transform;
		Run("drag 700 500");
		Wait(1);
		// The drag's own frame plus 60 waited frames make 61 steps of 5/60, so x is 5.08.
		Near(new(5.08f, 3, 0), me.position);
		Run("release");
		Wait(1);
		Near(new(5.08f, 3, 0), me.position);
		Run("press 500 500");
		// A fresh press at 500 500 and a drag up the screen move along +z for another 61 steps
		// while x stays put.
		Run("drag 500 600");
		Wait(1);
		Near(new(5.08f, 3, 5.08f), me.position);
	}

	[Fact]
	public void YouStayInsideTheMapOnAllFourSides() {
		var me = Round().myPlayer.transform;
		// Each leg outruns the edge: 4.5 s at speed 5 covers 22.5 where 20 is needed, and 8.5 s
		// covers 42.5 where 40 crosses the map.
		foreach (var (drag, seconds, x, z) in new[] { ("700 500", 4.5f, 20, 0), ("500 700", 4.5f, 20, 20), ("300 500", 8.5f, -20, 20), ("500 300", 8.5f, -20, -20) }) {
			Run("drag " + drag);
			Wait(seconds);
			Near(new(x, 3, z), me.position);
		}
	}

	[Fact]
	public void AIPlayersWanderInsideTheMapAtTheirHeight() {
		Round();
		var ai = Players.Skip(1).ToArray();
		var before = ai.Select(p => p.transform.position).ToArray();
		Wait(10);
		for (var i = 0; i < ai.Length; i++) {
			var p = ai[i].transform.position;
			Assert.NotEqual(before[i], p);
			Assert.Equal(3, p.y);
			Assert.InRange(p.x, -20, 20);
			Assert.InRange(p.z, -20, 20);
		}
	}

	[Fact]
	public void ABallOfYourColourNearYouIsCollectedOnceAndFliesToTheCollector() {
		var me = Program.BuildGame().myPlayer;
		// All balls go to (100, 0, 100) first, so only the two placed next to the user are in
		// reach.
		foreach (var b in Balls) b.transform.position = new(100, 0, 100);
		var mine = Balls.First(b => b.c == me.c);
		var other = Balls.First(b => b.c != me.c);
		mine.transform.position = other.transform.position = new(1, 0, 0);
		Run("press 500 500");
		Assert.Equal(1, me.score);
		Assert.True(mine.isCollected);
		Assert.False(other.isCollected);
		// Collecting adds one ball to the 500.
		Assert.Equal(501, Balls.Length);
		Wait(1);
		Near(me.ballCollectorTransform.position, mine.transform.position);
		// The collected ball is removed between 9.9 and 10.1 s after the press frame.
		Wait(8.9f);
		Assert.Contains(mine, Balls);
		Wait(0.2f);
		Assert.DoesNotContain(mine, Balls);
	}

	[Fact]
	public void NoBallCountsTwiceWhenTwoPlayersReachIt() {
		var me = Program.BuildGame().myPlayer;
		var ai = Players[1];
		ai.init(me.c, 1);
		// With the user's colour and position, the AI player can reach the same ball in the same
		// frame.
		ai.transform.position = me.transform.position;
		foreach (var b in Balls) b.transform.position = new(100, 0, 100);
		var ball = Balls.First(b => b.c == me.c);
		ball.transform.position = new(1, 0, 0);
		Run("press 500 500");
		Wait(0.5f);
		Assert.True(ball.isCollected);
		// Each collected ball of that colour must add exactly one point, shared between the two
		// players.
		Assert.Equal(Balls.Count(b => b.isCollected && b.c == me.c), me.score + ai.score);
	}

	[Fact]
	public void LeaderboardIsSortedByScoreInThePlayersColours() {
		var g = Round();
		g.myPlayer.score = 50;
		Wait(0.5f);
		var scores = g.player_score_text_list.Select(t => int.Parse(t.text)).ToArray();
		Assert.Equal(scores.OrderByDescending(s => s), scores);
		Assert.Equal("me", g.player_name_text_list[0].text);
		for (var i = 0; i < 5; i++) {
			var player = Players.Single(p => p.playerName == g.player_name_text_list[i].text);
			Assert.Equal(player.c, g.player_name_text_list[i].color);
			Assert.Equal(player.c, g.player_score_text_list[i].color);
			Assert.Equal(g.player_name_text_list[i].text, g.endPanel_player_name_text_list[i].text);
		}
		// About half a second into the round the text reads 29.
		Assert.Equal("29", g.remainingTimeText.text);
	}

	[Fact]
	public void RemainingTimeIsBlankOnWholeSecondsUnderTen() {
		var text = Round().remainingTimeText;
		// The checks fall around 20, 20.5 and 21 s into the round: 10, then 9, then blank at a
		// whole second under ten.
		Wait(20);
		Assert.Equal("10", text.text);
		Wait(0.5f);
		Assert.Equal("9", text.text);
		Wait(0.5f);
		Assert.Equal("", text.text);
	}

	[Fact]
	public void After30SecondsTheGameIsOverWithAnInterstitial() {
		var g = Round();
		// 1794 frames keep the round going; 6 more make 1800 frames, 30 s, and end it.
		Wait(29.9f);
		Assert.Equal(GameState.GAME, g.gameState);
		Wait(0.1f);
		Assert.Equal(GameState.MENU, g.gameState);
		Assert.True(g.endGamePanel.activeInHierarchy && !g.inGamePanel.activeInHierarchy);
		Assert.Equal(1, Count("Heyzap interstitial shown"));
	}

	[Fact]
	public void InterstitialsWaitForThe25SecondGap() {
		Program.BuildGame();
		// No interstitial shows before 25 s, and a second call straight after one that showed is
		// held back.
		AdManager.instance.showAd();
		Wait(24.9f);
		AdManager.instance.showAd();
		Assert.Equal(0, Count("Heyzap interstitial shown"));
		Wait(0.1f);
		AdManager.instance.showAd();
		AdManager.instance.showAd();
		Assert.Equal(1, Count("Heyzap interstitial shown"));
	}

	[Fact]
	public void ContinueFromTheEndPanelStartsAfresh() {
		var g = Round();
		Run("drag 700 500");
		Wait(30);
		// "continue" works only while the end panel shows; after the next press it just prints a
		// message and the round goes on.
		Run("continue");
		Assert.All(Players, p => Assert.Equal(0, p.score));
		Near(new(0, 3, 0), g.myPlayer.transform.position);
		Assert.True(g.startPanel.activeInHierarchy && !g.endGamePanel.activeInHierarchy);
		Run("press 500 500");
		Run("continue");
		Assert.Equal(GameState.GAME, g.gameState);
		Wait(30);
		Assert.Equal(GameState.MENU, g.gameState);
	}

	[Fact]
	public void KeySSavesAScreenshotNamedAfterTheGameTime() {
		Program.BuildGame();
		Wait(1);
		Run("key S");
		// Time moves at the start of each frame, so Time.time read after the key's frame equals
		// the value seen during that frame's Update.
		var name = Time.time + ".png";
		Assert.True(File.Exists(name));
		Assert.Equal(1, Count(name));
		File.Delete(name);
	}

	[Fact]
	public void AdsAtStartAndGdprConsentOnTheFirstRunOnly() {
		// Without the prefs file the first build is a first run; the stored HAS_ACCEPTED_GDPR
		// value keeps the second build from asking again.
		File.Delete("PlayerPrefs.txt");
		Program.BuildGame();
		Assert.Equal(1, Count("Heyzap banner shown at the bottom"));
		Assert.Equal(1, Count("Heyzap rewarded video fetched"));
		Assert.Equal(1, Count("Heyzap GDPR consent: True"));
		Program.BuildGame();
		Assert.Equal(1, Count("GDPR"));
		Assert.Equal(1, PlayerPrefs.GetInt("HAS_ACCEPTED_GDPR", 0));
	}

	[Fact]
	public void ACompletedRewardedVideoRestartsTheGapAndFetchesTheNext() {
		Program.BuildGame();
		var ads = AdManager.instance;
		Wait(10);
		ads.showIncentivizedAd();
		Assert.Equal(1, Count("Heyzap rewarded video shown"));
		Assert.Equal(2, Count("Heyzap rewarded video fetched"));
		// The completed video at 10 s restarts the gap, so the next interstitial waits until 35 s.
		Wait(24.9f);
		ads.showAd();
		Assert.Equal(0, Count("Heyzap interstitial shown"));
		Wait(0.1f);
		ads.showAd();
		Assert.Equal(1, Count("Heyzap interstitial shown"));
		// HeyzapAds.Start clears the loaded rewarded video, so this request shows nothing.
		HeyzapAds.Start("none loaded", HeyzapAds.FLAG_NO_OPTIONS);
		ads.showIncentivizedAd();
		Assert.Equal(1, Count("Heyzap rewarded video shown"));
	}

	[Fact]
	public void ProgressionEventsReachTheWrapperWithTheirScores() {
		// No scene is built, so these six progression lines are the whole log.
		GA_Progression.NewEvent(GAProgressionStatus.Start, "w1");
		GA_Progression.NewEvent(GAProgressionStatus.Complete, "w1", "l2");
		GA_Progression.NewEvent(GAProgressionStatus.Fail, "w1", "l2", "s3");
		GA_Progression.NewEvent(GAProgressionStatus.Complete, "w1", 0);
		GA_Progression.NewEvent(GAProgressionStatus.Complete, "w1", "l2", 5);
		GA_Progression.NewEvent(GAProgressionStatus.Fail, "w1", "l2", "s3", 7);
		Assert.Equal([
			"GameAnalytics progression Start w1", "GameAnalytics progression Complete w1:l2", "GameAnalytics progression Fail w1:l2:s3",
			"GameAnalytics progression Complete w1 score 0", "GameAnalytics progression Complete w1:l2 score 5", "GameAnalytics progression Fail w1:l2:s3 score 7"
		], log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void BasicsCubesLoopYoyoForEver() {
		var b = Program.BuildBasics();
		Vector3 a0 = b.cubeA.position, b0 = b.cubeB.position, offset = new(-2, 2, 0);
		Wait(1);
		Near(a0 + offset, b.cubeA.position);
		Near(b0 + offset, b.cubeB.position);
		Wait(1);
		Near(a0, b.cubeA.position);
		Near(b0, b.cubeB.position);
		// At 11 s both cubes are at the far end again, an odd leg of 1 s each, so the loops have
		// not stopped.
		Wait(9);
		Near(a0 + offset, b.cubeA.position);
		Near(b0 + offset, b.cubeB.position);
	}

	[Fact]
	public void SequenceRisesTurnsScalesAndMovesThenYoyosBack() {
		var t = Program.BuildSequences().target;
		Wait(1);
		Near(new(3, 2, 0), t.position);
		Near(new(0, 135, 0), t.eulerAngles);
		Near(new(1, 1, 1), t.localScale);
		Wait(1);
		Near(new(4, 2, 0), t.position);
		Near(new(1, 0.2f, 1), t.localScale);
		// At 8 s the yoyo has brought everything back, and it is still there at 9 s, so the loops
		// end.
		Wait(6);
		Near(new(0, 0, 0), t.position);
		Near(new(0, 0, 0), t.eulerAngles);
		Near(new(1, 1, 1), t.localScale);
		Wait(1);
		Near(new(0, 0, 0), t.position);
	}
}
