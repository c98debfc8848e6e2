/*
 * A car-selection screen driven by a horizontal scroll snap, where the page index selects a car
 * and carMap holds its price. Start zeroes the price of each car listed in the pipe-separated
 * "cars" pref and opens on the saved active car. Each page change shrinks unselected cars and
 * shows a play, buy or not-enough-coin panel. Buying spends coins through GameManager, saves the
 * car as owned and active, and play saves the active car before starting the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using UnityEngine.UI;
using TMPro;

public class BuyCarMenu : MonoBehaviour
{
    public GameObject locked;
    public GameObject unlocked;
    public GameObject price;
    public GameObject coinIcon;
    public GameObject playBtn;
    private int index;
    public HorizontalScrollSnap hss;
    public GameObject[] cars;
    /// <summary>
    /// Maps page index to price in coins; a price of 0 means the car is owned.
    /// </summary>
    private Dictionary<int, int> carMap;

    // Start is called before the first frame update
    void Start()
    {
        carMap = new Dictionary<int, int>();
        carMap.Add(0, 0);
        carMap.Add(1, 25);
        carMap.Add(2, 50);
        carMap.Add(3, 75);
        carMap.Add(4, 100);
        carMap.Add(5, 125);

        hss.OnSelectionPageChangedEvent.AddListener(OnSelectionPageChanged);

        // For example "0|2" zeroes cars 0 and 2; keys outside the map are ignored, and a
        // non-numeric entry makes int.Parse throw.
        string[] str_cars = PlayerPrefs.GetString("cars", "0").Split('|');
        foreach (string s in str_cars)
        {
            int key = int.Parse(s);
            if(carMap.ContainsKey(key))
            {
                carMap[key] = 0;
            }
        }

        int startScreen = PlayerPrefs.GetInt("activeCar", 0);
        index = startScreen;
        // The scroll snap opens on the saved active car, and index must match it so BuyCar works
        // before any page change.
        hss.StartingScreen = startScreen;

        int indx = 0;
        foreach (GameObject car in cars)
        {
            if (startScreen != indx)
            {
                // 0.7 is the unselected size; the selected car keeps its own scale.
                car.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            }
            indx++;
        }
        UpdateMenu(startScreen);
    }

    private void showPlay()
    {
        playBtn.SetActive(true);
        locked.SetActive(false);
        unlocked.SetActive(false);
        coinIcon.SetActive(false);
        price.SetActive(false);
    }
    private void showCanBeBuy()
    {
        playBtn.SetActive(false);
        locked.SetActive(false);
        unlocked.SetActive(true);
        coinIcon.SetActive(true);
        price.SetActive(true);
    }

    private void showNotEnoughCoin()
    {
        locked.SetActive(true);
        playBtn.SetActive(false);
        unlocked.SetActive(false);
        coinIcon.SetActive(true);
        price.SetActive(true);
    }

    public void OnSelectionPageChanged(int page)
    {
        Debug.Log(page);
        index = page;
        UpdateMenu(page);
        price.GetComponent<TextMeshProUGUI>().text = carMap[page].ToString();

        int indx = 0;
        foreach (GameObject car in cars)
        {
            if(indx == page)
            {
                car.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                car.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            }
            indx++;
        }
    }

    /// <summary>
    /// For example, a price of 50 with 30 coins shows the locked panel, and with 50 coins it shows
    /// the buy panel.
    /// </summary>
    private void UpdateMenu(int index)
    {
        if(carMap[index] == 0)
        {
            showPlay();
        }
        else if(carMap[index] <= GameManager.instance.coin)
        {
            showCanBeBuy();
        }
        else if(carMap[index] > GameManager.instance.coin)
        {
            showNotEnoughCoin();
        }
    }

    public void BuyCar()
    {
        // index holds the last page reported by the scroll snap, or the start screen.
        int coinsToSpend = carMap[index];

        if(coinsToSpend <= GameManager.instance.coin)
        {
            GameManager.instance.CoinSpend(coinsToSpend);
            carMap[index] = 0;
            showPlay();
            string[] str_cars = PlayerPrefs.GetString("cars", "0").Split('|');
            List<string> ownedCars = new List<string>(str_cars);
            // The Contains check keeps the saved list free of duplicate entries.
            if (!ownedCars.Contains(index.ToString()))
            {
                ownedCars.Add(index.ToString());
            }
            PlayerPrefs.SetString("cars", string.Join("|", ownedCars.ToArray()));
            PlayerPrefs.SetInt("activeCar", index);
        }
    }

    public void OnPlayBtn()
    {
        PlayerPrefs.SetInt("activeCar", index);
        GameManager.instance.InitGame();
    }

    public void OnSelectionChangeStartEvent() { }

    public void OnSelectionChangeEndEvent() { }


}
