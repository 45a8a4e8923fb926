/*
 * Runs the store for four upgrades, magnet, fire, shield and double coins, each with a fill level
 * shown by an Image and a coin price. Awake loads three groups of PlayerPrefs values (durations,
 * prices and fill levels) and writes defaults for any group that is not fully saved. Each Buy
 * method checks the player's coins against the price and the level against 1. It then raises the
 * level by 0.2, takes the coins from StatsManager's static balance and saves it, refreshes
 * coinText, doubles the price, and stores the new level and price at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class _StoreManagers : MonoBehaviour
{
    public Text coinText;
    /// <summary>
    /// Fill levels from 0 to 1, one per upgrade, shown through Image.fillAmount.
    /// </summary>
    private float SMT_Value = 0, SFET_Value = 0, SST_Value = 0, SDCD_value=0;

    [Header("_____________________________")]
    [Header("Reference Images for Store")]
    public Image fireBar;
    public Image MagnetBar;
    public Image ShieldBar;
    public Image DoubleCoinsBar;
      /// <summary>
      /// Set by the first instance to wake; later instances destroy their GameObject.
      /// </summary>
      public static _StoreManagers instance;

    private string BoostTimeString = "BoosterTimes";
    private string MagnetTimeString = "MagnetTimes";
    private string ShieldTimeString = "ShieldTimes";
    private string DoubleCoinsDistanceString = "DoubleCoin";
    private string validMagnetToBuyString = "validMagnets";
    private string validFireEmojiToBuyString = "validFires";
    private string validShieldToBuyString = "validShields";
    private string validDoubleCoinDistanceToBuyString = "validDoubles";
    /// <summary>
    /// Hidden in the Inspector; these initial values are defaults used until saved prefs exist.
    /// </summary>
    [HideInInspector] public float _BoosterTime = 10f;
    [HideInInspector] public float _MagnetsTime = 10f;
    [HideInInspector] public float _ShieldTime = 10f;
    [HideInInspector] public float _DoubleCoinsDistance = 10000;
    /// <summary>
    /// Current prices; each starts at 500 and doubles after every purchase of that upgrade.
    /// </summary>
    int validBuyMagnetCoins = 500, validBuyShieldCoins = 500, validBuyFireEmojiCoins = 500, validBuyDoubleCoinsDis = 500;


    /// <summary>
    /// Keys under which the four fill levels are saved as floats.
    /// </summary>
    private string SaveMagnetTime = " SMTs";
    private string SaveFireEmojiTime = "SFETs";
    private string SaveShieldTime = "SSTs";
    private string SaveDoubleCoinDistance = "SDCDs";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // A group is read only when all four of its keys exist; otherwise all four are written
        // from the current values, replacing any that were saved.
        if (PlayerPrefs.HasKey(BoostTimeString) &&
            PlayerPrefs.HasKey(MagnetTimeString) &&
            PlayerPrefs.HasKey(ShieldTimeString) &&
            PlayerPrefs.HasKey(DoubleCoinsDistanceString))
        {
            _BoosterTime = PlayerPrefs.GetFloat(BoostTimeString);
            _MagnetsTime = PlayerPrefs.GetFloat(MagnetTimeString);
            _ShieldTime = PlayerPrefs.GetFloat(ShieldTimeString);
            _DoubleCoinsDistance = PlayerPrefs.GetFloat(DoubleCoinsDistanceString);
        }
        else
        {
            PlayerPrefs.SetFloat(BoostTimeString, _BoosterTime);
            PlayerPrefs.SetFloat(MagnetTimeString, _MagnetsTime);
            PlayerPrefs.SetFloat(ShieldTimeString, _ShieldTime);
            PlayerPrefs.SetFloat(DoubleCoinsDistanceString, _DoubleCoinsDistance);
        }
        // Prices are stored as ints under their own keys, with the same all-or-nothing rule.
        if (PlayerPrefs.HasKey(validMagnetToBuyString) &&
            PlayerPrefs.HasKey(validFireEmojiToBuyString) &&
            PlayerPrefs.HasKey(validShieldToBuyString) &&
            PlayerPrefs.HasKey(validDoubleCoinDistanceToBuyString))
        {

            validBuyMagnetCoins = PlayerPrefs.GetInt(validMagnetToBuyString);
            validBuyFireEmojiCoins = PlayerPrefs.GetInt(validFireEmojiToBuyString);
            validBuyShieldCoins = PlayerPrefs.GetInt(validShieldToBuyString);
            validBuyDoubleCoinsDis = PlayerPrefs.GetInt(validDoubleCoinDistanceToBuyString);
            print("MagnetCoins: " + validBuyMagnetCoins);
            print("FireCoins" + validBuyFireEmojiCoins);

        }
        else
        {
            PlayerPrefs.SetInt(validMagnetToBuyString, validBuyMagnetCoins);
            PlayerPrefs.SetInt(validFireEmojiToBuyString, validBuyFireEmojiCoins);
            PlayerPrefs.SetInt(validShieldToBuyString, validBuyShieldCoins);
            PlayerPrefs.SetInt(validDoubleCoinDistanceToBuyString, validBuyDoubleCoinsDis);
        }

        // The bars are set only when saved levels are loaded; on a first run they keep whatever
        // fill the Images already have.
        if (PlayerPrefs.HasKey(SaveMagnetTime) &&
            PlayerPrefs.HasKey(SaveShieldTime) &&
            PlayerPrefs.HasKey(SaveFireEmojiTime) &&
            PlayerPrefs.HasKey(SaveDoubleCoinDistance))
        {
            SMT_Value = PlayerPrefs.GetFloat(SaveMagnetTime);
            SST_Value = PlayerPrefs.GetFloat(SaveShieldTime);
            SFET_Value = PlayerPrefs.GetFloat(SaveFireEmojiTime);
            SDCD_value = PlayerPrefs.GetFloat(SaveDoubleCoinDistance);

            MagnetBar.fillAmount = SMT_Value;
            ShieldBar.fillAmount = SST_Value;
            fireBar.fillAmount = SFET_Value;
            DoubleCoinsBar.fillAmount = SDCD_value;
        }
        else
        {
            PlayerPrefs.SetFloat(SaveMagnetTime, SMT_Value);
            PlayerPrefs.SetFloat(SaveShieldTime, SST_Value);
            PlayerPrefs.SetFloat(SaveFireEmojiTime, SFET_Value);
            PlayerPrefs.SetFloat(SaveDoubleCoinDistance, SDCD_value);
        }
    }

    public void UpdateCoin()
    {

        // Reads the shared static balance, so it reflects both purchases and finished runs.
        coinText.text = StatsManager._coins.ToString();

    }

    /// <summary>
    /// Coins are checked before the level, so a full bar with too few coins reports Not enough
    /// Coins.
    /// </summary>
    public void BuyMagnet()
    {
        var mycoins = StatsManager._coins;
        print(mycoins);
        if (mycoins >= validBuyMagnetCoins)
        {
            if (SMT_Value < 1)
            {
                // Five buys take the level through 0.2, 0.4, 0.6, 0.8 and 1.0. In float the fifth
                // sum rounds to exactly 1, so a sixth buy fails the < 1 check.
                SMT_Value = SMT_Value + 0.2f;

                MagnetBar.fillAmount = SMT_Value;
                // Works on a local copy of the balance, which is written back to StatsManager
                // below.
                mycoins = mycoins - validBuyMagnetCoins;

                PlayerPrefs.SetFloat(SaveMagnetTime, SMT_Value);
                StatsManager._coins = mycoins;
                // Save persists the new balance together with every other stat.
                StatsManager.instance.Save();
                UpdateCoin();
                // From the default 500, the prices paid are 500, 1000, 2000, 4000 and 8000, or
                // 15500 in all, leaving the stored price at 16000 once the bar is full.
                validBuyMagnetCoins = validBuyMagnetCoins * 2;
                PlayerPrefs.SetInt(validMagnetToBuyString, validBuyMagnetCoins);
            }
            else
            {
                print("magnet Bar Fill");
            }
        }
        else
        {
            print("Not enough Coins ");
        }
    }
    /// <summary>
    /// Same steps as BuyMagnet, using the shield level, price and keys.
    /// </summary>
    public void BuyShield()
    {
        var mycoins = StatsManager._coins;
        print(mycoins);
        if (mycoins >= validBuyShieldCoins)
        {
            if (SST_Value < 1)
            {

                SST_Value = SST_Value + 0.2f;
                ShieldBar.fillAmount = SST_Value;
                mycoins = mycoins - validBuyShieldCoins;

                PlayerPrefs.SetFloat(SaveShieldTime, SST_Value);
                StatsManager._coins = mycoins;
                StatsManager.instance.Save();
                UpdateCoin();
                validBuyShieldCoins = 2 * validBuyShieldCoins;
                PlayerPrefs.SetInt(validShieldToBuyString, validBuyShieldCoins);
            }
            else
            {
                print("Shield bar Fill");
            }
        }
        else
        {
            print("Not enough Coins ");
        }
    }
    /// <summary>
    /// Same steps for the fire upgrade, whose level is kept under SaveFireEmojiTime.
    /// </summary>
    public void BuyFireEmoji()
    {

        var mycoins = StatsManager._coins;
        print(mycoins);
        if (mycoins >= validBuyFireEmojiCoins)
        {
            if (SFET_Value < 1)
            {

                SFET_Value = SFET_Value + 0.2f;
                fireBar.fillAmount = SFET_Value;
                mycoins = mycoins - validBuyFireEmojiCoins;

                PlayerPrefs.SetFloat(SaveFireEmojiTime, SFET_Value);
                StatsManager._coins = mycoins;
                StatsManager.instance.Save();
                UpdateCoin();
                validBuyFireEmojiCoins = validBuyFireEmojiCoins * 2;
                PlayerPrefs.SetInt(validFireEmojiToBuyString, validBuyFireEmojiCoins);
            }
            else
            {
                print("Fire Bar Fill");
            }
        }
        else
        {
            print("Not enough Coins ");
        }

    }
    /// <summary>
    /// Same steps for the double-coin upgrade, using SDCD_value and its price.
    /// </summary>
    public void BuyDoubleCoins()
    {
        var mycoins = StatsManager._coins;
        print(mycoins);
        if (mycoins >= validBuyDoubleCoinsDis)
        {
            if (SDCD_value < 1)
            {
                SDCD_value = SDCD_value + 0.2f;
                DoubleCoinsBar.fillAmount = SDCD_value;
                mycoins = mycoins - validBuyDoubleCoinsDis;
                PlayerPrefs.SetFloat(SaveDoubleCoinDistance, SDCD_value);
                StatsManager._coins = mycoins;
                StatsManager.instance.Save();
                UpdateCoin();
                validBuyDoubleCoinsDis = validBuyDoubleCoinsDis * 2;
                PlayerPrefs.SetInt(validDoubleCoinDistanceToBuyString, validBuyDoubleCoinsDis);
            }
            else
            {
                print("Bar Fill");
            }
        }
        else
        {
            print("Not enough Coins ");
        }
    }

}
