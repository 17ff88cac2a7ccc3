using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Game(string version = "1", string webSetting = "1", bool serverUp = true, Action beforeLoad = null)
    {
        string www = Path.Combine(Dir, "www", "RnD", "DSS");
        Directory.CreateDirectory(www);
        Directory.CreateDirectory(Path.Combine(Dir, "save"));
        File.WriteAllText(Path.Combine(www, "AndroidVersion"), version);
        File.WriteAllText(Path.Combine(www, "WebSetting"), webSetting);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Dir, "save"));
        int port = FreePort();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        if (serverUp)
        {
            Server = new GameServer.Server(Path.Combine(Dir, "www"));
            Server.Start(port);
        }
        Console.SetOut(output);
        GoogleIAB.ResetForTest();
        beforeLoad?.Invoke();
        Scene.Load();
        Wait(0.5f);
    }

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

    public static SaveMgr Save { get { return Mgr<SaveMgr>(); } }

    // An object of the scene by its path of names, e.g. "PauseParent/RetryButton", active or not.
    public static GameObject Find(string path)
    {
        Transform t = Mgr<GameMgr>().transform.parent.parent;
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

    public void EndRun()
    {
        Run("call GamePanel.OnPressPauseButton", "call PauseSubPanel.OnPressGiveUP");
        Wait(0.1f);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Server?.Stop();
        Host.Reset();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
