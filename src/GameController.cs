/*
 * Runs one timed round of a color-matching collection game. Start spawns 500 balls, shuffles the
 * palette and colors the human and four AI players, and the start button launches a coroutine that
 * refreshes the leaderboard, counts down 30 seconds and calls gameOver. During GAME, Update moves
 * every player and lets each take one nearby ball of its own color, and aNewBallCollected adds a
 * replacement ball and a point.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

public class GameController : MonoBehaviour
{
    public List<Color> colorList;
    public Ball ballPrefab;
    List<Ball> generatedBallList;
    public AIPlayer aiPlayerPrefab;
    List<Player> allPlayerList;
    public Player myPlayer;
    public GameState gameState { get; private set; }
    public GameObject startPanel, inGamePanel, endGamePanel;
    public float MIN_X, MAX_X, MIN_Z, MAX_Z;

    public List<Text> player_name_text_list,
          player_score_text_list,
          endPanel_player_name_text_list,
          endPanel_player_score_text_list;
    public Text remainingTimeText;
    float remainingTime;

    public static GameController instance;

    void Awake ()
    {
        instance = this;
        gameState = GameState.MENU;
        ballPrefab.gameObject.SetActive (false);
    }

    void Start ()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize ();
        generatedBallList = new List<Ball> ();
        allPlayerList = new List<Player> ();
        for (int i = 0; i < 500; i++)       generatedBallList.Add (generateNewBall ());

        // Ordering by fresh GUIDs shuffles the palette so each round assigns different colors; at
        // least five colors are needed because indices 0 to 4 are read below.
        colorList = colorList.OrderBy (a => System.Guid.NewGuid ()).ToList ();

        myPlayer.init (colorList [0],0);

        for (int i = 0; i < 4; i++)
        {
            AIPlayer newAiPlayer = Instantiate (aiPlayerPrefab);
            newAiPlayer.init (colorList [i + 1], i + 1);
            newAiPlayer.transform.position = getRandomPositionOnMap ();
            newAiPlayer.gameObject.SetActive (true);
            allPlayerList.Add (newAiPlayer);
        }
        allPlayerList.Add (myPlayer);
    }

    public void startGameClicked ()
    {
        startPanel.SetActive (false);
        inGamePanel.SetActive (true);
        endGamePanel.SetActive (false);
        gameState = GameState.GAME;
        remainingTime = 30;
        // Stopping by name first keeps a single countdown running if the button is pressed again
        // while one is active.
        StopCoroutine ("arrangeLeaderboard");
        StartCoroutine ("arrangeLeaderboard");
    }

    public void continueClicked ()
    {
        colorList = colorList.OrderBy (a => System.Guid.NewGuid ()).ToList ();

        myPlayer.init (colorList [0],0);

        // Everyone except the human, in the list's current score order; exactly four are expected,
        // since indices 0 to 3 are read.
        List<Player> aiPlayerList = allPlayerList.Where (p => p != myPlayer).ToList ();
        for (int i = 0; i < 4; i++)
        {
            aiPlayerList [i].init (colorList [i + 1], i + 1);
        }

        startPanel.SetActive (true);
        inGamePanel.SetActive (false);
        endGamePanel.SetActive (false);
    }

    public void gameOver ()
    {
        gameState = GameState.MENU;
        inGamePanel.SetActive (false);
        startPanel.SetActive (false);
        endGamePanel.SetActive (true);
        AdManager.instance.showAd();
    }

    public void Update ()
    {
        if(Input.GetKeyDown(KeyCode.S))
        ScreenCapture.CaptureScreenshot(Time.time + ".png");

        if (gameState == GameState.MENU)      return;

        foreach (Player p in allPlayerList)
        {
            p.MyUpdate ();
            // Scans a copy of the list, so balls added or removed during the scan don't disturb
            // the enumeration; the break limits each player to one ball per frame.
            foreach (Ball b in generatedBallList.ToList ())
            {
                if (p.c == b.c && isBallCanBeCollected (p, b))
                {
                    b.setCollected (p);
                    break;
                }
            }
        }
    }

    public void aNewBallCollected (Player p)
    {
        generatedBallList.Add (generateNewBall ());
        p.aNewBallCollected ();
    }

    public void destroy (Ball b)
    {
        generatedBallList.Remove (b);
        Destroy (b.gameObject);
    }

    Ball generateNewBall ()
    {
        Ball newBall = Instantiate (ballPrefab);
        newBall.transform.position = getRandomPositionOnMap (true);
        newBall.init (colorList [Random.Range (0, colorList.Count)]);
        newBall.gameObject.SetActive (true);
        return newBall;
    }

    bool isBallCanBeCollected (Player player, Ball b)
    {
        if (!b.isCollected && Vector3.Distance (player.transform.position, b.transform.position) <= 3.5f)
            return true;
        return false;
    }

    public Vector3 getRandomPositionOnMap (bool isForBall = false)
    {
        return new Vector3 (Random.Range (MIN_X, MAX_X), isForBall ? 0 : 3, Random.Range (MIN_Z, MAX_Z));
    }

    IEnumerator arrangeLeaderboard ()
    {
        while (true)
        {
            // Re-sorting replaces allPlayerList, so its order is by descending score from the
            // first tick on; each text list needs at least as many entries as there are players.
            allPlayerList = allPlayerList.OrderByDescending (q => q.score).ToList ();

            for (int i = 0; i < allPlayerList.Count; i++)
            {

                player_name_text_list [i].color = allPlayerList [i].c;
                player_score_text_list [i].color = allPlayerList [i].c;

                player_name_text_list [i].text = allPlayerList [i].playerName;
                player_score_text_list [i].text = "" + allPlayerList [i].score;

                endPanel_player_name_text_list [i].text = allPlayerList [i].playerName;
                endPanel_player_score_text_list [i].text = "" + allPlayerList [i].score;
            }

            yield return new WaitForSeconds (0.5f);
            remainingTime -= 0.5f;
            remainingTimeText.text = "" + (int)remainingTime;
            // Under ten seconds, whole-second ticks clear the text while half-second ticks show
            // it, so the countdown blinks: at 9.5 it shows 9, at 9.0 it is blank.
            if (remainingTime < 10 && remainingTime == (int)remainingTime)
            {
                remainingTimeText.text = "";
            }
            // Starting from 30 at 0.5 seconds per tick, the loop ends after 60 ticks, about 30
            // seconds, and falls through to gameOver.
            if (remainingTime <= 0)
                break;
        }
        gameOver ();
    }
}
public enum GameState
{
    GAME,
    MENU
}
