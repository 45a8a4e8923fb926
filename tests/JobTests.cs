/*
 * Drives the game through text commands sent to Program.Do on a scene that Scene.Build makes, then
 * checks the result through the game's singletons, PlayerPrefs and the lines written to the
 * console. xUnit makes a new instance for each test, so the constructor gives every test an empty
 * log, cleared prefs and a fresh scene. The singletons, PlayerPrefs and Console are shared static
 * state, which is why parallel runs are turned off for the assembly. Times in the worked numbers
 * assume what the asserts show: a start near z 100 and a speed of about 10 units a second.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of the game, on the scene the start builds, fed the start's commands; then the rules they rest on.
// The fixed row of the first piece (README): coins at 110 and 115, a low obstacle at 130, a high one at 145, ...
public class JobTests
{
    /// <summary>
    /// Holds everything written to the console during one test; Count searches it to prove that a
    /// sound, ad, purchase or link line was written.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// The order matters: the console is redirected before Scene.Build so lines printed while
    /// building land in this test's log, and prefs are cleared before it so Build loads nothing
    /// from an earlier test.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(log);
        PlayerPrefs.DeleteAll();
        // The magnet flag is static and would otherwise carry over from a test that touched the
        // magnet.
        MagnetController.IsMagnet = false;
        Scene.Build();
    }

    /// <summary>
    /// These shortcuts look the objects up on every access, so they still point at the right
    /// objects after a test calls Scene.Build again.
    /// </summary>
    static _GameManager Game => _GameManager.Instance;
    static _ScoreManager Score => _ScoreManager.Instance;
    static GameObject Player => Scene.player;
    static PlayerMovement Movement => Player.GetComponent<PlayerMovement>();
    static float Z => Player.transform.position.z;
    static AudioSource Music => SoundManager.instance.music;
    /// <summary>
    /// Matches a substring anywhere in a line, so "ad: interstitial" counts interstitials for every
    /// scene index.
    /// </summary>
    int Count(string line) => log.ToString().Split('\n').Count(l => l.Contains(line));

    static void Do(params string[] commands)
    {
        // Passing the command as the message names the one that Program.Do refused when the assert
        // fails.
        foreach (string c in commands) Assert.True(Program.Do(c), c);
    }

    // Runs into the low obstacle at 130 and waits out the revive prompt.
    static void Die(string start = "_GameManager.PlayGame") => Do(start, "wait 9");

    /// <summary>
    /// Buying the magnet costs 500 of the 500 coins, and the remove-ads purchase sets the flag;
    /// zeroing the statics afterwards proves that the second Build reloads them from prefs.
    /// </summary>
    [Fact]
    public void Start_shows_the_menu_with_time_stopped_and_loads_what_the_last_start_saved()
    {
        Assert.True(Game._MainMenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        StatsManager._coins = 500;
        StatsManager._gems = 3;
        Do("_GameManager.OpenUpgrades", "_StoreManagers.BuyMagnet");
        InAppPurchases.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(InAppPurchases.SKU_PURCHASE_REMOVEADS)));
        StatsManager._coins = StatsManager._gems = StatsManager._removeAds = 0;

        Scene.Build();
        // The reloaded values are coins 500-500=0, gems 3 and remove-ads 1.
        Assert.Equal((0, 3, 1), (StatsManager._coins, StatsManager._gems, StatsManager._removeAds));
        // One bought level fills one fifth of the bar.
        Assert.Equal(0.2f, _StoreManagers.instance.MagnetBar.fillAmount);
        StatsManager._coins = 999;
        // The magnet price doubled to 1000 after the first buy, so 999 coins buy nothing.
        Do("_StoreManagers.BuyMagnet");
        Assert.Equal(999, StatsManager._coins);
    }

    /// <summary>
    /// After one second Z is about 110 and the distance is about 10, which fits a start at z 100.
    /// </summary>
    [Fact]
    public void Play_lays_the_path_and_runs_the_player_with_camera_score_and_music()
    {
        Do("_GameManager.PlayGame", "wait 1");
        Assert.True(Game._Gameplay.activeSelf);
        Assert.False(Game._MainMenu.activeSelf);
        Assert.Equal(3, PathManager.instance.path.Count(p => p.active));
        Assert.Equal(0, PathManager.instance.path[0].transform.position.z);
        Assert.InRange(Z, 109.5f, 110.5f);
        // The camera stands 8 units behind the player, the stub camera's distance.
        Assert.Equal(Z - 8, Camera.main.transform.position.z, 1);
        Assert.InRange(Score.distance, 9.5f, 10.5f);
        Assert.Equal("mainMenuMusic", Music.clip.name);
        // Stopping the run keeps the player short of the obstacle at 130 during the long wait, so
        // the test reaches the point where the music clip changes.
        Movement.ToggleRun();
        Do("wait 74");
        Assert.Equal("gameplayMusic", Music.clip.name);
    }

    [Fact]
    public void Swipes_jump_over_the_low_obstacle_slide_under_the_high_one_and_turn()
    {
        // The jump at 2.5 s (z about 125) clears the low obstacle at 130, and the slide at 4 s (z
        // about 140) passes under the high one at 145. The player is past 150 after 5 s.
        Do("_GameManager.PlayGame", "wait 2.5", "swipe up", "wait 1.5", "swipe down", "wait 1");
        Assert.True(Player.activeSelf);
        Assert.True(Z > 150);
        Assert.Equal(1, Count("sound: jumpSound"));
        Assert.Equal(1, Count("sound: slideSound"));
        Do("swipe left", "wait 0.1");
        // A left swipe turns the heading to 270 degrees of yaw.
        Assert.Equal(270, Player.transform.rotation.eulerAngles.y, 1);
        float x = Player.transform.position.x;
        Do("swipe right", "wait 1");
        // Euler angles can come back as 360 instead of 0, so the check takes the remainder.
        Assert.Equal(0, Player.transform.rotation.eulerAngles.y % 360, 1);
        Assert.True(Player.transform.position.x < x);
    }

    /// <summary>
    /// The first row slides into the low obstacle at 130. The second jumps at 2.5 s, then jumps
    /// again at 4 s into the high obstacle at 145; both runs end at the revive prompt.
    /// </summary>
    [Theory]
    [InlineData("wait 2.5", "swipe down", "wait 1.5")]
    [InlineData("wait 2.5", "swipe up", "wait 1.5", "swipe up", "wait 1.5")]
    public void A_slide_does_not_pass_a_low_obstacle_nor_a_jump_a_high_one(params string[] run)
    {
        Do("_GameManager.PlayGame");
        Do(run);
        Assert.False(Player.activeSelf);
        Assert.True(Game._Revive.activeSelf);
    }

    [Fact]
    public void A_coin_counts_one_with_its_sound_and_comes_back_at_its_place_a_second_later()
    {
        // By 1.5 s (z about 115) both coins, at 110 and 115, are taken.
        Do("_GameManager.PlayGame", "wait 1.5");
        Assert.Equal(2, Score.coin);
        Assert.Equal(2, Count("sound: coinSound"));
        // The score text is coins plus whole metres, for example 2 + 15 gives "17".
        Assert.Equal((2 + (int)Score.distance).ToString(), Score.scoreText.text);
        // Child 2 of the first piece is the coin at 110, as its local z checked below confirms.
        GameObject coin = PathManager.instance.path[0].transform.GetChild(2).gameObject;
        Assert.False(coin.activeSelf);
        Do("wait 0.5");
        Assert.True(coin.activeSelf);
        Assert.Equal(110, coin.transform.localPosition.z);
        // Moving the player back before the coin and then past it shows that the coin is active
        // again at the end, while the player dies at the low obstacle at 130.
        Player.transform.position = new Vector3(0, 0.5f, 109);
        Do("wait 0.1");
        Player.transform.position = new Vector3(0, 0.5f, 129);
        Do("wait 1");
        Assert.False(Player.activeSelf);
        Assert.True(coin.activeSelf);
    }

    [Fact]
    public void Power_ups_pull_and_double_coins_shield_speed_up_for_their_time_and_the_halo_adds_a_gem()
    {
        Do("_GameManager.PlayGame");
        // At z 150 the player is on the second piece, where the power-ups in this scene lie.
        Player.transform.position = new Vector3(0, 0.5f, 150);
        Score.scoreUpdate();
        var pickUp = Player.GetComponent<_PickUpManager>();
        Do("wait 1.5");
        Assert.True(pickUp.follow.GetComponent<BoxCollider>().enabled);
        Assert.Equal(1, Score.coin);
        Do("wait 1");
        // Coins go from 1 to 3, so a coin taken while doubling is on counts two.
        Assert.Equal(3, Score.coin);
        Do("wait 1.5");
        Assert.True(Player.activeSelf);
        // The shield keeps the player alive through an obstacle, and the halo saves one gem.
        Assert.True(pickUp.shield.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt(StatsManager.gems));
        float z = Z;
        Do("wait 0.5");
        // Speed-up gives 10 units in 0.5 s, twice the normal 5 checked at the end.
        Assert.Equal(10, Z - z, 0);
        Movement.ToggleRun();
        // The eight seconds with the run stopped let every power-up timer run out before play
        // resumes.
        Do("wait 8", "_GameManager.ResumeGame");
        Assert.False(pickUp.follow.GetComponent<BoxCollider>().enabled);
        Assert.False(pickUp.shield.activeSelf);
        z = Z;
        Do("wait 0.5");
        Assert.Equal(5, Z - z, 0);
    }

    [Fact]
    public void Passing_a_recycle_trigger_moves_the_oldest_piece_away_and_lays_one_at_the_end()
    {
        Do("_GameManager.PlayGame");
        Paths last = PathManager.instance.path.Where(p => p.active).OrderBy(p => p.transform.position.z).Last();
        // Z 194 reaches the first piece's recycle trigger.
        Player.transform.position = new Vector3(0, 0.5f, 194);
        Do("wait 0.1");
        Paths first = PathManager.instance.path[0];
        Assert.False(first.active);
        // A recycled piece is turned off and parked at y -1000, while three pieces stay active.
        Assert.Equal(-1000, first.transform.position.y);
        Assert.Equal(3, PathManager.instance.path.Count(p => p.active));
        Assert.Contains(PathManager.instance.path, p => p.active && p.transform.position.z == last.nextSpawnPoint.position.z);
    }

    [Theory]
    [InlineData(999, 8, 1)]
    [InlineData(1999, 13, 8)]
    [InlineData(2000, 25, 13)]
    public void The_recycle_range_is_8_under_1000_m_13_under_2000_m_else_25(float distance, int range, int seen)
    {
        // Each of the 60 passes puts the player on child 1 of the newest piece (its trigger) for
        // one frame and marks which pool indices are active. Distance is set on every pass because
        // the run itself changes it.
        Do("_GameManager.PlayGame");
        var used = new bool[25];
        for (int i = 0; i < 60; i++)
        {
            Paths newest = PathManager.instance.path.Where(p => p.active).OrderBy(p => p.transform.position.z).Last();
            Score.distance = distance;
            Player.transform.position = newest.transform.GetChild(1).position;
            Engine.Step();
            foreach (Paths p in PathManager.instance.path.Where(p => p.active)) used[Array.IndexOf(PathManager.instance.path, p)] = true;
        }
        // For 1999 m no index from 13 up is used, and at least one of 8 to 12 is, which shows the
        // range grew past the under-1000 m range of 8.
        Assert.True(used.Skip(range).All(u => !u));
        Assert.Contains(true, used.Skip(seen).Take(range - seen));
    }

    [Fact]
    public void An_obstacle_stops_the_player_and_opens_the_revive_prompt_which_ends_the_game_after_5_s()
    {
        // At 3 s the player reaches the low obstacle at 130.
        Do("_GameManager.PlayGame", "wait 3");
        Assert.False(Player.activeSelf);
        Assert.False(Movement.running);
        Assert.True(Game._Revive.activeSelf);
        Assert.Equal("fireEmojiSound", Music.clip.name);
        // The prompt is still open at 7.5 s and closed by 8.1 s, which brackets the 5 s countdown
        // from the crash.
        Do("wait 4.5");
        Assert.False(Game._GameOver.activeSelf);
        Do("wait 0.6");
        Assert.True(Game._GameOver.activeSelf);
        Assert.False(Game._Revive.activeSelf);
    }

    [Fact]
    public void Revive_with_two_gems_costs_them_and_runs_on_with_the_runs_score()
    {
        StatsManager._gems = 3;
        // The revive at 6 s falls within the 5 s countdown from the crash at about 3 s. Two of the
        // three gems are spent, leaving 1 saved.
        Do("_GameManager.PlayGame", "wait 6", "_GameManager.Revive", "wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt(StatsManager.gems));
        Assert.True(Player.activeSelf);
        Assert.True(Game._Gameplay.activeSelf);
        Assert.False(Game._Revive.activeSelf);
        // The run restarts near z 100 but keeps its 2 coins and its distance (about 30 + 5).
        Assert.InRange(Z, 104, 106);
        Assert.Equal(2, Score.coin);
        Assert.InRange(Score.distance, 33, 36);
        // Six more seconds run the player into the obstacle at 130 again.
        Do("wait 6");
        Assert.True(Game._Revive.activeSelf);
    }

    [Fact]
    public void Revive_without_two_gems_opens_the_in_app_panel_and_closing_it_lets_the_countdown_go_on()
    {
        StatsManager._gems = 1;
        // With one gem the revive opens the in-app panel, and the countdown is still short of game
        // over after 6 s with it open.
        Do("_GameManager.PlayGame", "wait 3", "_GameManager.Revive", "wait 6");
        Assert.True(Game._InApp.activeSelf);
        Assert.Equal("1", InAppPurchases.Instance.haloText.text);
        Assert.False(Player.activeSelf);
        Assert.False(Game._GameOver.activeSelf);
        // Closing the panel lets the countdown finish, with the gem left untouched.
        Do("_GameManager.CloseInApp", "wait 5");
        Assert.True(Game._GameOver.activeSelf);
        Assert.Equal(1, StatsManager._gems);
    }

    [Fact]
    public void Game_over_adds_the_runs_coins_and_keeps_totals_averages_and_bests_over_two_games()
    {
        StatsManager._coins = 10;
        Die();
        Assert.True(Game._GameOver.activeSelf);
        Assert.False(Music.isPlaying);
        Assert.Equal(0, Time.timeScale);
        // The 10 saved coins plus the 2 taken in the run give 12.
        Assert.Equal(12, PlayerPrefs.GetInt(StatsManager.coins));
        // The second run lasts one second and takes only the coin at 110.
        Do("_GameManager.Restart", "wait 1", "_GameManager.GameOver");
        // Totals: 12+1=13 coins, 2 games, 2+1=3 run coins, an average of 3/2=1 by integer
        // division, a best of 2 coins and a best distance of 29.
        Assert.Equal((13, 2, 3, 1, 2, 29), (StatsManager._coins, StatsManager._totalGames, StatsManager._totalCoins,
            StatsManager._avgCoins, StatsManager._bestCoins, StatsManager._bestDistance));
        // Integer division: (29+10)/2 gives 19.
        Assert.Equal((29 + 10) / 2, StatsManager._avgDistance);
        Assert.Equal(StatsManager._bestScore, PlayerPrefs.GetInt("BestScore"));
    }

    [Fact]
    public void Restart_home_and_store_from_game_over_clear_the_runs_score()
    {
        Die();
        Do("_GameManager.Restart", "wait 0.5");
        Assert.True(Movement.running);
        Assert.False(Game._GameOver.activeSelf);
        Assert.InRange(Z, 104, 106);
        // The distance restarts from zero: about 5 after 0.5 s.
        Assert.InRange(Score.distance, 4, 6);
        // The restarted run is already going, so this Die only waits.
        Die("wait 0");
        Do("_GameManager.Home");
        Assert.True(Game._MainMenu.activeSelf);
        Assert.False(Player.activeSelf);
        Assert.Equal((0, 0f), (Score.coin, Score.distance));
        Die();
        Do("_GameManager.OpenStoreFromGameOver");
        Assert.True(Game._Store.activeSelf);
        Assert.Equal((0, 0f), (Score.coin, Score.distance));
    }

    [Fact]
    public void Pause_stops_time_running_and_distance_and_resume_goes_on()
    {
        Do("_GameManager.PlayGame", "wait 1", "_GameManager.PauseGame");
        float z = Z, distance = Score.distance;
        Do("wait 2");
        Assert.True(Game._PauseMenu.activeSelf);
        Assert.Equal((z, distance), (Z, Score.distance));
        Do("_GameManager.ResumeGame", "wait 0.5");
        Assert.True(Z > z + 4);
        Assert.True(Score.distance > distance + 4);
    }

    [Fact]
    public void The_stats_screen_shows_the_eleven_figures_and_goes_back_to_the_menu()
    {
        StatsManager._gems = 4;
        Die();
        Do("_GameManager.Home", "_GameManager.Stats");
        Assert.True(Game._Stats.activeSelf);
        var s = StatsManager.instance;
        // From one run of 2 coins and 29 m with 4 gems: average score and best score are 29+2=31,
        // and the other figures are the single run's values.
        Assert.Equal(new[] { "2", "4", "2", "1", "29", "2", "31", "29", "31", "29", "2" }, new[] { s.coinsText, s.angelText, s.totalCoinsText,
            s.totalGamesText, s.totalDistanceText, s.avgCoinsText, s.avgScoreText, s.avgDistanceText, s.bestScoreText, s.bestDistanceText, s.bestCoinText }.Select(t => t.text));
        Do("_GameManager.Menu");
        Assert.True(Game._MainMenu.activeSelf);
        Assert.False(Game._Stats.activeSelf);
    }

    [Fact]
    public void Each_upgrade_fills_its_bar_for_its_price_which_then_doubles_and_is_saved()
    {
        StatsManager._coins = 2000;
        // 2000 coins buy four upgrades at 500 each and leave 0.
        Do("_GameManager.OpenUpgrades", "_StoreManagers.BuyMagnet", "_StoreManagers.BuyShield", "_StoreManagers.BuyFireEmoji", "_StoreManagers.BuyDoubleCoins");
        var store = _StoreManagers.instance;
        Assert.True(new[] { store.MagnetBar, store.ShieldBar, store.fireBar, store.DoubleCoinsBar }.All(b => b.fillAmount == 0.2f));
        Assert.Equal("0", store.coinText.text);
        Assert.Equal(0, PlayerPrefs.GetInt(StatsManager.coins));
        // After one buy, each of the four upgrade prices is saved as 1000.
        Assert.Equal(new[] { 1000, 1000, 1000, 1000 }, new[] { "validMagnets", "validShields", "validFires", "validDoubles" }.Select(PlayerPrefs.GetInt));
        Do("_GameManager.CloseUpgrades");
        Assert.True(Game._MainMenu.activeSelf);
    }

    [Fact]
    public void An_upgrade_with_too_few_coins_or_a_full_bar_changes_nothing()
    {
        StatsManager._coins = 499;
        Do("_StoreManagers.BuyShield");
        // At 499 coins the 500 price is not met, so nothing changes.
        Assert.Equal((499, 0f), (StatsManager._coins, _StoreManagers.instance.ShieldBar.fillAmount));
        StatsManager._coins = 100000;
        for (int i = 0; i < 5; i++) Do("_StoreManagers.BuyShield");
        int coins = StatsManager._coins;
        float bar = _StoreManagers.instance.ShieldBar.fillAmount;
        Do("_StoreManagers.BuyShield");
        Assert.Equal((coins, bar), (StatsManager._coins, _StoreManagers.instance.ShieldBar.fillAmount));
        // Five levels cost 500+1000+2000+4000+8000 = 15500 = 500*31, and 5 × 0.2 fills the bar, so
        // the sixth buy is refused.
        Assert.Equal(100000 - 500 * 31, coins);
    }

    [Fact]
    public void The_store_shows_coins_and_gems_and_every_purchase_is_declined_without_credit()
    {
        StatsManager._gems = 7;
        Do("_GameManager.OpenStore");
        Assert.True(Game._Store.activeSelf);
        Assert.Equal(("0", "7"), (InAppPurchases.Instance.coinText.text, InAppPurchases.Instance.haloText.text));
        // Each of the seven purchase commands writes one PaymentDeclined line and credits nothing.
        foreach (string pack in new[] { "RemoveAds", "CoinsPackOne", "CoinsPackTwo", "CoinsPackThree", "GemsPackOne", "GemsPackTwo", "GemsPackThree" })
            Do("InAppPurchases.Purchase" + pack);
        Assert.Equal(7, Count("PaymentDeclined"));
        Assert.Equal((0, 7, 0), (StatsManager._coins, StatsManager._gems, StatsManager._removeAds));
        Do("InAppPurchases.RestorePurchases");
        Assert.Equal(1, Count("Not supported on this platform"));
    }

    [Fact]
    public void A_completed_purchase_credits_its_pack_and_saves_it()
    {
        // The three coin packs add up to 25000 coins and the three gem packs to 170 gems. The
        // "unknown" id credits nothing and does not set remove-ads.
        foreach (string id in new[] { InAppPurchases.SKU_PURCHASE_COINSPACKONE, InAppPurchases.SKU_PURCHASE_COINSPACKTWO, InAppPurchases.SKU_PURCHASE_COINSPACKTHREE,
            InAppPurchases.SKU_PURCHASE_GEMSPACKONE, InAppPurchases.SKU_PURCHASE_GEMSPACKTWO, InAppPurchases.SKU_PURCHASE_GEMSPACKTHREE, "unknown" })
            InAppPurchases.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(id)));
        Assert.Equal((25000, 170, 0), (PlayerPrefs.GetInt(StatsManager.coins), PlayerPrefs.GetInt(StatsManager.gems), StatsManager._removeAds));
        Assert.Equal("25000", InAppPurchases.Instance.coinText.text);
    }

    [Fact]
    public void An_interstitial_shows_at_game_over_restart_home_store_and_exit_but_not_once_ads_are_removed()
    {
        // With ads shown the pass yields six interstitials: game over, restart, the second game
        // over, home, store and exit. With ads removed it yields none, so the total is 6.
        foreach (int removed in new[] { 0, 1 })
        {
            StatsManager._removeAds = removed;
            Die();
            Die("_GameManager.Restart");
            Do("_GameManager.Home", "_GameManager.OpenStoreFromGameOver", "key Escape");
        }
        Assert.Equal(6, Count("ad: interstitial"));
    }

    [Fact]
    public void Sound_and_music_toggles_switch_their_icons_and_silence_effects_and_music()
    {
        var sound = SoundManager.instance;
        Do("SoundManager.SoundToggle", "SoundManager.MusicToggle");
        Assert.Equal((false, true, false, true), (sound.soundOn.activeSelf, sound.soundOff.activeSelf, sound.musicOn.activeSelf, sound.musicOff.activeSelf));
        // With both muted, the coin at 110 still counts but writes no coin or jump sound, and the
        // music stops.
        Do("_GameManager.PlayGame", "wait 1", "swipe up");
        Assert.Equal(1, Score.coin);
        Assert.False(Music.isPlaying);
        Assert.Equal(0, Count("sound: coinSound"));
        Assert.Equal(0, Count("sound: jumpSound"));
        // Turning both back on restores the jump sound and the music.
        Do("SoundManager.SoundToggle", "SoundManager.MusicToggle", "wait 1", "swipe up");
        Assert.True(sound.soundOn.activeSelf && sound.musicOn.activeSelf);
        Assert.Equal(1, Count("sound: jumpSound"));
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void Rate_us_and_more_games_open_the_store_pages()
    {
        // Each command writes one "open:" line with the address of its store page.
        Do("_GameManager.RateUs", "_GameManager.MoreGames");
        Assert.Equal(1, Count("open: https://play.google.com/store/apps/details?id=com.megusgames.runemojirun"));
        Assert.Equal(1, Count("open: https://play.google.com/store/apps/developer?id=Example+Studio"));
    }

    [Fact]
    public void Escape_shows_an_interstitial_and_quits_with_the_saved_data_kept()
    {
        string file = Path.GetTempFileName();
        try
        {
            // Backs PlayerPrefs with a temporary file before Build, so the scene reads and writes
            // that file.
            PlayerPrefs.Open(file);
            Scene.Build();
            StatsManager._coins = 500;
            Do("_StoreManagers.BuyMagnet", "key Escape");
            Assert.True(Engine.quit);
            // Quitting shows the interstitial with scene index 0.
            Assert.Equal(1, Count("ad: interstitial 0"));
            // Reopening the file reloads it from disk, and the doubled magnet price is still
            // there.
            PlayerPrefs.Open(file);
            Assert.Equal(1000, PlayerPrefs.GetInt("validMagnets"));
        }
        finally
        {
            // Opening null detaches the file so later tests do not use it, and only then is it
            // deleted.
            PlayerPrefs.Open(null);
            File.Delete(file);
        }
    }

    [Fact]
    public void Disable_camera_stops_it_following_the_player()
    {
        Do("_GameManager.PlayGame", "wait 0.5", "_GameManager.DisableCamera");
        Vector3 camera = Camera.main.transform.position;
        Do("wait 1");
        // The player runs about 10 units in the second after the camera is disabled and started 8
        // ahead of it, so it is more than 15 ahead.
        Assert.True(Z > camera.z + 15);
        Assert.Equal(camera.z, Camera.main.transform.position.z);
    }

    [Fact]
    public void The_path_colour_keeps_cycling()
    {
        Material path = UnityEngine.Object.FindObjectOfType<PathColor>().Lit;
        Do("wait 1");
        float red = path.color.r;
        Do("wait 1");
        // The red channel falls during the second second, and green rises above zero later in the
        // cycle.
        Assert.True(path.color.r < red);
        Do("wait 10");
        Assert.True(path.color.g > 0);
    }

    [Fact]
    public void Fading_fades_the_loading_screen_out_and_in_and_shows_and_hides_it()
    {
        var group = UnityEngine.Object.FindObjectOfType<FadingScript>().GetComponent<CanvasGroup>();
        // Fading out takes about a second: alpha is near half at 0.5 s and full by 1.1 s, when the
        // group also takes input.
        Do("_GameManager.PlayGame", "FadingScript.DoFadeOut", "wait 0.5");
        Assert.InRange(group.alpha, 0.4f, 0.6f);
        Do("wait 0.6");
        Assert.True(group.alpha >= 1 && group.interactable);
        Do("FadingScript.DoFadeIn", "wait 1.1");
        Assert.True(group.alpha <= 0 && !group.blocksRaycasts);
        // Show and Hide set alpha to 1 and 0 at once, with no fade.
        Do("FadingScript.ShowLoadingScreen");
        Assert.Equal(1, group.alpha);
        Do("FadingScript.Hide");
        Assert.Equal(0, group.alpha);
    }

    [Fact]
    public void Each_hurdle_position_gets_a_random_hurdle_and_each_piece_two_random_pickups()
    {
        // Piece 0 is skipped because it carries the fixed row; every other piece is filled at
        // random.
        Paths[] pieces = PathManager.instance.path.Skip(1).ToArray();
        GameObject[] hurdles = pieces.SelectMany(p => p.GetComponent<Obstacles>().hurdlesPositions).ToArray();
        Assert.All(hurdles, h => Assert.Contains(h.name, new[] { "LowHurdle", "HighHurdle" }));
        Assert.Equal(2, hurdles.Select(h => h.name).Distinct().Count());
        string[] kinds = { "Coin", "DoubleCoin", "Shield", "SpeedUp", "Halo" };
        // Every piece has exactly two pickups at local z 30 or beyond.
        Assert.All(pieces, p => Assert.Equal(2, Enumerable.Range(0, p.transform.childCount).Select(p.transform.GetChild)
            .Count(t => kinds.Contains(t.gameObject.tag) && t.localPosition.z >= 30)));
    }

    [Fact]
    public void The_magnet_spins_and_on_touch_sounds_shows_its_icon_for_2_5_s_and_moves_360_back()
    {
        Transform magnet = UnityEngine.Object.FindObjectOfType<MagnetController>().transform;
        Do("wait 0.5");
        // The magnet spins in the menu before any play.
        Assert.NotEqual(0, magnet.rotation.eulerAngles.y);
        Do("_GameManager.PlayGame");
        Player.transform.position = new Vector3(0, 0.5f, 150);
        Do("wait 0.5");
        Assert.Equal(1, Count("sound: magnetSound"));
        // Touched at z 155, the magnet is moved 360 back to -205.
        Assert.Equal(155 - 360, magnet.position.z);
        GameObject icon = magnet.GetComponent<MagnetController>().image;
        Assert.True(icon.activeSelf);
        // 2.6 s is just past the icon's 2.5 s display time.
        Do("wait 2.6");
        Assert.False(icon.activeSelf);
    }

    [Fact]
    public void The_path_generator_lays_a_chain_adds_a_piece_per_trigger_drops_the_oldest_and_resets()
    {
        Transform chain = UnityEngine.Object.FindObjectOfType<PathGeneration>().transform;
        float[] Ends() => Enumerable.Range(0, chain.childCount).Select(i => chain.GetChild(i).position.z).ToArray();
        // Chain ends lie every 50 units from 100 to 250.
        Assert.Equal(new float[] { 100, 150, 200, 250 }, Ends());
        // By 2.5 s a trigger has added a piece ending at 300, and by 5.5 s the oldest piece,
        // ending at 100, is gone.
        Do("_GameManager.PlayGame", "wait 2.5");
        Assert.Equal(new float[] { 100, 150, 200, 250, 300 }, Ends());
        Do("wait 3");
        Assert.Equal(new float[] { 150, 200, 250, 300 }, Ends());
        Do("PathGeneration.ResetPath");
        Assert.Equal(new float[] { 100, 150, 200, 250 }, Ends());
        var generator = chain.GetComponent<PathGeneration>();
        // With all three lists holding one and the same piece, ResetPath still has to return
        // within 2 s on another thread.
        generator.straightPath = generator.leftTurn = generator.rightTurn = new[] { generator.straightPath[0] };
        Assert.True(Task.Run(() => Do("PathGeneration.ResetPath")).Wait(2000));
    }
}
