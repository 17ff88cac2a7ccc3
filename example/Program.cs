using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Example
{
    // The start: loads the scene, runs frames and, between them, the commands read from standard input.
    public static class Program
    {
        public static void Main()
        {
            // Read on a thread of its own, so frames keep running while no line has come.
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            });
            reader.IsBackground = true;

            Scene.Load();
            reader.Start();
            while (!Host.QuitRequested)
            {
                Host.Frame();
                string line;
                while (lines.TryTake(out line))
                {
                    if (!Commands.Run(line) || Host.QuitRequested) return;
                }
                if (lines.IsCompleted) return;
            }
        }
    }
}
