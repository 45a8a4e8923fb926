/*
 * Keeps the run's score as distance moved in the horizontal plane plus coins, and writes it to
 * three texts every frame. scoreUpdate starts counting from the player's current position, and
 * Reset zeroes everything. GameOver stops counting and passes coins, score and whole metres to
 * StatsManager. A later instance destroys the whole object it sits on.
 */
using UnityEngine;
using UnityEngine.UI;

public class _ScoreManager : MonoBehaviour
{
    public static _ScoreManager Instance;
    public Transform player;
    public Text scoreText, coinText, distanceText;

    [HideInInspector]
    public int coin;
    [HideInInspector]
    public float distance;

    bool counting;
    Vector3 lastPosition;

    public int score
    {
        get { return (int)distance + coin; }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (counting)
        {
            Vector3 step = player.position - lastPosition;
            // Height is dropped so that jumps add no distance: a step from (0,0,0) to (3,2,4) adds
            // 5.
            step.y = 0;
            distance += step.magnitude;
            lastPosition = player.position;
        }
        scoreText.text = score.ToString();
        coinText.text = coin.ToString();
        distanceText.text = ((int)distance).ToString();
    }

    public void scoreUpdate()
    {
        lastPosition = player.position;
        counting = true;
    }

    public void CoinUpdate(int amount)
    {
        coin += amount;
    }

    public void Reset()
    {
        counting = false;
        coin = 0;
        distance = 0;
    }

    public void GameOver()
    {
        counting = false;
        StatsManager.instance.GameOver(coin, score, (int)distance);
    }
}
