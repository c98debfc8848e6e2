/*
 * Handles the main menu's buttons: switching between the start and car-buy panels, opening the
 * leaderboard, starting the game and requesting a rewarded video, and on each enable it shows the
 * free-coin button only once a minute has passed since the saved award time.
 */
using UnityEngine;
using TMPro;
using System;

public class MenuScript : MonoBehaviour
{
    private GameObject playBtn;
    public TextMeshProUGUI score;
    public TextMeshProUGUI highScore;
    public TextMeshProUGUI coin;
    public GameObject startGameMenu;
    public GameObject buyCarMenu;
    public GameObject freeCoin;
    public GameObject buyNoAdBtn;

    void OnEnable()
    {
        // With no saved time, the default of an hour ago makes the button show on first use.
        string lastAwardTime = PlayerPrefs.GetString("lastAwardTime", DateTime.UtcNow.AddHours(-1).ToString());
        Debug.Log(lastAwardTime);
        // For example, a saved time of 10:00 UTC shows the button from 10:01 UTC onward.
        DateTime nextAwardTime = DateTime.Parse(lastAwardTime).AddMinutes(1);

        if (nextAwardTime < DateTime.UtcNow)
        {
            freeCoin.SetActive(true);
        }
        else
        {
            freeCoin.SetActive(false);
        }
    }

    public void OnClickCoinAwardBtn()
    {
        GoogleMobileAdsScript.instance.RequestRewardBasedVideo();
    }


    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowLeaderBoard()
    {
        PlayGamesScript.ShowLeaderboardsUI();
    }

    public void OnClickPlay()
    {

        GameManager.instance.InitGame();
    }

    public void OnClickCarBuyScreenBack()
    {
        buyCarMenu.SetActive(false);
        startGameMenu.SetActive(true);
    }

    public void OnClickCarBuyBtn()
    {
        buyCarMenu.SetActive(true);
        startGameMenu.SetActive(false);
    }
}
