using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as a player meets it: the example's scene with its own server stand-in, save folder and
// captured standard output.
public sealed class Game : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly GameServer.Server Server;
    public readonly int Port = FreePort();
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Game(string version = "1", string webSetting = "1", bool serverUp = true, Action<Game> beforeLoad = null, bool answered = true)
    {
        string www = Path.Combine(Dir, "www", "RnD", "DSS");
        Directory.CreateDirectory(www);
        Directory.CreateDirectory(Path.Combine(Dir, "save"));
        File.WriteAllText(Path.Combine(www, "AndroidVersion"), version);
        File.WriteAllText(Path.Combine(www, "WebSetting"), webSetting);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Dir, "save"));
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Port);
        if (serverUp)
        {
            Server = new GameServer.Server(Path.Combine(Dir, "www"));
            Server.Start(Port);
        }
        Console.SetOut(output);
        Reload(answered, beforeLoad);
    }

    // The next session: the scene loaded again over the same save folder; waits for the version check.
    public void Reload(bool answered = true, Action<Game> beforeLoad = null)
    {
        int checks = Checks();
        GoogleIAB.ResetForTest();
        beforeLoad?.Invoke(this);
        Scene.Load();
        if (answered) Until(() => Checks() > checks);
        Wait(0.1f);
    }

    int Checks() { return Regex.Matches(Log, "new Version is|failed version check").Count; }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Run(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    public void Wait(float seconds) { Commands.Wait(seconds); }

    // Runs frames until done, at most max seconds.
    public bool Until(Func<bool> done, float max = 3)
    {
        for (int i = 0; i < max * 60 && !done(); i++) Host.Frame();
        return done();
    }

    public void Clean() { Assert.DoesNotContain("Error: ", Log); }

    public string Screen { get { return Commands.Show(); } }

    public string Log { get { return output.ToString(); } }

    // The standard output from here on.
    public string LogAfter(Action act)
    {
        int start = output.GetStringBuilder().Length;
        act();
        return output.ToString().Substring(start);
    }

    public static T Mgr<T>() where T : MonoBehaviour { return SingletonMonoBehaviour<T>.Instance; }

    public static T Panel<T>() where T : GUIPanelBase { return Mgr<GUIManagerEx>().GetPanel<T>(); }

    public static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

    public static SaveMgr Save { get { return Mgr<SaveMgr>(); } }

    public static int Points { get { return Save.LoadLovePoint(); } }

    public static float Distance { get { return Mgr<ScoreMgr>().PathedDistance; } }

    public static GameState State { get { return Mgr<GameMgr>().state; } }

    // An object of the scene (or under root) by its path of names, e.g. "PauseParent/RetryButton", active or not.
    public static GameObject Find(string path, GameObject root = null)
    {
        Transform t = root != null ? root.transform : Mgr<GameMgr>().transform.parent.parent;
        foreach (string name in path.Split('/'))
        {
            t = t.gameObject.GetComponentsInChildren<Transform>(true).First(c => c.name == name && c != t);
        }
        return t.gameObject;
    }

    public void StartRun()
    {
        Run("call TitlePanel.OnTapTitlePanel");
        Wait(0.6f);
    }

    public void EndRun(float wait = 0.1f)
    {
        Run("call GamePanel.OnPressPauseButton", "call PauseSubPanel.OnPressGiveUP");
        Wait(wait);
    }

    // A short run that ends on the results, their buttons unlocked.
    public void ToResults(float drive = 0.2f)
    {
        StartRun();
        Wait(drive);
        EndRun(1.1f);
    }

    // The prize box's animation events and taps up to its break, and from its UI fade-in to its end.
    public void OpenBox()
    {
        Run("call GatyaEventTrigger.OnEndFadeIn", "call GatyaSubPanel.OnTapScreen", "call GatyaEventTrigger.OnOpenGatya");
    }

    public void CloseBox()
    {
        Run("call GatyaUIEventTrigger.OnEndFadeIn", "call GatyaSubPanel.OnTapScreen", "call GatyaUIEventTrigger.OnEndFadeOut");
    }

    public static bool On(string path) { return Find(path).activeSelf; }

    public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }

    public void Dispose()
    {
        Console.SetOut(console);
        Server?.Stop();
        Host.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
