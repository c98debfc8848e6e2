/*
 * Runs each round as a singleton kept across scene loads: Awake loads the saved high score and
 * coin count, and InitGame clears leftover objects, spawns the selected player prefab and starts
 * Invoke timers for enemies, coins and barriers. Public methods called from other scripts add
 * score or coins, save them to PlayerPrefs and push them to the CanvasController. GameEnd sets
 * gameEnded, cancels every pending timer, reports the score and hides the game UI a second later.
 * Every spawner checks the shared gameEnded flag, so spawning resumes only after InitGame runs
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{

    public static GameManager instance = null;              //Static instance of GameManager which allows it to be accessed by any other script.
    public GameObject explosion;
    public GameObject enemyPrefab;
    public GameObject coinPrefab;
    public GameObject barrierPrefab;
    private GameObject gameUI;
    private CanvasController canvasController;
    /// <summary>
    /// Holds every enemy spawned this round so InitGame can destroy them all before the next round.
    /// </summary>
    public List<GameObject> enemyList;

    public bool gameEnded = false;
    /// <summary>
    /// Only the most recent coin and barrier are tracked, and these are what InitGame destroys.
    /// </summary>
    private GameObject coinObj;
    private GameObject barrierObj;
    public List<GameObject> playerPrefabs;
    public bool barrierEnable;

    private int highScore;
    private int score;
    public int coin;
    /// <summary>
    /// Counts InitGame calls, and GameEnd uses it to request an interstitial every fourth round.
    /// </summary>
    public int sessionCounter = 0;

    /// <summary>
    /// When true, GameEnd skips the interstitial request.
    /// </summary>
    private bool boughtNoAd;

    private GameObject player;
    private float timePassed;

    public void updateBoughtNoAd(bool boughtNoAd) {
        this.canvasController.updateNoAd(boughtNoAd);
        this.boughtNoAd = boughtNoAd;
    }

    //Awake is always called before any Start functions
    void Awake()
    {
        //Check if instance already exists
        if (instance == null)
            //if not, set instance to this
            instance = this;
        //If instance already exists and it's not this:
        else if (instance != this)
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
            Destroy(gameObject);

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);
        // Needs a CanvasController already in the scene, and the saved values are shown at once
        // while score is still 0.
        canvasController = FindObjectOfType<CanvasController>();
        highScore = PlayerPrefs.GetInt("highScore", 0);
        coin = PlayerPrefs.GetInt("coin", 0);


        canvasController.SetScores(highScore, score, coin);

    }

    public void InitGame()
    {
        sessionCounter += 1;
        foreach (var enemy in enemyList)
        {
            Destroy(enemy);
        }
        enemyList.Clear();
        Destroy(coinObj);
        Destroy(barrierObj);

        score = 0;
        canvasController.SetScores(highScore, 0, coin);
        canvasController.ActivateGameUI(true);

        int activeCarIndex = PlayerPrefs.GetInt("activeCar", 0);
        // The saved activeCar index picks the prefab, so it must be a valid index into
        // playerPrefabs.
        player = Instantiate(playerPrefabs[activeCarIndex], new Vector3(0f, 0f, -0.18414f), Quaternion.Euler(0, 0, 0));


        // The first enemy comes after 1 s and then one every 3 s until GameEnd cancels it, while
        // coin and barrier spawn once, after 3 s and 4 s, and schedule their next spawn when
        // collected.
        InvokeRepeating("SpawnEnemy", 1f, 3f);
        Invoke("SpawnCoin", 3f);
        Invoke("SpawnBarrier", 4f);
        // The flag is cleared last, which is fine because no timer above fires sooner than 1 s.
        gameEnded = false;
    }

    void SpawnEnemy()
    {



        if (!gameEnded) {
            // Viewport x and y run from 0 to 1 across the camera view, so each axis takes a
            // negative value or one above 1, e.g. (-1.4, 1.6) lands past the left and top edges,
            // out of sight.
            float[] xValues = { Random.Range(-1f, -1.9f), Random.Range(1.1f, 2f) };
            float[] yValues = { Random.Range(-1f, -1.9f), Random.Range(1.1f, 2f) };
            Vector3 spawnPosViewport = new Vector3(xValues[Random.Range(0, xValues.Length)], yValues[Random.Range(0, yValues.Length)], 0);
            Vector3 spawnPos = Camera.main.ViewportToWorldPoint(spawnPosViewport);
            enemyList.Add(Instantiate(enemyPrefab, new Vector3(spawnPos.x, spawnPos.y, -0.1841402f), new Quaternion(0, 0, 0, 0)));
        }
    }

    public void CopExploded()
    {
        score += 10;
        PlayerPrefs.SetInt("score", score);
        // Because of <=, a score that only equals the high score saves it again, e.g. high 30 and
        // score 30 writes 30.
        if (highScore <= score)
        {
            highScore = score;
            PlayerPrefs.SetInt("highScore", score);
        }

        canvasController.SetScores(highScore, score, coin);
        canvasController.showAddScoreText(10);
    }

    public void BarrierCollected() {
        barrierEnable = true;
        // Requires an object tagged Player that has a Player component.
        GameObject.FindWithTag("Player").GetComponent<Player>().enableBarrier(true);
        // The shield lasts 5 s, and the next barrier spawn is scheduled for the moment it ends.
        Invoke("DisableBarrier", 5);
        Invoke("SpawnBarrier", 5f);
    }

    public void DisableBarrier() {
        barrierEnable = false;
        GameObject.FindWithTag("Player").GetComponent<Player>().enableBarrier(false);
    }

    public void CoinCollected(bool fromAds)
    {
        // A reward from an ad adds one coin without changing the score or spawning another coin,
        // and then hides the menu's free-coin object.
        if (!fromAds)
        {
            coin += 1;
            score += 10;
            PlayerPrefs.SetInt("coin", coin);
            PlayerPrefs.SetInt("score", score);

            if (highScore <= score)
            {
                highScore = score;
                PlayerPrefs.SetInt("highScore", score);
            }

            canvasController.SetScores(highScore, score, coin);
            canvasController.showAddScoreText(10);
            // Only a coin collected during play schedules the next coin, 3 s later.
            Invoke("SpawnCoin", 3f);
        }
        else {
            coin += 1;
            PlayerPrefs.SetInt("coin", coin);
            canvasController.SetScores(highScore, score, coin);
            GameObject.FindGameObjectWithTag("Menu").GetComponent<MenuScript>().freeCoin.SetActive(false);
        }
    }

    public void CoinSpend(int amount) {
        coin -= amount;
        PlayerPrefs.SetInt("coin", coin);
        canvasController.SetScores(highScore, score, coin);
    }

    void SpawnBarrier()
    {
        if (!gameEnded)
        {
            float[] xValues = { Random.Range(-1f, -1.9f), Random.Range(1.1f, 2f) };
            float[] yValues = { Random.Range(-1f, -1.9f), Random.Range(1.1f, 2f) };
            Vector3 spawnPosViewport = new Vector3(xValues[Random.Range(0, xValues.Length)], yValues[Random.Range(0, yValues.Length)], 0);
            Vector3 spawnPos = Camera.main.ViewportToWorldPoint(spawnPosViewport);
            barrierObj = Instantiate(barrierPrefab, new Vector3(spawnPos.x, spawnPos.y, -0.1841402f), new Quaternion(0, 0, 0, 0));
        }
    }

    void SpawnCoin()
    {
        if (!gameEnded)
        {
            float[] xValues = { Random.Range(-1f, -1.9f), Random.Range(1.1f, 2f) };
            float[] yValues = { Random.Range(-1f, -1.9f), Random.Range(1.1f, 2f) };
            Vector3 spawnPosViewport = new Vector3(xValues[Random.Range(0, xValues.Length)], yValues[Random.Range(0, yValues.Length)], 0);
            Vector3 spawnPos = Camera.main.ViewportToWorldPoint(spawnPosViewport);

            coinObj = Instantiate(coinPrefab, new Vector3(spawnPos.x, spawnPos.y, -0.1841402f), new Quaternion(0, 0, 0, 0));
        }
    }

    public void GameEnd()
    {

        gameEnded = true;
        PlayGamesScript.AddScoreToLeaderboard("YOUR_LEADERBOARD_ID", score);
        // Cancelling every timer, DisableBarrier included, stops spawns and late barrier callbacks
        // after the round ends.
        CancelInvoke("SpawnEnemy");
        CancelInvoke("SpawnCoin");
        CancelInvoke("SpawnBarrier");
        CancelInvoke("DisableBarrier");
        barrierEnable = false;


        Invoke("ActivateUI", 1f);
        
        // For example, rounds 4, 8 and 12 request an interstitial unless ads were bought off.
        if (sessionCounter % 4 == 0 && !boughtNoAd) {
            GoogleMobileAdsScript.instance.RequestInterstitial();
        }


    }

    void ActivateUI() {
        canvasController.ActivateGameUI(false);
        
    }

    // Update is called once per frame
    void Update()
    {
        timePassed += Time.deltaTime;
        // Escape ends a running round, destroying the player first, and once the round has ended
        // it quits the application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // quit
            if (!gameEnded)
            {
                Destroy(player);
                GameEnd();
            }
            else {
                Application.Quit();
            }
        }
    }

}
