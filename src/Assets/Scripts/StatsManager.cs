/*
 * Holds coins, gems and lifetime run statistics in static fields, persists them to PlayerPrefs and
 * writes them into UI texts. Load fills the fields from saved keys, or zeroes them when no
 * TotalCoins key exists; GameOver folds one run into totals, averages and bests and then saves;
 * LoadStats copies the fields into the Text components. Because the fields are static, other
 * classes such as the store change _coins directly and then call Save through instance. The ad
 * flag is only read here, never written.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsManager : MonoBehaviour
{
    public static StatsManager instance;
    public Text coinsText, angelText, totalCoinsText, totalGamesText, totalDistanceText,
        avgCoinsText, avgScoreText, avgDistanceText, bestScoreText, bestDistanceText, bestCoinText;
    public const string removeAds = "RemoveAds", gems = "Gems", coins = "Coins";
    private const string totalCoins = "TotalCoins", totalDistance = "TotalDistance",
        totalGames = "TotalGames", totalScore = "TotalScore", avgDistance = "AvgDistance", avgScore = "AvgScore", avgCoins = "AvgCoins",
        bestDistance = "BestDistance", bestScore = "BestScore", bestCoins = "BestCoins",
        powerUpTime = "PowerUpTime";

    /// <summary>
    /// Static, so the values are shared by all callers and remain after this component is
    /// destroyed.
    /// </summary>
    public static int _removeAds, _coins, _gems, _totalGames, _totalCoins, _totalDistance, _totalScore, _avgDistance, _avgCoins, _avgScore,_bestDistance,_bestCoins,_bestScore;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Removes only this duplicate component, not its GameObject.
            Destroy(this);
        }
    }

    public void Save()
    {
        // Writes twelve stat keys; removeAds is not among them.
        PlayerPrefs.SetInt(totalCoins, _totalCoins);
        PlayerPrefs.SetInt(totalScore, _totalScore);
        PlayerPrefs.SetInt(totalDistance, _totalDistance);
        PlayerPrefs.SetInt(totalGames, _totalGames);
        PlayerPrefs.SetInt(avgCoins, _avgCoins);
        PlayerPrefs.SetInt(avgDistance, _avgDistance);
        PlayerPrefs.SetInt(avgScore, _avgScore);
        PlayerPrefs.SetInt(bestCoins, _bestCoins);
        PlayerPrefs.SetInt(bestDistance, _bestDistance);
        PlayerPrefs.SetInt(bestScore, _bestScore);
        PlayerPrefs.SetInt(coins, _coins);
        PlayerPrefs.SetInt(gems, _gems);

    }

    public void Load()
    {
        // TotalCoins stands in for all twelve keys; if it exists but another is missing, GetInt
        // returns its default of 0.
        if (PlayerPrefs.HasKey(totalCoins))
        {
            _totalCoins = PlayerPrefs.GetInt(totalCoins);
            _totalGames = PlayerPrefs.GetInt(totalGames);
            _totalScore = PlayerPrefs.GetInt(totalScore);
            _totalDistance = PlayerPrefs.GetInt(totalDistance);
            _avgCoins = PlayerPrefs.GetInt(avgCoins);
            _avgDistance = PlayerPrefs.GetInt(avgDistance);
            _avgScore = PlayerPrefs.GetInt(avgScore);
            _bestCoins = PlayerPrefs.GetInt(bestCoins);
            _bestScore = PlayerPrefs.GetInt(bestScore);
            _bestDistance = PlayerPrefs.GetInt(bestDistance);
            _coins = PlayerPrefs.GetInt(coins);
            _gems = PlayerPrefs.GetInt(gems);

        }
        else
        {
            _totalCoins = 0;
            _totalScore = 0;
            _totalGames = 0;
            _totalDistance = 0;
            _avgCoins = 0;
            _avgDistance = 0;
            _avgScore = 0;
            _bestCoins = 0;
            _bestScore = 0;
            _bestDistance = 0;
            _coins = 0;
            _gems = 0;
        }
        if (PlayerPrefs.HasKey(removeAds))
        {
            _removeAds = PlayerPrefs.GetInt(removeAds);
        }
        else
        {
            _removeAds = 0;
        }
    }

    public void AddHalo()
    {
        _gems++;
        // Only the gem key is written, at once.
        PlayerPrefs.SetInt(gems, _gems);
    }
    /// <summary>
    /// Example: 300 total coins over 2 games, then a run with 50 coins, gives a total of 350, 3
    /// games and an average of 350/3 = 116 by integer division. Games are counted before dividing,
    /// so the divisor is at least 1.
    /// </summary>
    public void GameOver(int coin, int score, int distance)
    {
        _coins += coin;
        _totalCoins += coin;
        _totalDistance += distance;
        _totalScore += score;
        _totalGames++;
        _avgCoins = _totalCoins / _totalGames;
        _avgDistance = _totalDistance / _totalGames;
        _avgScore = _totalScore / _totalGames;
        // Bests compare against this run's values, not totals.
        if (coin>_bestCoins)
        {
            _bestCoins = coin;
        }
        if (score>_bestScore)
        {
            _bestScore=score;
        }
        if (distance>_bestDistance)
        {
            _bestDistance = distance;
        }
        Save();
    }
    public void LoadStats()
    {
        // Every Text field must be assigned before this is called.
        angelText.text = _gems.ToString();
        coinsText.text = _coins.ToString();
        totalCoinsText.text = _totalCoins.ToString();
        totalGamesText.text = _totalGames.ToString();
        totalDistanceText.text = _totalDistance.ToString();
        avgCoinsText.text = _avgCoins.ToString();
        avgScoreText.text = _avgScore.ToString();
        avgDistanceText.text = _avgDistance.ToString();
        bestScoreText.text = _bestScore.ToString();
        bestDistanceText.text = _bestDistance.ToString();
        bestCoinText.text = _bestCoins.ToString();



    }

}
