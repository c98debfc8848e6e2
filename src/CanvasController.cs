/*
 * Keeps the menu and in-game texts in step: SetScores writes the score and coins to both panels,
 * ActivateGameUI shows exactly one of the two, and showAddScoreText flashes a "+points" label that
 * hides itself one second later.
 */
using UnityEngine;

public class CanvasController : MonoBehaviour
{
    public GameUIScript gameUI;
    public MenuScript menu;
    public Wheel wheel;

    public void SetScores(int highScore, int score, int coin)
    {
        menu.highScore.text = highScore.ToString();
        menu.score.text = score.ToString();
        menu.coin.text = coin.ToString();
        gameUI.score.text = score.ToString();
        gameUI.coin.text = coin.ToString();
    }

    public void ActivateGameUI(bool active)
    {
        gameUI.gameObject.SetActive(active);
        menu.gameObject.SetActive(!active);
    }

    public void updateNoAd(bool boughtNoAd)
    {
        menu.buyNoAdBtn.SetActive(!boughtNoAd);
    }

    public void showAddScoreText(int points)
    {
        gameUI.addPoint.text = "+" + points;
        gameUI.addPoint.gameObject.SetActive(true);
        // Cancelling first means a second score within the second restarts the one-second timer,
        // so the earlier call cannot hide the new label early.
        CancelInvoke("hideAddScoreText");
        Invoke("hideAddScoreText", 1f);
    }

    void hideAddScoreText()
    {
        gameUI.addPoint.gameObject.SetActive(false);
    }

    public Wheel GetWheel()
    {
        return wheel;
    }
}
