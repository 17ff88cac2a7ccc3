/*
 * Drives the game's scene end to end through the Game harness, one xUnit test per player-facing
 * feature. Each test builds a fresh Game in a using block, sets save data or scene objects
 * directly, then feeds Run text commands ("call Class.Method args", "type text", "collide name").
 * It moves through the game with StartRun, EndRun or ToResults and through time with Wait or
 * Until. The using static import lets On, Find, Get, All, Panel, Mgr, Save, State, Distance and
 * Points be read unqualified. Assertions therefore check live scene objects, saved values,
 * g.Screen and g.Log in the order the steps ran.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

// One test per job of JOBS.md, through the example's scene.
public class Jobs
{
    /// <summary>
    /// Counts unlocked bikes and riders over indices 1 to 8 of each, so index 0 is never counted
    /// and the result runs from 0 to 16. With everything unlocked it gives 8 + 8 = 16, the value
    /// the serial-code and debug tests expect; a single purchase or prize gives 1.
    /// </summary>
    static int Unlocked()
    {
        int n = 0;
        for (int i = 1; i < 9; i++) n += (Save.LoadPlayerUnlock(i) ? 1 : 0) + (Save.LoadDriverUnlock(i) ? 1 : 0);
        return n;
    }

    /// <summary>
    /// The title must show at start-up once the server reports version 1, and starting a run must
    /// leave the version-up sub-panel closed.
    /// </summary>
    [Fact]
    public void Job01_ServerVersionOneUnlocksTheTitle()
    {
        using Game g = new Game();
        Assert.Contains("TitlePanel", g.Screen);
        Assert.Contains("new Version is 1", g.Log);
        g.StartRun();
        Assert.Equal(GameState.InGame, State);
        Assert.False(Panel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.VersionUp).IsOpen);
        g.Clean();
    }

    [Fact]
    public void Job02_TitleSubPanelsOpenAndCloseAndOptionsOpenTheirOwn()
    {
        using Game g = new Game();
        TitlePanel title = Panel<TitlePanel>();
        SubPanelBase main = title.GetSubPanel(TitlePanel.SubPanelEmum.Main);
        // Sub-panel ids 1 to 6 are cast straight to SubPanelEmum. Each one opened must hide Main,
        // and closing it must bring Main back before the next id is tried.
        for (int id = 1; id <= 6; id++)
        {
            SubPanelBase sub = title.GetSubPanel((TitlePanel.SubPanelEmum)id);
            g.Run("call TitlePanel.OnPressSubPanelOpenButton " + id);
            Assert.True(sub.IsOpen && sub.gameObject.activeSelf);
            Assert.False(main.IsOpen || main.gameObject.activeSelf);
            // Id 3 opens the options panel, which has sub-panels of its own; its sub-panel 2 is
            // the one whose open state shows as OptionCredit.
            if (id == 3)
            {
                Assert.True(On("OptionMain"));
                g.Run("call OptionSubPanel.OpenSubPanel 2");
                Assert.True(On("OptionCredit"));
                g.Run("call OptionSubPanel.CloseSubPanel 2");
                Assert.False(On("OptionCredit"));
            }
            g.Run("call TitlePanel.OnPressCloseSubPanelButton " + id);
            Assert.False(sub.gameObject.activeSelf);
            Assert.True(main.IsOpen && main.gameObject.activeSelf);
        }
        g.Clean();
    }

    [Fact]
    public void Job03_SerialCodeRefusedThenRegisteredUnlockAllUnlocksEverything()
    {
        using Game g = new Game();
        // Only GIFT-ALL is registered, mapped to the UnLockAll reward, so the first code typed
        // must be refused.
        g.Server.RegisterSerialCode("GIFT-ALL", "UnLockAll");
        // Option 3 and then option sub-panel 1 lead to the serial entry screen, and the typed code
        // is what Send submits.
        g.Run("call TitlePanel.OnPressSubPanelOpenButton 3", "call OptionSubPanel.OpenSubPanel 1", "type WRONG", "call SerialIDSubPanel.OnPressSendButton");
        // The answer arrives asynchronously, so Until polls for the dialog instead of checking
        // right after Send.
        Assert.True(g.Until(() => On("SerialID/Dialog")));
        Assert.Equal("The serial code is not valid", Get<Text>("DialogText").text);
        g.Run("call SerialIDSubPanel.OnPressDialogOKButton", "type GIFT-ALL", "call SerialIDSubPanel.OnPressSendButton");
        Assert.True(g.Until(() => On("SerialID/Dialog")));
        Assert.Equal("The serial code was accepted", Get<Text>("DialogText").text);
        // Accepting UnLockAll must unlock all 8 bikes and 8 riders that Unlocked counts.
        Assert.Equal(16, Unlocked());
        g.Run("call SerialIDSubPanel.OnPressDialogOKButton");
        // The last OK must close the serial screen as well as its dialog, leaving the options main
        // view showing.
        Assert.False(On("SerialID"));
        Assert.True(On("OptionMain"));
        g.Clean();
    }

    /// <summary>
    /// Runs once with recording on and once off; the recording log line must appear exactly when
    /// the saved flag is true.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Job04_TapOnTitleStartsRunWithSavedBikeRiderAndScores(bool record)
    {
        using Game g = new Game();
        // All saved values are written before StartRun, so the run must read them. The best score
        // shows with three decimals (12.5 as 12.500). Last-used player 3 and human 4 must spawn as
        // a bike named Racer… carrying a rider named Idol….
        Save.SaveEveryplayAutoRecord(record);
        Save.SaveBestScore(12.5f);
        Save.SaveLovePoint(300);
        Save.SaveLastUsedPlayer(3);
        Save.SaveLastUsedHuman(4);
        g.StartRun();
        Assert.Equal(GameState.InGame, State);
        Assert.Equal(record, g.Log.Contains("Everyplay.StartRecording"));
        string screen = g.Screen;
        Assert.DoesNotContain("TitlePanel", screen);
        Assert.Contains("BestScore: 12.500", screen);
        Assert.Contains("LovePoint: 300", screen);
        Player bike = Mgr<PlayerMgr>().GetPlayer();
        Assert.StartsWith("Racer", bike.name);
        Assert.StartsWith("Idol", bike.GetComponentInChildren<PlayerHuman>().name);
        g.Clean();
    }

    [Fact]
    public void Job05_DriveButtonsSteerSlideAndSpeedUpToMax()
    {
        using Game g = new Game();
        g.StartRun();
        Player bike = Mgr<PlayerMgr>().GetPlayer();
        ParticleSystem smoke = bike.GetComponentInChildren<ParticleSystem>();
        // At the start only the near wood box and sign are active, and none of the far props.
        Assert.True(On("WoodBoxNear") && On("SignNear"));
        Assert.False(On("WoodBoxFar") || On("BarrelFar") || On("SignFar"));
        // Euler angles read back in 0 to 360, so half a second of left steer must show as a yaw
        // just under 360 (300 to 359). A second of right steer from there must swing past 0 into 1
        // to 60.
        g.Run("call GamePanel.LeftButtonDown");
        g.Wait(0.5f);
        Assert.InRange(bike.transform.eulerAngles.y, 300f, 359f);
        g.Run("call GamePanel.LeftButtonUp", "call GamePanel.RightButtonDown");
        g.Wait(1f);
        Assert.InRange(bike.transform.eulerAngles.y, 1f, 60f);
        // Drift must start the bike's particle system within 0.2 s, and releasing it must stop it
        // again.
        g.Run("call GamePanel.RightButtonUp", "call GamePanel.DriftButtonDown");
        g.Wait(0.2f);
        Assert.True(smoke.isPlaying);
        g.Run("call GamePanel.DriftButtonUp");
        // After 2.5 s more, the speed must settle near 22 (21.8 to 22.01) and the needle's z angle
        // must lie between 268 and 276, with more than 30 m covered.
        g.Wait(2.5f);
        Assert.False(smoke.isPlaying);
        Assert.InRange(bike.GetPlayerSpeed(), 21.8f, 22.01f);
        Assert.InRange(Find("SpeedNeedle").transform.localEulerAngles.z, 268f, 276f);
        Assert.True(Distance > 30);
        Assert.DoesNotContain("Distance: 0.000", g.Screen);
        // A run must hold exactly 2 humans and 1 enemy car.
        Assert.Equal(2, All<Human>().Length);
        Assert.Single(All<EnemyCar>());
        g.Clean();
    }

    [Fact]
    public void Job06_PauseStopsTimeAndResumeCountsDown()
    {
        using Game g = new Game();
        // Pausing before any run has started must leave the time scale at 1.
        Panel<GamePanel>().OnPressPauseButton();
        Assert.Equal(1f, Time.timeScale);
        g.StartRun();
        // Once paused, the time scale is 0 and the distance must not change over 0.3 s of waiting.
        g.Run("call GamePanel.OnPressPauseButton");
        float distance = Distance;
        g.Wait(0.3f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(distance, Distance);
        Assert.True(On("PauseParent"));
        // Resume starts a countdown at Count3, and 1.2 s later Count2 must show. The time scale
        // must be back at 1 within Until's limit of 3, with the pause panel gone and the distance
        // growing again.
        g.Run("call PauseSubPanel.OnPressResumeButton");
        Assert.True(On("Count3") && !On("PauseParent"));
        g.Wait(1.2f);
        Assert.True(On("Count2") && !On("Count3"));
        Assert.True(g.Until(() => Time.timeScale == 1f, 3));
        Assert.False(On("PauseSubPanel"));
        g.Wait(0.2f);
        Assert.True(Distance > distance);
        g.Clean();
    }

    [Fact]
    public void Job07_RetryFromGamePanelStartsAFreshRun()
    {
        using Game g = new Game();
        g.StartRun();
        // The wood box is pushed at 5 units per second along z so that it has left its start
        // before the retry.
        Rigidbody box = Get<Rigidbody>("WoodBoxNear");
        Vector3 home = box.transform.position;
        box.velocity = Vector3.forward * 5;
        g.Wait(0.5f);
        Player bike = Mgr<PlayerMgr>().GetPlayer();
        Human[] humans = All<Human>();
        EnemyCar[] cars = All<EnemyCar>();
        Assert.NotEqual(home, box.transform.position);
        // Retry must put the box back with zero velocity and replace the bike, humans and cars.
        // The references taken before must all compare equal to null while a new bike and 2 humans
        // exist. The distance must restart near 0 and the state stay InGame.
        g.Run("call GamePanel.OnPressRetryButton");
        g.Wait(0.05f);
        Assert.Equal(home, box.transform.position);
        Assert.Equal(Vector3.zero, box.velocity);
        Assert.True(bike == null && humans.All(h => h == null) && cars.All(c => c == null));
        Assert.NotNull(Mgr<PlayerMgr>().GetPlayer());
        Assert.Equal(2, All<Human>().Length);
        Assert.InRange(Distance, 0f, 0.2f);
        Assert.Equal(GameState.InGame, State);
        g.Clean();
    }

    [Fact]
    public void Job08_EndOfRunShowsShotAndSavesPointsBestAndPlayCount()
    {
        using Game g = new Game();
        Save.SaveLovePoint(100);
        g.StartRun();
        g.Run("call DebugPanel.OnPressMove1000m");
        g.Wait(0.1f);
        g.EndRun(0.5f);
        float distance = Distance;
        // Points start at 100 so the award can be checked: one point per whole 10 m is added,
        // truncated, e.g. 1003.7 m gives 100 + 100 = 200.
        int points = 100 + (int)(distance / 10);
        Assert.True(distance > 1000);
        Assert.Equal(GameState.Result, State);
        Assert.Equal(points, Points);
        Assert.Contains("LovePoint: " + points, g.Screen);
        // The run's distance must be stored as the best score and the play count must be 1. The
        // end screenshot must be written to the default path and shown in the ScreenShot image,
        // and recording stopped.
        Assert.Equal(distance, Save.LoadBestScore());
        Assert.Equal(1, Save.LoadPlayCount());
        Assert.True(File.Exists(Mgr<ScreenShotMgr>().GetDefaultTexturePath()));
        Assert.NotNull(Get<RawImage>("ScreenShot").texture);
        Assert.Contains("Everyplay.StopRecording", g.Log);
        g.Clean();
    }

    [Fact]
    public void Job09_ResultDirectionsPlayGarekiAchieveBestScoreAndPayAchievements()
    {
        using Game g = new Game();
        g.StartRun();
        g.Run("call DebugPanel.OnPressMove1000m");
        g.Wait(0.1f);
        g.EndRun(0.2f);
        int points = Points;
        // The result directions play in the order Gareki, Achieve, BestScore, and each press and
        // animation callback is fired by hand to step between them.
        Assert.True(On("GarekiDirection") && !On("AchieveDirection"));
        // Two presses plus the fade-out callback are needed to leave the Gareki direction.
        g.Run("call ResultDirection.OnPressResultDirection", "call ResultDirection.OnPressResultDirection", "call AnimEventTrigger.OnFadeOutComplete");
        g.Wait(0.05f);
        Assert.True(On("AchieveDirection") && !On("GarekiDirection"));
        g.Run("call AnimEventTrigger.OnEndFadeInComplete");
        // After the fade-in, the first achievement shown must already have paid 100 points, and
        // 1.4 s later the next one must be showing.
        Assert.Equal("Drove 100 m in one run", Find("AchievePos").GetComponentInChildren<Text>().text);
        Assert.Equal(points + 100, Points);
        g.Wait(1.4f);
        Assert.Equal("Drove 500 m in one run", Find("AchievePos").GetComponentInChildren<Text>().text);
        g.Run("call ResultDirection.OnPressResultDirection", "call AnimEventTrigger.OnFadeOutComplete");
        // Finishing the achievements must have added 1000 points in all, (10 + 30 + 50 + 10) × 10,
        // which includes the 100 checked earlier.
        Assert.Equal(points + (10 + 30 + 50 + 10) * 10, Points);
        g.Wait(0.05f);
        Assert.True(On("BestScoreDirection") && !On("AchieveDirection"));
        // After the best-score direction ends, the whole result direction closes and the result
        // panel's main view is left open.
        g.Run("call AnimEventTrigger.OnEndFadeInComplete", "call ResultDirection.OnPressResultDirection", "call AnimEventTrigger.OnFadeOutComplete");
        Assert.False(On("ResultDirection"));
        Assert.True(On("ResultPanel/Main"));
        g.Clean();
    }

    [Fact]
    public void Job10_ReviewPromptAtFifthPlayOpensStoreAndNeverAsksAgain()
    {
        using Game g = new Game();
        // Four play counts are saved first, so the run finished by ToResults is the fifth. That
        // run must show the review prompt instead of the result directions.
        for (int i = 0; i < 4; i++) Save.CountUpAndSavePlayCount();
        g.ToResults();
        Assert.True(On("Review"));
        Assert.False(On("ResultDirection"));
        // Accepting must open the store page, save the Reviewed state and close the prompt, with
        // the best-score direction following 0.1 s later.
        string log = g.LogAfter(() => g.Run("call ReviewSubPanel.OnPressDoReview"));
        Assert.Contains("Application.OpenURL market://details?id=com.example.drivegame", log);
        Assert.Equal(SaveMgr.ReviewState.Reviewed, Save.LoadReviewState());
        Assert.False(On("Review"));
        g.Wait(0.1f);
        Assert.True(On("BestScoreDirection"));
        g.Clean();
    }

    [Fact]
    public void Job11_FreeGiftCountsDownThenPlaysDirectionAndGives200()
    {
        using Game g = new Game();
        g.ToResults();
        // Before unlocking, the countdown's minutes must read 14, 29 or 59, one below a 15, 30 or
        // 60 minute wait that has already begun, and the button must say it can't be pressed.
        Assert.Matches(@"\[Next free gift in (14|29|59):\d\d\] \(can't press\)", g.Screen);
        g.Run("call DebugPanel.OnPressUnlockFreeGiftButton");
        g.Wait(0.05f);
        Assert.Equal("Get a free gift", Get<Text>("FreeGiftButton/Text").text);
        Assert.True(Get<Button>("FreeGiftButton").interactable);
        int points = Points;
        g.Run("call ResultPanel.OnPressFreeGift");
        // The next gift time is saved as DateTime ticks in a string. Rounded to whole minutes from
        // now it must be 15, 30 or 60; e.g. 29.98 minutes rounds to 30.
        double minutes = (new DateTime(long.Parse(Save.LoadNextFreeGiftTime())) - DateTime.Now).TotalMinutes;
        Assert.Contains(Math.Round(minutes), new double[] { 15, 30, 60 });
        // Pressing must open the normal box, not the gold one, and hide the result panel's main
        // view.
        Assert.True(On("GatyaSubPanel") && On("NormalBox") && !On("GoldBox") && !On("ResultPanel/Main"));
        // Once opened, gift items must appear within 1.6 s with the animator's State at 1. Closing
        // must pay 200 points and return to the main view, and the items must be gone 0.05 s
        // later.
        g.OpenBox();
        g.Wait(1.6f);
        Assert.NotEmpty(All<FreeGiftItem>());
        Assert.Equal(1, Get<Animator>("GatyaUI").GetInteger("State"));
        g.CloseBox();
        Assert.Equal(points + 200, Points);
        Assert.True(On("ResultPanel/Main") && !On("GatyaSubPanel"));
        g.Wait(0.05f);
        Assert.Empty(All<FreeGiftItem>());
        g.Clean();
    }

    [Fact]
    public void Job12_MovieGiftWatchedGives200()
    {
        using Game g = new Game();
        g.ToResults();
        // The movie gift is visible from the start. After the debug unlock, a watched ad must log
        // as finished, add 200 points and leave the button not interactable.
        Assert.True(On("MovieGift"));
        g.Run("call DebugPanel.OnPressUnLockMovieGiftButton");
        int points = Points;
        string log = g.LogAfter(() => g.Run("call ResultPanel.OnPressMovieGiftButton"));
        Assert.Contains("Advertisement.Show(rewardedVideo) Finished", log);
        Assert.Equal(points + 200, Points);
        Assert.False(Get<Button>("MovieGiftButton").interactable);
        g.Clean();
    }

    [Fact]
    public void Job13_PrizeBoxPays1000AndUnlocksAndShowsABikeOrRider()
    {
        using Game g = new Game();
        // 1500 points are saved so the prize box is affordable; its price of 1000 must leave
        // exactly 500.
        Save.SaveLovePoint(1500);
        g.ToResults();
        Assert.True(Get<Button>("GatyaButton").interactable);
        g.Run("call ResultPanel.OnPressGatya");
        Assert.Equal(500, Points);
        // Exactly one bike or rider must be unlocked, and the gold box shown rather than the
        // normal one.
        Assert.Equal(1, Unlocked());
        Assert.True(On("GoldBox") && !On("NormalBox"));
        g.OpenBox();
        g.Wait(0.9f);
        Vector3 shown = Find("BikeSpawnPos").transform.position;
        bool bike = All<Player>().Any(p => p.transform.position == shown);
        bool rider = All<PlayerHuman>().Any(h => h.transform.position == Find("ChairSpawnPos").transform.position);
        // After 0.9 s exactly one of the two must be on display, a bike at BikeSpawnPos or a rider
        // at ChairSpawnPos, never both, hence the exclusive or.
        Assert.True(bike ^ rider);
        g.Wait(0.7f);
        g.CloseBox();
        Assert.True(On("ResultPanel/Main"));
        // Closing the box must pay nothing further, so the points stay at 500.
        Assert.Equal(500, Points);
        g.Clean();
    }

    [Fact]
    public void Job14_ShareTextVideoAndBackToTitleFlushesSave()
    {
        using Game g = new Game();
        g.ToResults(0.5f);
        // The distance is formatted with two decimals as the share text prints it, e.g. 123.456
        // becomes 123.46.
        string distance = Distance.ToString("0.00");
        string log = g.LogAfter(() => g.Run("call ResultPanel.OnPressShareSNS", "call ResultPanel.OnPressShareVideoButton"));
        // The text share must carry the run's message, an empty url and the screenshot path, while
        // the video share opens the sharing modal.
        Assert.Contains("SocialConnector.Share text: I drove " + distance + " m, can you beat it? http://google.com/ url:  image: " + Mgr<ScreenShotMgr>().GetDefaultTexturePath(), log);
        Assert.Contains("Everyplay.ShowSharingModal", log);
        // Back to title must change the state, show the title panel and flush the save, so
        // savefile.txt under persistentDataPath already holds PlayCount=1.
        g.Run("call ResultPanel.OnPressBackTitle");
        Assert.Equal(GameState.Title, State);
        Assert.Contains("TitlePanel", g.Screen);
        Assert.Contains("PlayCount=1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "savefile.txt")));
        g.Clean();
    }

    [Fact]
    public void Job15_WoodBoxCountsOncePerBoxAndCountsLastAcrossSessions()
    {
        using Game g = new Game();
        // The achievements button must open the platform achievements UI.
        Assert.Contains("Social.ShowAchievementsUI", g.LogAfter(() => g.Run("call TitlePanel.OnPressAchieveButton")));
        g.StartRun();
        // The first wood-box hit must report achievement_01 at 100 and list ACHIEVE_WOODBOX_1 as
        // unlocked.
        g.Run("collide StageObject_WoodBox");
        Assert.Contains("Social.ReportProgress achievement_01 100", g.Log);
        Assert.Contains(Mgr<AchieveMgr>().GetCurrentUnlockAchieve(), a => a.nameKey == "ACHIEVE_WOODBOX_1");
        g.Wait(0.5f);
        // A second hit in the same run must not raise the counter, which stays at 1.
        g.Run("collide StageObject_WoodBox");
        g.EndRun();
        Assert.Equal(1, Save.LoadAchieveData("WOODBOX_PUNCH_CNT"));
        // The count is flushed and the game reloaded; one hit in a new run must then take it to 2,
        // so it lasts across sessions.
        Save.FlushSave();
        g.Reload();
        g.StartRun();
        g.Run("collide StageObject_WoodBox");
        g.EndRun();
        Assert.Equal(2, Save.LoadAchieveData("WOODBOX_PUNCH_CNT"));
        g.Clean();
    }

    [Fact]
    public void Job16_SettingsKeptAfterFlushAndClearedByReset()
    {
        using Game g = new Game();
        // No FlushSave precedes the first Reload, so mute, Japanese, 42 points, last player 2 and
        // driver 5 must survive a run start and reload without one.
        Mgr<SoundEffectMgr>().SetMute(true);
        Mgr<LocalizeMgr>().SetLanguageType(LanguageType.Japanese);
        Save.SaveLovePoint(42);
        Save.SaveLastUsedPlayer(2);
        Mgr<PlayerMgr>().SetDriverUnlock(5);
        g.StartRun();
        g.Reload();
        Assert.True(Mgr<SoundEffectMgr>().GetIsMute());
        Assert.Equal("無料ギフトをもらう", Get<Text>("LanguageSample").text);
        Assert.Equal(42, Points);
        Assert.Equal(2, Save.LoadLastUsedPlayer());
        Assert.True(Save.LoadDriverUnlock(5));
        // Deleting the save and flushing must bring everything back to its default after the
        // reload: sound on, the English label, 0 points and driver 5 locked.
        g.Run("call DebugPanel.OnPressDelSaveButton");
        Save.FlushSave();
        g.Reload();
        Assert.False(Mgr<SoundEffectMgr>().GetIsMute());
        Assert.Equal("Get a free gift", Get<Text>("LanguageSample").text);
        Assert.Equal(0, Points);
        Assert.False(Save.LoadDriverUnlock(5));
        g.Clean();
    }

    [Fact]
    public void Job17_ParamsFromCsvLevelsCardLightsAndDecideButton()
    {
        using Game g = new Game();
        PlayerParamMgr m = Mgr<PlayerParamMgr>();
        // The CSV must give 9 bikes and 9 riders, and the bikes' speed levels must include both 1
        // and 5.
        Assert.Equal(9, m.GetPlayerParamCount());
        Assert.Equal(9, m.GetHumanParamCount());
        Assert.Equal("Basic Bike", m.GetPlayerParam(0).name);
        Assert.Equal("driver09", m.GetHumanParam(8).purchaseProductID);
        int[] speeds = Enumerable.Range(0, 9).Select(i => m.GetPlayerLevelInfo(i).SpeedLevel).ToArray();
        Assert.Contains(1, speeds);
        Assert.Contains(5, speeds);
        g.Run("call TitlePanel.OnPressSubPanelOpenButton 4");
        g.Wait(0.05f);
        LevelInfo level = m.GetHumanLevelInfo(3);
        Sprite locked = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0, 0));
        // The rider card is filled by hand so its lights can be counted, one image per level. E.g.
        // Param2 = 5 gives 5 handling lights and Param3 = 0 gives none.
        Get<PlayerParamItem>("RiderCard").SetInfo(new PlayerParamInfo { Name = m.GetHumanParam(3).name, LockedSprite = locked, Locked = true, Param1 = level.SpeedLevel, Param2 = 5, Param3 = 0 });
        Assert.Equal("Grandpa", Get<Text>("RiderCard/Name").text);
        Assert.Same(locked, Get<Image>("RiderCard/Thumbnail").sprite);
        Assert.Equal(level.SpeedLevel, Find("RiderCard/SpeedLight").GetComponentsInChildren<Image>().Length);
        Assert.Equal(5, Find("RiderCard/HandlingLight").GetComponentsInChildren<Image>().Length);
        Assert.Empty(Find("RiderCard/RidingLight").GetComponentsInChildren<Image>());
        PlayerDecideButton decide = Get<PlayerDecideButton>("DecideButton");
        // A fresh decide button starts Unlocked.
        Assert.Equal(DecideButtonState.Unlocked, decide.state);
        string[] shown = { "PriceText", "LockedText", "Selectable", "Decided" };
        // States 0 to 3 map in order to PriceText, LockedText, Selectable and Decided.
        // Assert.Single fails unless exactly one of the four children is active, and that child
        // must be the state's own.
        for (int s = 0; s < 4; s++)
        {
            decide.SetButtonState((DecideButtonState)s);
            Assert.Equal(shown[s], Assert.Single(shown, n => On("DecideButton/" + n)));
        }
        g.Clean();
    }

    [Fact]
    public void Job18_StoreListsProductsAndOnlyAPaidPurchaseUnlocks()
    {
        using Game g = new Game();
        // The store must start up and query its inventory at launch, with bike02 and bike03 first.
        Assert.Contains("GoogleIAB.init", g.Log);
        Assert.Contains("GoogleIAB.queryInventory(bike02, bike03,", g.Log);
        PurchaseMgr store = Mgr<PurchaseMgr>();
        Assert.Equal("$0.99", store.GetProductInfo("bike03").price);
        // A purchase before the product is marked as paid must not unlock anything. After marking,
        // the same purchase must unlock bike index 2 and nothing else.
        store.PurchaseProduct("bike03");
        Assert.False(Save.LoadPlayerUnlock(2));
        GoogleIAB.MarkPaidForTest("bike03");
        store.PurchaseProduct("bike03");
        Assert.True(Save.LoadPlayerUnlock(2));
        Assert.Equal(1, Unlocked());
        g.Clean();
    }

    [Fact]
    public void Job19_LanguageSwitchRefreshesLabelsAndIsSaved()
    {
        using Game g = new Game();
        Text label = Get<Text>("LanguageSample");
        Assert.Equal("Get a free gift", label.text);
        // Option 0 selects Japanese, and the choice is saved as the enum's integer.
        g.Run("call DebugPanel.OnPressSetLanguage 0");
        Assert.Equal("無料ギフトをもらう", label.text);
        Assert.Equal((int)LanguageType.Japanese, Save.LoadLanguageType());
        // The switch back to option 1 happens while the label is inactive, so the label must still
        // show the new language once it is active again.
        label.gameObject.SetActive(false);
        g.Run("call DebugPanel.OnPressSetLanguage 1");
        label.gameObject.SetActive(true);
        Assert.Equal("Get a free gift", label.text);
        g.Clean();
    }

    [Fact]
    public void Job20_SoundsPlayMuteIsSavedAnd3DAndGainLoopPlay()
    {
        using Game g = new Game();
        // A button press plays se_button once; after mute, closing must play no one-shot and the
        // mute must be saved.
        Assert.Contains("AudioSource.PlayOneShot se_button", g.LogAfter(() => g.Run("call TitlePanel.OnPressSubPanelOpenButton 2")));
        Mgr<SoundEffectMgr>().SetMute(true);
        g.Wait(0.1f);
        Assert.DoesNotContain("PlayOneShot", g.LogAfter(() => g.Run("call TitlePanel.OnPressCloseSubPanelButton 2")));
        Assert.True(Save.LoadMuteSE());
        Mgr<SoundEffectMgr>().SetMute(false);
        g.StartRun();
        // Unmuted again, a barrel hit plays its 3D sound. On the results, adding points starts the
        // lovepoint_gain loop, which the video share stops.
        Assert.Contains("AudioSource.PlayOneShot se3d_barrelhit", g.LogAfter(() => g.Run("collide StageObject_Barrel")));
        g.EndRun(1.1f);
        Assert.Contains("AudioSource.Play lovepoint_gain", g.LogAfter(() => g.Run("call DebugPanel.OnPressAddLP500")));
        Assert.Contains("AudioSource.Stop lovepoint_gain", g.LogAfter(() => g.Run("call ResultPanel.OnPressShareVideoButton")));
        g.Clean();
    }

    [Fact]
    public void Job21_PooledEffectsGoBackAfterTheirLifetime()
    {
        using Game g = new Game();
        // A hit effect taken from the pool must stay active at 0.8 s and be inactive by 1.1 s. The
        // next Set must then hand out that same instance.
        HitEffect hit = Mgr<EffectMgr>().Set<HitEffect>(Vector3.one, Quaternion.identity);
        hit.Init();
        g.Wait(0.8f);
        Assert.True(hit.gameObject.activeSelf);
        g.Wait(0.3f);
        Assert.False(hit.gameObject.activeSelf);
        Assert.Same(hit, Mgr<EffectMgr>().Set<HitEffect>(Vector3.zero, Quaternion.identity));
        GameObject bomb = new GameObject("Bomb", typeof(ParticleSystem), typeof(ParticleSystemEffect));
        // A lifetime of 0.3 s lets the effect stop its particles and deactivate itself within the
        // 0.4 s waited.
        bomb.GetComponent<ParticleSystem>().startLifetime = 0.3f;
        bomb.GetComponent<ParticleSystemEffect>().Init();
        Assert.True(bomb.GetComponent<ParticleSystem>().isPlaying);
        g.Wait(0.4f);
        Assert.False(bomb.activeSelf || bomb.GetComponent<ParticleSystem>().isPlaying);
        g.Clean();
    }

    [Fact]
    public void Job22_DebugPanelButtonsDoWhatTheySay()
    {
        using Game g = new Game();
        // Each debug button is pressed in turn and checked against what it should change.
        g.Run("call DebugPanel.OnPressShowButton");
        Assert.True(On("DebugParent"));
        g.Run("call DebugPanel.OnPressUnlockBikeAndDriverk");
        Assert.Equal(16, Unlocked());
        g.StartRun();
        g.Run("call DebugPanel.OnPressMove1000m");
        Assert.True(Mgr<PlayerMgr>().GetPlayer().transform.position.z > 1000);
        g.Run("call DebugPanel.OnPressDead");
        // After Dead the bike must be back at (0, 3, 0).
        Assert.Equal(Vector3.up * 3, Mgr<PlayerMgr>().GetPlayer().transform.position);
        g.EndRun(1.1f);
        int points = Points;
        // 500 added points plus 200 from the movie gift must make 700 in all.
        g.Run("call DebugPanel.OnPressAddLP500", "call DebugPanel.OnPressUnLockMovieGiftButton");
        Assert.Equal(points + 500, Points);
        Assert.True(Get<Button>("MovieGiftButton").interactable);
        g.Run("call DebugPanel.OnPressMovieGiftButton", "call DebugPanel.OnPressUnlockFreeGiftButton");
        Assert.Equal(points + 700, Points);
        g.Wait(0.05f);
        Assert.True(Get<Button>("FreeGiftButton").interactable);
        g.Run("call DebugPanel.OnPressFreeGiftButton");
        Assert.True(On("GatyaSubPanel"));
        // Deleting the save must zero the points, and Hide must leave the debug panel inactive.
        g.Run("call DebugPanel.OnPressDelSaveButton", "call DebugPanel.OnPressHideButton");
        Assert.Equal(0, Points);
        Assert.False(On("DebugPanel"));
        g.Clean();
    }

    [Fact]
    public void Job23_WebRequestGetsTheServerFile()
    {
        using Game g = new Game();
        string text = null;
        // The request stub ignores the URL's host, so only its path reaches the test server. The
        // server must answer 1, the version the title test relies on.
        NKWWW www = new NKWWW("http://203.0.113.10/RnD/DSS/AndroidVersion", Mgr<UtilityMgr>());
        www.Request(w => text = w.text);
        // The callback fires asynchronously, so Until polls until the text is set.
        Assert.True(g.Until(() => text != null));
        Assert.Equal("1", text);
        g.Clean();
    }

    [Fact]
    public void Job24_PushAndAnalyticsStartAtLaunch()
    {
        using Game g = new Game();
        // Each launch-time call must already be in the log once the Game is built.
        foreach (string line in new[] { "GrowthPush.Initialize(", "GrowthPush.TrackEvent(Launch)", "GrowthPush.SetDeviceTags", "GrowthPush.ClearBadge", "UnityAnalytics.StartSDK(" })
            Assert.Contains(line, g.Log);
        g.Clean();
    }

    [Fact]
    public void Job25_MinimapFollowsTheBikeTurningWithHeadingOnly()
    {
        using Game g = new Game();
        g.StartRun();
        g.Run("call GamePanel.RightButtonDown");
        g.Wait(1f);
        g.Run("call GamePanel.RightButtonUp");
        Player bike = Mgr<PlayerMgr>().GetPlayer();
        // A tilted pose (pitch 20, yaw 90, roll 10) is set after the turn, and 0.7 s later the
        // minimap must be within 1.5 of the bike with a yaw of 85 to 95. Pitch and roll must be
        // under 0.01; since angles read back in 0 to 360, only a tiny positive value passes.
        bike.transform.rotation = Quaternion.Euler(20, 90, 10);
        g.Wait(0.7f);
        Transform map = All<MinimapCamera>()[0].transform;
        Assert.True(Vector3.Distance(map.position, bike.transform.position) < 1.5f);
        Assert.InRange(map.eulerAngles.y, 85f, 95f);
        Assert.True(map.eulerAngles.x < 0.01f && map.eulerAngles.z < 0.01f);
        g.Clean();
    }

    [Fact]
    public void Job26_DroneFansSpinGuardTiltsAndScooterWheelsTurn()
    {
        using Game g = new Game();
        Save.SaveLastUsedPlayer(2);
        g.StartRun();
        Player drone = Mgr<PlayerMgr>().GetPlayer();
        // Last player 2 spawns a DronePlayer. After 1 s both fans must have spun, both guards must
        // be tilted 5 to 30 degrees and the front wheel turned.
        Assert.IsType<DronePlayer>(drone);
        g.Wait(1f);
        Assert.NotEqual(0f, Find("FanFront", drone.gameObject).transform.localEulerAngles.y);
        Assert.NotEqual(0f, Find("FanLeft", drone.gameObject).transform.localEulerAngles.y);
        Assert.InRange(Find("RearFanGuard", drone.gameObject).transform.localEulerAngles.x, 5f, 30f);
        Assert.InRange(Find("FanGuard", drone.gameObject).transform.localEulerAngles.x, 5f, 30f);
        Assert.NotEqual(Quaternion.identity, Find("FrontWheel", drone.gameObject).transform.localRotation);
        // Saving player 1 before the retry means the retry must read the saved choice again and
        // spawn a DioPlayer, whose rear wheel must turn within 0.05 s.
        Save.SaveLastUsedPlayer(1);
        g.Run("call GamePanel.OnPressRetryButton");
        Player scooter = Mgr<PlayerMgr>().GetPlayer();
        Assert.IsType<DioPlayer>(scooter);
        g.Wait(0.05f);
        Assert.NotEqual(Quaternion.identity, Find("RearWheel", scooter.gameObject).transform.localRotation);
        g.Clean();
    }

    [Fact]
    public void Job27_StoreVideoAndSnsLinks()
    {
        using Game g = new Game();
        // The three link calls must open the store page and the video user page and log the pair
        // of share URLs. The host used by the web request test must never appear in the log.
        string log = g.LogAfter(() => g.Run("call UtilityMgr.NavigateReviewPage", "call UtilityMgr.NavigateEveryplayPage", "call UtilityMgr.GetSNSURL"));
        Assert.Contains("Application.OpenURL market://details?id=com.example.drivegame", log);
        Assert.Contains("Application.OpenURL " + EveryPlayMgr.UserPageURL, log);
        Assert.Contains("UtilityMgr.GetSNSURL = market://details?id=com.example.drivegame https://apps.example/app/id000000000", log);
        Assert.DoesNotContain("203.0.113.10", g.Log);
        g.Clean();
    }

    [Fact]
    public void Job28_BackToTitleResetsStage()
    {
        using Game g = new Game();
        g.StartRun();
        // The near barrel is pushed and the near sign lifted by 5 so that a reset can be seen.
        Rigidbody barrel = Get<Rigidbody>("BarrelNear");
        Vector3 home = barrel.transform.position;
        barrel.velocity = Vector3.right * 3;
        Transform sign = Find("SignNear").transform;
        Vector3 signHome = sign.position;
        sign.position += Vector3.up * 5;
        Human[] humans = All<Human>();
        g.ToResults();
        // Back to title must return both to their start and leave the barrel asleep. The run's
        // humans must compare equal to null, and the title stage must hold 3 humans and 2 cars,
        // unlike the 2 and 1 of a run.
        g.Run("call ResultPanel.OnPressBackTitle");
        g.Wait(0.05f);
        Assert.Equal(home, barrel.transform.position);
        Assert.True(barrel.IsSleeping());
        Assert.Equal(signHome, sign.position);
        Assert.All(humans, h => Assert.True(h == null));
        Assert.Equal(3, All<Human>().Length);
        Assert.Equal(2, All<EnemyCar>().Length);
        g.Clean();
    }

    [Fact]
    public void Job29_GiftPiecesFlyUpAndSpinAndFilterBlocksRaycasts()
    {
        using Game g = new Game();
        // Before any results, the filter must report the screen centre (640, 360) as not a valid
        // raycast location.
        Assert.False(Get<CanvasRaycastFilter>("LovePointAnimParent").IsRaycastLocationValid(new Vector2(640, 360), null));
        g.ToResults();
        g.Run("call DebugPanel.OnPressUnlockFreeGiftButton");
        g.Wait(0.05f);
        g.Run("call ResultPanel.OnPressFreeGift");
        g.OpenBox();
        g.Wait(0.9f);
        // The opened gift must have 5 rigid pieces, moving upward on average and each one
        // spinning.
        Rigidbody[] pieces = All<FreeGiftItem>()[0].GetComponentsInChildren<Rigidbody>();
        Assert.Equal(5, pieces.Length);
        Assert.True(pieces.Average(p => p.velocity.y) > 0);
        Assert.All(pieces, p => Assert.True(p.angularVelocity.magnitude > 0));
        g.Clean();
    }

    [Fact]
    public void Job30_SavedScreenshotLoadsAndMissingFileLogsError()
    {
        using Game g = new Game();
        g.StartRun();
        g.EndRun(0.2f);
        ScreenShotMgr shots = Mgr<ScreenShotMgr>();
        // The end-of-run screenshot saved to disk must load back as 1280 by 720.
        Texture2D texture = shots.GetTexture(shots.GetDefaultTexturePath());
        Assert.Equal(1280, texture.width);
        Assert.Equal(720, texture.height);
        // A missing file must give null and log the error with its path, matched word for word.
        Assert.Null(shots.GetTexture(Path.Combine(g.Dir, "none.png")));
        Assert.Contains("Error: Cannnot find TextureFile : " + Path.Combine(g.Dir, "none.png"), g.Log);
    }
}
