/*
 * Keeps the best score of each game mode under "BestScore" plus the mode index, e.g. BestScore1
 * for mode 1, and shows it; a key never saved reads as 0. setBestScore saves and then re-reads.
 * animShopButton switches the shop animation on at 50 coins.
 */
using UnityEngine;

public class GameHelpers : MonoBehaviour
{
    GameController gameController;

    void Awake()
    {
        gameController = GetComponent<GameController>();
    }

    public void getBestScore()
    {
        gameController.BestScore = SPlayerPrefs.GetInt("BestScore" + gameController.currentGameMode);
        gameController.BestScoreText.text = gameController.BestScore.ToString();
    }

    public void setBestScore(int score)
    {
        SPlayerPrefs.SetInt("BestScore" + gameController.currentGameMode, score);
        getBestScore();
    }

    public void animShopButton()
    {
        // the shop button animates when the coins buy a song
        GameObject.Find("Shop_button").GetComponent<Animator>().enabled = gameController.coins >= 50;
    }
}
