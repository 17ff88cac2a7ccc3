/*
 * xUnit tests that drive the game through the static helpers of Game, the in-process harness:
 * building a Game loads the game, Run sends text commands such as "call Panel.Method", Wait and
 * Until advance time, and LogAfter captures the log written during an action. Most tests create a
 * Game in a using block, so its state is torn down per test; the CSV, parameter and save-file
 * tests instead call the classes directly. Tests that change process-wide state (current culture,
 * an environment variable, listeners on g.Port) restore or close it before returning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

// The rules, branches and error paths that the jobs rest on.
public class Rules
{
    /// <summary>
    /// A version other than the store one opens the VersionUp sub panel at load; Yes must log an
    /// OpenURL call and close the panel, and No must close it without opening any URL.
    /// </summary>
    [Fact]
    public void Version_OtherVersionOpensVersionUpWhoseYesOpensStoreAndNoCloses()
    {
        using Game g = new Game(version: "2");
        SubPanelBase up = Panel<TitlePanel>().GetSubPanel(TitlePanel.SubPanelEmum.VersionUp);
        Assert.True(up.IsOpen && up.gameObject.activeSelf);
        Assert.Contains("Application.OpenURL market://", g.LogAfter(() => g.Run("call VersionUpSubPanel.OnPressYES")));
        Assert.False(up.gameObject.activeSelf);
        Assert.True(On("TitlePanel/Main"));
        // Opens sub panel 6 from the title before pressing No, so the No path is exercised
        // separately from the Yes path.
        g.Run("call TitlePanel.OnPressSubPanelOpenButton 6");
        Assert.DoesNotContain("OpenURL", g.LogAfter(() => g.Run("call VersionUpSubPanel.OnPressNo")));
        Assert.False(up.gameObject.activeSelf);
    }

    /// <summary>
    /// With silent true a TCP listener accepts connections on the game port but never replies, so
    /// the version check hangs; with false nothing listens and the connection fails at once.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void Version_NoAnswerUnlocksTitleAfterTwoSecondsAndServerDownAtOnce(bool silent)
    {
        // Kept outside the lambda so the listener can be stopped after the Game is built.
        TcpListener listener = null;
        using Game g = new Game(serverUp: false, answered: false, beforeLoad: x =>
        {
            if (silent) (listener = new TcpListener(IPAddress.Loopback, x.Port)).Start();
        });
        // Silent trace: the tap at 1.4 s is refused, so at 2.0 s the state is still Title and only
        // a later StartRun reaches InGame and logs the timeout. Server-down trace: the tap at 0.4
        // s is accepted and play has begun by 1.0 s.
        g.Wait(silent ? 1.4f : 0.4f);
        g.Run("call TitlePanel.OnTapTitlePanel");
        g.Wait(0.6f);
        Assert.Equal(silent ? GameState.Title : GameState.InGame, State);
        if (silent)
        {
            g.StartRun();
            Assert.Equal(GameState.InGame, State);
            Assert.Contains("failed version check timeout", g.Log);
        }
        listener?.Stop();
    }

    /// <summary>
    /// Serial code check: sending with an empty field must open no dialog and log no "JOSN"
    /// request, and a registered code must unlock index 1 only.
    /// </summary>
    [Fact]
    public void Serial_EmptySendsNothingOtherMethodUnlocksIndexOneServerDownCannotConnect()
    {
        using Game g = new Game();
        g.Server.RegisterSerialCode("ONE", "Campaign");
        // Opens the options sub panel, then its serial page (index 1), and presses Send with
        // nothing typed.
        g.Run("call TitlePanel.OnPressSubPanelOpenButton 3", "call OptionSubPanel.OpenSubPanel 1", "call SerialIDSubPanel.OnPressSendButton");
        g.Wait(0.3f);
        Assert.False(On("SerialID/Dialog"));
        Assert.DoesNotContain("JOSN", g.Log);
        g.Run("type ONE", "call SerialIDSubPanel.OnPressSendButton");
        Assert.True(g.Until(() => On("SerialID/Dialog")));
        Assert.Equal("The serial code was accepted", Get<Text>("DialogText").text);
        // The one code unlocks both the player and the driver at index 1; index 2 must stay
        // locked, so nothing beyond that row is granted.
        Assert.True(Save.LoadPlayerUnlock(1) && Save.LoadDriverUnlock(1));
        Assert.False(Save.LoadPlayerUnlock(2) || Save.LoadDriverUnlock(2));
        g.Run("call SerialIDSubPanel.OnPressDialogOKButton", "call OptionSubPanel.OpenSubPanel 1");
        Assert.False(On("SerialID/Dialog"));
        // With the server stopped the same code must produce the connection-failure text instead
        // of an acceptance.
        g.Server.Stop();
        g.Run("type ONE", "call SerialIDSubPanel.OnPressSendButton");
        Assert.True(g.Until(() => On("SerialID/Dialog")));
        Assert.Equal("Could not connect to the server", Get<Text>("DialogText").text);
    }

    /// <summary>
    /// MAX achievement types keep the largest value, while count types add up.
    /// </summary>
    [Fact]
    public void Achieve_MaxTypesKeepTheMostCumulativeTypesAddAndEachRowUnlocksOnce()
    {
        using Game g = new Game();
        AchieveMgr achieve = Mgr<AchieveMgr>();
        g.StartRun();
        // 600, then 300, then 600 leaves 600, which passes both the 100 and 500 distance rows; ten
        // adds of 1 reach 10, passing the 1 and 10 wood-box rows.
        achieve.SetAchieveCnt(AchieveType.DRIVE_DISTANCE_MAX, 600);
        achieve.SetAchieveCnt(AchieveType.DRIVE_DISTANCE_MAX, 300);
        achieve.SetAchieveCnt(AchieveType.DRIVE_DISTANCE_MAX, 600);
        for (int i = 0; i < 10; i++) achieve.SetAchieveCnt(AchieveType.WOODBOX_PUNCH_CNT, 1);
        List<AchieveUnlockData> unlocked = achieve.GetCurrentUnlockAchieve();
        Assert.Equal(new[] { "ACHIEVE_DISTANCE_100", "ACHIEVE_DISTANCE_500", "ACHIEVE_WOODBOX_1", "ACHIEVE_WOODBOX_10" }, unlocked.Select(a => a.nameKey));
        Assert.Equal(new[] { 10, 30, 10, 30 }, unlocked.Select(a => a.point));
        // Setting 600 twice must report progress for that achievement only once.
        Assert.Single(Regex.Matches(g.Log, "ReportProgress achievement_05 100"));
        // The counters are expected in the save only after the run ends.
        g.EndRun();
        Assert.Equal(600, Save.LoadAchieveData("DRIVE_DISTANCE_MAX"));
        Assert.Equal(10, Save.LoadAchieveData("WOODBOX_PUNCH_CNT"));
    }

    /// <summary>
    /// The grid is indexed [column, row] and is one larger than the data in each direction, leaving
    /// a null last cell.
    /// </summary>
    [Theory]
    [InlineData("a,b\n1,2\n", 3, 3, "b|2")]
    [InlineData("a,b\r\n\r\n1,2", 3, 3, "b|2")]
    [InlineData("a,\"b,c\"\n1,\"say \"\"hi\"\"\",3", 4, 3, "b,c|say \"hi\"")]
    public void Csv_GridHasOneSpareColumnAndRowAndKeepsQuotedFields(string text, int columns, int rows, string second)
    {
        string[,] grid = CSVReader.SplitCsvGrid(text);
        Assert.Equal(columns, grid.GetLength(0));
        Assert.Equal(rows, grid.GetLength(1));
        Assert.Equal(second, grid[1, 0] + "|" + grid[1, 1]);
        Assert.Null(grid[columns - 1, rows - 1]);
    }

    [Fact]
    public void Params_LevelsSplitEachListsRangeIntoFiveBands()
    {
        // The object starts inactive so the component's Unity startup callbacks wait until the CSV
        // assets are set; activating it at the first assertion step makes it parse them.
        GameObject root = new GameObject("Params");
        root.SetActive(false);
        PlayerParamMgr m = root.AddComponent<PlayerParamMgr>();
        // Powers 0, 2, 5, 8 and 10 over a max of 10 must give speed levels 1, 2, 3, 5, 5; tilts 1
        // to 5 give handling levels 1 to 5.
        Example.Scene.Set(m, "playerParamCSV", new TextAsset("name,power,max,tilt,weight,id\nA,0,10,1,90,\nB,2,10,2,90,\nC,5,10,3,90,\nD,8,10,4,90,\nE,10,10,5,90, bike05 \n"));
        Example.Scene.Set(m, "humanParamCSV", new TextAsset("name,side,grip,gripT,stab,weight,id\nR,1.5,1,1,1,50,\nS,1,1,1,1,60,driver02\n"));
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A culture with a comma decimal separator and a dot group separator checks that "1.5" is
        // still read as 1.5 rather than by the current culture.
        CultureInfo commaDecimal = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        commaDecimal.NumberFormat.NumberDecimalSeparator = ",";
        commaDecimal.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = commaDecimal;
        try
        {
            root.SetActive(true);
            Assert.Equal(5, m.GetPlayerParamCount());
            // The padded " bike05 " must come back trimmed.
            Assert.Equal("bike05", m.GetPlayerParam(4).purchaseProductID);
            Assert.Equal(1.5f, m.GetHumanParam(0).sidePower);
            Assert.Equal(new[] { 1, 2, 3, 5, 5 }, Enumerable.Range(0, 5).Select(i => m.GetPlayerLevelInfo(i).SpeedLevel));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Enumerable.Range(0, 5).Select(i => m.GetPlayerLevelInfo(i).HandlingLevel));
            Assert.Equal(new[] { 1, 5 }, new[] { 0, 1 }.Select(i => m.GetHumanLevelInfo(i).SpeedLevel));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            Host.Reset();
        }
    }

    /// <summary>
    /// An offset of -1 puts the stored best just below the run's distance, so it is a new best; an
    /// offset of 0 makes them equal, which is not enough.
    /// </summary>
    [Theory]
    [InlineData(-1f, true)]
    [InlineData(0f, false)]
    public void Score_LovePointsTruncateAndBestScoreNeedsMoreAndIsSavedLater(float bestOffset, bool newBest)
    {
        using Game g = new Game();
        Save.SaveLovePoint(7);
        g.StartRun();
        // Zero forward power and velocity stop the bike, so the distance stays at the value set
        // just below.
        Mgr<PlayerParamMgr>().GetPlayerParam(0).forwardPower = 0;
        Mgr<PlayerMgr>().GetPlayer().GetComponent<Rigidbody>().velocity = Vector3.zero;
        g.Wait(0.05f);
        ScoreMgr score = Mgr<ScoreMgr>();
        // Adds exactly the gap needed to make the distance 55.5.
        score.AddPathedDistance(55.5f - score.PathedDistance);
        float best = score.PathedDistance + bestOffset;
        Save.SaveBestScore(best);
        g.EndRun(0.15f);
        // 12 is the expected total from the 7 saved before the run and the 55.5 distance, with the
        // fraction dropped.
        Assert.Equal(12, Points);
        Assert.Equal(newBest, On("BestScoreDirection"));
        // 0.15 s after the end the saved best is still unchanged; after 0.3 s more it must hold
        // the new distance if it was a best.
        Assert.Equal(best, Save.LoadBestScore());
        g.Wait(0.3f);
        Assert.Equal(newBest ? score.PathedDistance : best, Save.LoadBestScore());
    }

    /// <summary>
    /// The review prompt is expected at plays 5, 15, 25 and 35 unless, at play 5, the player
    /// reviews or declines for good.
    /// </summary>
    [Theory]
    [InlineData("", "5,15,25,35")]
    [InlineData("OnPressAskMeLator", "5,15,25,35")]
    [InlineData("OnPressNeverAsk", "5")]
    [InlineData("OnPressDoReview", "5")]
    public void Review_AskedAtPlays5Then15And25UntilReviewedOrNever(string button, string expected)
    {
        using Game g = new Game();
        ResultPanel result = Panel<ResultPanel>();
        List<int> asked = new List<int>();
        // Each loop is one play: the count is saved, then opening the result panel decides whether
        // the review sub panel shows.
        for (int plays = 1; plays <= 36; plays++)
        {
            Save.CountUpAndSavePlayCount();
            result.OnOpen();
            if (result.GetSubPanel(ResultSubPanelEnum.Review).IsOpen) asked.Add(plays);
            if (plays == 5 && button != "") g.Run("call ReviewSubPanel." + button);
        }
        Assert.Equal(expected, string.Join(",", asked));
    }

    /// <summary>
    /// The free-gift time is saved as DateTime ticks in the save file before the game loads.
    /// </summary>
    [Fact]
    public void Reward_FreeGiftTimeFoldsHoursIntoMinutesAndPastTimeIsDueAndNextIs15_30Or60()
    {
        Action<Game> giftAt(double minutes)
        {
            return x => File.WriteAllText(Path.Combine(x.Dir, "save", "savefile.txt"), "NextFreeGiftTime=" + DateTime.Now.AddMinutes(minutes).Ticks);
        }
        using Game g = new Game(beforeLoad: giftAt(65.4));
        g.ToResults();
        // 65.4 minutes must show as 65 minutes plus seconds, with the hour folded into the
        // minutes; the seconds may read 1x or 2x because some time passes before the screen is
        // read.
        Assert.Matches(@"\[Next free gift in 65:(1|2)\d\] \(can't press\)", g.Screen);
        // A time one minute in the past must make the gift available at once.
        g.Reload(true, giftAt(-1));
        g.ToResults();
        Assert.Equal("Get a free gift", Get<Text>("FreeGiftButton/Text").text);
        Assert.True(Get<Button>("FreeGiftButton").interactable);
        HashSet<double> next = new HashSet<double>();
        // Sixty gifts, with each waiting time rounded to whole minutes, must yield only 15, 30 and
        // 60, and all three.
        for (int i = 0; i < 60; i++)
        {
            Mgr<RewardMgr>().GetFreeGift();
            next.Add(Math.Round((new DateTime(long.Parse(Save.LoadNextFreeGiftTime())) - DateTime.Now).TotalMinutes));
        }
        Assert.Equal(new double[] { 15, 30, 60 }, next.OrderBy(m => m));
    }

    /// <summary>
    /// The prize box button opens only at 1000 points; 999 shows the one point still missing.
    /// </summary>
    [Theory]
    [InlineData(999, false, "1 more points for the prize box")]
    [InlineData(1000, true, "Open the prize box (1000 pt)")]
    public void Reward_PrizeBoxNeeds1000Points(int points, bool open, string text)
    {
        using Game g = new Game();
        Save.SaveLovePoint(points);
        g.ToResults();
        Assert.Equal(open, Get<Button>("GatyaButton").interactable);
        Assert.Equal(text, Get<Text>("GatyaButton/Text").text);
    }

    /// <summary>
    /// The web setting decides whether the movie gift shows on the results screen; both cases also
    /// require the button to be interactable on roughly 40% of repeated InitResult calls.
    /// </summary>
    [Theory]
    [InlineData("1", true)]
    [InlineData("0", false)]
    public void MovieGift_ShownOnAbout40PercentOfResultsUnlessWebSettingIsZero(string setting, bool shown)
    {
        using Game g = new Game(webSetting: setting);
        g.ToResults();
        Assert.Equal(shown, On("MovieGift"));
        Button button = Get<Button>("MovieGiftButton");
        int count = 0;
        for (int i = 0; i < 400; i++)
        {
            ((IGameFlowReceiver)Mgr<RewardMgr>()).OnGameFlow(GameFlow.InitResult);
            count += button.interactable ? 1 : 0;
        }
        // 120 to 200 of 400 is a 30% to 50% band around the expected rate.
        Assert.InRange(count, 120, 200);
    }

    /// <summary>
    /// Two identical requests in one frame play once; a higher-priority effect still plays within
    /// the wait of a few frames, and only the last lower-priority one of a burst plays.
    /// </summary>
    [Fact]
    public void Sound_HigherPriorityCutsIntoThreeFrameWaitAnd3DSoundsOnePerTenthSecondPooled()
    {
        using Game g = new Game();
        SoundEffectMgr se = Mgr<SoundEffectMgr>();
        string log = g.LogAfter(() =>
        {
            se.Set(SEType.Button);
            se.Set(SEType.Button);
            se.Set(SEType.TITLE_DESIDE);
            se.Set(SEType.RESULT_BAN);
            se.Set(SEType.RESULT_CLAP);
            g.Wait(2 / 60f);
            se.Set(SEType.Button);
            g.Wait(1 / 60f);
            se.Set(SEType.Button);
        });
        // Button, title and clap play; the second Button and RESULT_BAN do not; of the two later
        // Buttons only one plays.
        Assert.Equal(new[] { "se_button", "se_title_deside", "se_result_clap", "se_button" }, Regex.Matches(log, @"PlayOneShot (\S+)").Select(m => m.Groups[1].Value));
        SoundEffect3DMgr se3 = Mgr<SoundEffect3DMgr>();
        log = g.LogAfter(() =>
        {
            se3.SetSound(Sound3DType.WoodHit, Vector3.zero);
            // A 3D sound within a tenth of a second of the last is dropped, so FenceHit is skipped
            // while PollHit, 0.12 s later, plays.
            se3.SetSound(Sound3DType.FenceHit, Vector3.zero);
            g.Wait(0.12f);
            se3.SetSound(Sound3DType.PollHit, Vector3.zero);
        });
        Assert.Equal(new[] { "se3d_woodhit", "se3d_pollhit" }, Regex.Matches(log, @"PlayOneShot (\S+)").Select(m => m.Groups[1].Value));
        Sound3DObject[] playing = All<Sound3DObject>();
        Assert.Equal(2, playing.Length);
        // Once the sounds end after 0.35 s no Sound3DObject stays active, and the next sound must
        // reuse one of the two pooled objects.
        g.Wait(0.35f);
        Assert.Empty(All<Sound3DObject>());
        se3.SetSound(Sound3DType.BarrelHit, Vector3.zero);
        Assert.Contains(Assert.Single(All<Sound3DObject>()), playing);
    }

    [Fact]
    public void SaveFile_KeepsIntFloatAndStringOnlyAfterFlushAndResetClearsThem()
    {
        // The nested "deep" directory does not exist yet, so saving must create it through the
        // environment path.
        string dir = Path.Combine(Path.GetTempPath(), "save-test-" + Guid.NewGuid().ToString("N"), "deep");
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        try
        {
            SaveSettingFile file = new SaveSettingFile("s.txt");
            file.Save("i", -7);
            file.Save("f", 1234.567f);
            file.Save("s", "a=b c");
            // Before Flush the values live only in the writer, so a fresh reader gets the default
            // 5.
            Assert.Equal(5, new SaveSettingFile("s.txt").Load("i", 5));
            file.Flush();
            SaveSettingFile read = new SaveSettingFile("s.txt");
            Assert.Equal(-7, read.Load("i", 5));
            Assert.Equal(1234.567f, read.Load("f", 0f));
            Assert.Equal("a=b c", read.Load("s", ""));
            // ResetSave clears this instance only; the file still holds -7 until Flush writes the
            // cleared state.
            read.ResetSave();
            Assert.Equal(5, read.Load("i", 5));
            Assert.Equal(-7, new SaveSettingFile("s.txt").Load("i", 5));
            read.Flush();
            Assert.Equal("none", new SaveSettingFile("s.txt").Load("s", "none"));
        }
        finally
        {
            // Deletes the random parent directory so nothing is left in the temp folder.
            Directory.Delete(Path.GetDirectoryName(dir), true);
        }
    }

    /// <summary>
    /// Answers each request with its method, X-Token header and content type on one line, then the
    /// body; with answer false requests are taken but never replied to.
    /// </summary>
    static HttpListener Echo(int port, bool answer)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext c = await listener.GetContextAsync();
                if (!answer) continue;
                // The reply body has the form "POST t1 multipart/form-data...\n" plus the raw
                // form, which the Www assertions below search.
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes(c.Request.HttpMethod + " " + c.Request.Headers["X-Token"] + " " + c.Request.ContentType + "\n" + body);
                c.Response.OutputStream.Write(reply, 0, reply.Length);
                c.Response.Close();
            }
        });
        return listener;
    }

    /// <summary>
    /// Sends requests while the echo listener on g.Port is up, closed, or silent, and checks which
    /// callback fires each time.
    /// </summary>
    [Fact]
    public void Www_SendsGetAndPostWithFieldsFilesAndHeadersAndReportsFailureAndTimeOut()
    {
        using Game g = new Game(serverUp: false);
        MonoBehaviour host = Mgr<UtilityMgr>();
        List<string> calls = new List<string>();
        // Records each outcome in calls: the response text, "failed " plus the error, or
        // "timeout".
        NKWWW Request(NKWWW www)
        {
            www.Request(w => calls.Add(w.text), e => calls.Add("failed " + e), () => calls.Add("timeout"));
            return www;
        }
        HttpListener echo = Echo(g.Port, true);
        NKWWW post = new NKWWW("http://203.0.113.10/api", host);
        post.AddField("ID", "bike");
        post.AddBinaryData("shot", new byte[] { 65, 66 }, "a.png", "image/png");
        post.AddHeader("X-Token", "t1");
        Request(post);
        NKWWW get = new NKWWW("http://203.0.113.10/file", host);
        get.AddHeader("X-Token", "t2");
        Request(get);
        Assert.True(g.Until(() => calls.Count == 2));
        string p = calls.First(c => c.StartsWith("POST"));
        Assert.StartsWith("POST t1 multipart/form-data", p);
        Assert.Contains("name=\"ID\"\r\n\r\nbike", p);
        Assert.Contains("name=\"shot\"; filename=\"a.png\"\r\nContent-Type: image/png\r\n\r\nAB", p);
        // A GET has no content type or body, so its line is just the method, the token and a
        // space.
        Assert.Contains("GET t2 \n", calls);
        echo.Close();
        Request(new NKWWW("http://203.0.113.10/file", host));
        Assert.True(g.Until(() => calls.Count == 3));
        Assert.StartsWith("failed ", calls[2]);
        HttpListener silent = Echo(g.Port, false);
        NKWWW slow = new NKWWW("http://203.0.113.10/file", host);
        // With a one-second timeout nothing is reported at 0.8 s, and "timeout" is recorded by 1.2
        // s.
        slow.TimeOut = 1;
        Request(slow);
        g.Wait(0.8f);
        Assert.Equal(3, calls.Count);
        g.Wait(0.4f);
        Assert.Equal("timeout", calls[3]);
        // Closing the silent listener after the timeout must not add a late failure, so the count
        // stays at 4.
        silent.Close();
        g.Wait(0.3f);
        Assert.Equal(4, calls.Count);
    }

    /// <summary>
    /// driver04 is marked paid and bought before the game loads, so its purchase info exists but
    /// its unlock comes only from RestoreProducts.
    /// </summary>
    [Fact]
    public void Purchase_UnpaidIsRefusedMarkedUnlocksItsRiderAndRestoreUnlocksOwned()
    {
        using Game g = new Game(beforeLoad: x =>
        {
            GoogleIAB.MarkPaidForTest("driver04");
            GoogleIAB.purchaseProduct("driver04");
        });
        PurchaseMgr store = Mgr<PurchaseMgr>();
        Assert.NotNull(store.GetPurchaseInfo("driver04"));
        Assert.Null(store.GetPurchaseInfo("bike05"));
        Assert.False(Save.LoadDriverUnlock(3));
        store.RestoreProducts();
        Assert.True(Save.LoadDriverUnlock(3));
        // bike05 was never marked paid, so buying it must not unlock player index 4.
        store.PurchaseProduct("bike05");
        Assert.False(Save.LoadPlayerUnlock(4));
        GoogleIAB.MarkPaidForTest("driver02");
        // Paid driver02 unlocks driver index 1 and not player index 1.
        store.PurchaseProduct("driver02");
        Assert.True(Save.LoadDriverUnlock(1));
        Assert.False(Save.LoadPlayerUnlock(1));
        g.Clean();
    }

    /// <summary>
    /// Pausing is allowed only during a run, and not again while already paused.
    /// </summary>
    [Fact]
    public void Flow_PauseOnlyInRunRetryAndGiveUpFromPauseRetryAndTitleFromResultsQuit()
    {
        using Game g = new Game();
        GameMgr game = Mgr<GameMgr>();
        Assert.False(game.CheckCanPause());
        g.StartRun();
        g.Run("call GamePanel.OnPressPauseButton");
        Assert.False(game.CheckCanPause());
        Player first = Mgr<PlayerMgr>().GetPlayer();
        // Retry from pause destroys the old player, restores time scale 1 and allows pausing
        // again.
        g.Run("call PauseSubPanel.OnPressRetry");
        Assert.True(first == null && Time.timeScale == 1f && game.CheckCanPause());
        Assert.False(On("PauseSubPanel"));
        g.Wait(0.3f);
        g.EndRun();
        Assert.Equal(GameState.Result, game.state);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(On("ResultPanel") && !On("GamePanel"));
        // A results retry right after the run ends is ignored; after one second it starts a new
        // run.
        g.Run("call ResultPanel.OnPressRetry");
        Assert.Equal(GameState.Result, game.state);
        g.Wait(1f);
        g.Run("call ResultPanel.OnPressRetry");
        Assert.Equal(GameState.InGame, game.state);
        Assert.True(On("GamePanel") && !On("ResultPanel"));
        Assert.NotNull(Mgr<PlayerMgr>().GetPlayer());
        g.EndRun(1.1f);
        // Two completed runs give a play count of 2.
        Assert.Equal(2, Save.LoadPlayCount());
        // Going back to the title removes the player, and quitting there sets Host.QuitRequested.
        g.Run("call ResultPanel.OnPressBackTitle");
        Assert.Equal(GameState.Title, game.state);
        Assert.Null(Mgr<PlayerMgr>().GetPlayer());
        g.Run("call TitlePanel.OnPressQuitGame");
        Assert.True(Host.QuitRequested);
        g.Clean();
    }
}
