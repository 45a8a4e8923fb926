/*
 * Drives the game's screen panels and the lifecycle of a run through a static Instance. Start
 * shows the main menu with Time.timeScale at 0. PlayGame, Restart and Revive build the path, place
 * the player at (0, 0.5, 100), set up the camera, set the time scale to 1 and start the Wait
 * coroutine, which later switches to looping gameplay music. WaitForRevive starts a Drain
 * countdown that ends in GameOver unless Revive spends two gems first. Each interstitial call here
 * is skipped once StatsManager._removeAds is nonzero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EVP;

public class _GameManager : MonoBehaviour
{
    public GameObject _MainMenu;
    public GameObject _GameOver;
    public GameObject _PauseMenu;
    public GameObject player;
    public GameObject _Store;
    public GameObject _Gameplay;
    public GameObject _Stats;
    public GameObject _Revive;
    public GameObject _Upgrades;
    public GameObject _InApp;
    public static _GameManager Instance;
    public Image timer;

    [HideInInspector]
    public bool isPlayerDead = false;
    [HideInInspector]
    public bool isGamePaused = false;
    [HideInInspector]
    public bool isGamePlay = false;

    private string rateUsURL = "https://play.google.com/store/apps/details?id=com.megusgames.runemojirun";
    private string moreGamesURL = "https://play.google.com/store/apps/developer?id=Example+Studio";

    /// <summary>
    /// The first instance becomes Instance and later ones are destroyed; the run flags and the
    /// player position are reset every time Awake runs.
    /// </summary>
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
        isPlayerDead = false;
        player.transform.position = Vector3.zero;
        isGamePaused = false;
        isGamePlay = false;
    }

    void Start()
    {
        _MainMenu.SetActive(true);
        StatsManager.instance.Load();
        // A time scale of 0 freezes scaled-time movement, and any waits on scaled time, until
        // PlayGame sets it back to 1; the screen is also kept from sleeping.
        Time.timeScale = 0;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void RateUs()
    {
        Application.OpenURL(rateUsURL);
    }

    public void MoreGames()
    {
        Application.OpenURL(moreGamesURL);
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
        player.GetComponent<PlayerMovement>().ToggleRun();
        _PauseMenu.SetActive(true);
        _Gameplay.SetActive(false);

    }

    public void Stats()
    {
        _MainMenu.SetActive(false);
        _Stats.SetActive(true);
        StatsManager.instance.LoadStats();
    }

    public void Menu()
    {
        _MainMenu.SetActive(true);
        _Store.SetActive(false);
        _Stats.SetActive(false);
    }

    public void CloseInApp()
    {
        _InApp.SetActive(false);
        // The revive countdown restarts from the current fill, because Revive stops Drain before
        // opening the in-app panel and leaves fillAmount unchanged in that branch.
        StartCoroutine("Drain");
    }

    public void ResumeGame()
    {
        _PauseMenu.SetActive(false);
        _Gameplay.SetActive(true);
        Time.timeScale = 1;
        player.GetComponent<PlayerMovement>().ToggleRun();
    }

    public void GameOver() {

        if (StatsManager._removeAds == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(2);
            ConsoliAds.Instance.LogScreen("Level Complete/Failed");
        }

        SwipeInput.instance.leftTurn = false;
        SwipeInput.instance.rightTurn = false;

        SoundManager.instance.music.Stop();

        // Stops the pending switch to gameplay music so it cannot start on the game over screen.
        StopCoroutine("Wait");

        Time.timeScale = 0;
        _GameOver.SetActive (true);
        isPlayerDead = true;
        player.GetComponent<PlayerMovement>().JumpReset();
        player.GetComponent<PlayerMovement>().ResetSlide();
        player.SetActive(false);
        _ScoreManager.Instance.GameOver();
        _Gameplay.SetActive(false);
    }

    public void DisableCamera()
    {
        Camera.main.GetComponentInParent<VehicleCameraController>().enabled = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            if (StatsManager._removeAds == 0)
            {
                ConsoliAds.Instance.ShowInterstitial(0);
                ConsoliAds.Instance.LogScreen("Exit");
            }

          Application.Quit();
        }
    }

    public void Home() 
    {
        if (StatsManager._removeAds == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(1);
            ConsoliAds.Instance.LogScreen("Main Menu");
        }

        // Home deactivates the player and sets the time scale to 0, so nothing moves until
        // PlayGame runs.
        PathManager.instance.DestroyPaths();
        player.GetComponent<PlayerMovement>().Reset();
        player.transform.position = new Vector3(0, 0.5f, 100);
        _ScoreManager.Instance.Reset();
        SoundManager.instance.music.Stop();
        player.SetActive(false);
        Camera.main.transform.position = new Vector3(0, 9.5f, 14.9f);
        Camera.main.transform.rotation = Quaternion.Euler(Vector3.zero);
        _PauseMenu.SetActive(false);
        _GameOver.SetActive(false);
        Time.timeScale = 0;
        _MainMenu.SetActive(true);
    }

    public void OpenStoreFromGameOver()
    {
        if (StatsManager._removeAds == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(1);
            ConsoliAds.Instance.LogScreen("Main Menu");
        }

        // Resets the run in the same way as Restart, but starts no path and leaves the time scale
        // unchanged, then opens the store instead of resuming play.
        _GameOver.SetActive(false);
        _Gameplay.SetActive(true);
        _PauseMenu.SetActive(false);
        PathManager.instance.DestroyPaths();
        player.GetComponent<PlayerMovement>().Reset();
        player.transform.position = Vector3.zero;
        player.SetActive(true);
        Camera.main.transform.position = new Vector3(0, 9.5f, 14.9f);
        Camera.main.transform.rotation = Quaternion.Euler(Vector3.zero);
        FindObjectOfType<VehicleCameraController>().UpdateTarget();
        isPlayerDead = false;
        _ScoreManager.Instance.Reset();
        _GameOver.SetActive(false);
        _Store.SetActive(true);
    }

    public void OpenStore()
    {
        _MainMenu.SetActive (false);
        _GameOver.SetActive(false);
        _Store.SetActive(true);
        InAppPurchases.Instance.UpdateInGameCurrency();
    }

    public void OpenUpgrades()
    {
        _MainMenu.SetActive(false);
        _Upgrades.SetActive(true);
        _StoreManagers.instance.UpdateCoin();
    }

    public void CloseUpgrades()
    {
        _MainMenu.SetActive(true);
        _Upgrades.SetActive(false);
    }

    public void PlayGame() {

        _MainMenu.SetActive(false);
        _Gameplay.SetActive(true);
        PathManager.instance.StartPath();
        player.SetActive(true);
        // The player's position is set after it is activated; the run starts at z = 100, the same
        // spot that Restart and Revive use.
        player.transform.position = new Vector3(0, 0.5f, 100);
        Camera.main.GetComponentInParent<VehicleCameraController>().enabled = true;
        Camera.main.GetComponent<VehicleCameraController>().SetPlayerCamera();
        Time.timeScale = 1;
        player.GetComponent<SwipeInput>().StartTouch();
        isPlayerDead = false;
        _ScoreManager.Instance.scoreUpdate();
        player.GetComponent<PlayerMovement>().ToggleRun();

        // The run opens with the menu clip, which does not loop; Wait switches to the looping
        // gameplay track 75 seconds later.
        SoundManager.instance.PlayMainMenuMusic();
        StartCoroutine("Wait");
    }

    IEnumerator Wait()
    {
        // WaitForSeconds counts scaled time, so any time spent at a time scale of 0 does not count
        // toward the 75 seconds.
        yield return new WaitForSeconds(75);
        SoundManager.instance.PlayGameplayMusic();
        StopCoroutine("Wait");
    }

    public void Restart() {

        if (StatsManager._removeAds == 0)
        {
            ConsoliAds.Instance.ShowInterstitial(2);
            ConsoliAds.Instance.LogScreen("Restart");
        }

        _GameOver.SetActive (false);
        _Gameplay.SetActive(true);
        _PauseMenu.SetActive (false);
        PathManager.instance.DestroyPaths();
        PathManager.instance.StartPath();
        SwipeInput.instance.leftTurn = false;
        SwipeInput.instance.rightTurn = false;
        player.GetComponent<PlayerMovement>().JumpReset();
        player.GetComponent<PlayerMovement>().ResetSlide();
        player.GetComponent<PlayerMovement>().Reset();
        player.transform.position = new Vector3(0, 0.5f, 100);
        player.SetActive(true);
        Camera.main.transform.position = new Vector3(0, 9.5f, 14.9f);
        Camera.main.transform.rotation = Quaternion.Euler(Vector3.zero);
        player.GetComponent<SwipeInput>().StartTouch();
        FindObjectOfType<VehicleCameraController>().UpdateTarget();
        isPlayerDead = false;
        _ScoreManager.Instance.Reset();
        _ScoreManager.Instance.scoreUpdate();
        player.GetComponent<PlayerMovement>().ToggleRun();
        Camera.main.GetComponentInParent<VehicleCameraController>().enabled = true;
        Time.timeScale = 1;

        SoundManager.instance.PlayMainMenuMusic();
        StartCoroutine("Wait");
    }

    /// <summary>
    /// Stops touch input and calls ToggleRun but leaves the time scale at 1, then shows the revive
    /// panel and starts the countdown.
    /// </summary>
    public void WaitForRevive()
    {
        player.GetComponent<SwipeInput>().StopTouch();
        player.GetComponentInParent<PlayerMovement>().ToggleRun();
        _Gameplay.SetActive(false);
        _Revive.SetActive(true);
        StartCoroutine("Drain");
    }

    /// <summary>
    /// Adds 0.025 to the fill every 0.125 seconds of real time, so going from 0 to 1 takes 40
    /// steps, about 5 seconds, and the countdown keeps going even at a time scale of 0. The first
    /// yield delays the first step by one frame.
    /// </summary>
    IEnumerator Drain()
    {
        yield return null;

        while (true)
        {
            timer.fillAmount += 0.025f;
            yield return new WaitForSecondsRealtime(0.125f);
            // A full bar resets the fill for its next use, hides the revive panel and ends the run
            // through GameOver.
            if (timer.fillAmount >= 1)
            {
                timer.fillAmount = 0;
                _Revive.SetActive(false);
                GameOver();
                StopCoroutine("Drain");
            }
        }
    }

    public void Revive()
    {
        // Drain is stopped first so the countdown cannot call GameOver while the revive is being
        // handled.
        StopCoroutine("Drain");

        // A revive costs 2 gems: a player with 5 gems continues with 3, and the new total is saved
        // at once.
        if (StatsManager._gems >= 2)
        {
            timer.fillAmount = 0;
            _Revive.SetActive(false);
            _Gameplay.SetActive(true);
            _PauseMenu.SetActive(false);
            StatsManager._gems -= 2;
            StatsManager.instance.Save();
            PathManager.instance.DestroyPaths();
            PathManager.instance.StartPath();
            SwipeInput.instance.leftTurn = false;
            SwipeInput.instance.rightTurn = false;
            player.GetComponent<PlayerMovement>().Reset();
            player.transform.position = new Vector3(0, 0.5f, 100);
            player.SetActive(true);
            Camera.main.transform.position = new Vector3(0, 9.5f, 14.9f);
            Camera.main.transform.rotation = Quaternion.Euler(Vector3.zero);
            player.GetComponent<SwipeInput>().StartTouch();
            FindObjectOfType<VehicleCameraController>().UpdateTarget();
            isPlayerDead = false;
            _ScoreManager.Instance.scoreUpdate();
            player.GetComponent<PlayerMovement>().ToggleRun();
            Camera.main.GetComponentInParent<VehicleCameraController>().enabled = true;
            Time.timeScale = 1;

            SoundManager.instance.PlayMainMenuMusic();
            StartCoroutine("Wait");
        }
        else
        {
            // Without enough gems, the in-app panel opens, and the countdown stays stopped until
            // CloseInApp starts it again.
            _InApp.SetActive(true);
            InAppPurchases.Instance.UpdateInGameCurrency();
        }
    }
}
