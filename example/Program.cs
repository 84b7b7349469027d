// The start: does the engine's part and no more. It builds the game's scene, starts the Flurry
// session as the game does at start, and runs the frame loop with the log-in screen on the
// terminal until "quit" is typed or input ends.
using System;
using System.Collections.Concurrent;
using System.Threading;

using UnityEngine;

public static class Program
{
    /// <summary>
    /// The scene: one GameObject with the game's components.
    /// </summary>
    public static GameObject BuildScene()
    {
        GameObject gameManager = new GameObject("GameManager");
        gameManager.AddComponent<SkyVuManager>();
        gameManager.AddComponent<SkyvuNetworkLoginGUI>();
        gameManager.AddComponent<FlurryHandler>();
        gameManager.AddComponent<ObmeLorUpsightManager>();
        gameManager.AddComponent<ScratchPad>();
        FlurryHandler.StartSession();
        return gameManager;
    }

    public static void Main()
    {
        BuildScene();
        Console.WriteLine("Type N to click button N, \"N text\" to type into field N; pause, resume or quit.");

        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string read;
            while ((read = Console.ReadLine()) != null)
            {
                lines.Add(read);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        string line;
        while (!lines.IsCompleted)
        {
            EngineLoop.Frame();
            if (!lines.TryTake(out line, 15))
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            if (line == "pause" || line == "resume")
            {
                EngineLoop.Pause(line == "pause");
            }
            else
            {
                EngineLoop.Input(line);
            }
        }
        EngineLoop.RunUntilIdle();
        EngineLoop.Quit();
    }
}
