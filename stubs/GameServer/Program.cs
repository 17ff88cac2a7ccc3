// Stands in for the game's web server: serves www/ beside the program at GAME_SERVER_URL's port until killed (Ctrl+C).
using System;
using System.IO;
using System.Threading;

string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8650";
int port = new Uri(url).Port;
string www = Path.Combine(AppContext.BaseDirectory, "www");
new GameServer.Server(www).Start(port);
Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/ serving " + www);
Thread.Sleep(Timeout.Infinite);
