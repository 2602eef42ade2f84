/*
 * Picks the leaderboard id of the current game mode and fetches today's scores, writing the top
 * score's formatted value to the today label. A failed or empty load leaves the label as it was.
 * currentTable is cached, so setCurrentTable has to be called again after the mode changes.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class PG_And_GC_controller : MonoBehaviour
{
    GameController gameController;

    // Google Play Games / Game Center leaderboard of each game mode
    string[] leaderboards = { "balance_original", "balance_modern", "balance_merry_christmas" };
    string currentTable;

    void Start()
    {
        gameController = GetComponent<GameController>();
        setCurrentTable();
    }

    public void setCurrentTable()
    {
        currentTable = leaderboards[gameController.currentGameMode];
    }

    public void GetTodayFromGC_or_PG()
    {
        ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = currentTable;
        leaderboard.timeScope = TimeScope.Today;
        leaderboard.LoadScores(success =>
        {
            if (success && leaderboard.scores.Length > 0)
            {
                gameController.BestScoreForTodayText.text = leaderboard.scores[0].formattedValue;
            }
        });
    }
}
