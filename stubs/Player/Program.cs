// The player: stands in for the Unity player. It starts the game as the start scene would, runs frames, and
// takes a person's commands from the standard input, one a line, while the frames go on.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program {
    public static int Main(string[] args) {
        var lines = new BlockingCollection<string>();
        var reader = new Thread(() => {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        if (!Commands.StartGame(Console.Out)) return 1;
        Console.Out.WriteLine(Commands.Help);
        while (true) {
            if (lines.TryTake(out string line)) {
                if (!Commands.Execute(line, Console.Out)) return 0;
                continue;
            }
            if (lines.IsCompleted) return 0;
            Engine.Frame();
        }
    }
}
