using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

using SkyVuEngine.SkyVuNetwork.Client.Managers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's scene, built once as the start builds it, against the game's server stand-in on a
/// loopback port. Each test starts logged out.
/// </summary>
public abstract class GameTest
{
    protected static readonly GameServer Server;

    static GameTest()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        Server = new GameServer(Path.Combine(Path.GetTempPath(), "skyvu-tests-" + Guid.NewGuid().ToString("N")));
        Server.Start(port);
        Environment.SetEnvironmentVariable("SKYVU_SERVICE_URL", "http://127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("SKYVU_DATA_URL", "http://127.0.0.1:" + port + "/datadev/");
        PlayerPrefs.DeleteAll();
        Program.BuildScene();
        Run();
    }

    protected GameTest()
    {
        Login.LogOut();
    }

    protected static SkyVuNetworkLogin Login
    {
        get { return SkyVuNetworkLogin.Instance; }
    }

    protected static UserManager Users
    {
        get { return SkyVuManager.Instance.CurrentUserManager; }
    }

    protected static void Run()
    {
        Assert.True(EngineLoop.RunUntilIdle());
    }

    /// <summary>
    /// Types each line at the screen, as a player would, and runs frames after it.
    /// </summary>
    protected static void Type(params string[] lines)
    {
        foreach (string line in lines)
        {
            EngineLoop.Input(line);
            Run();
        }
    }

    /// <summary>
    /// Creates a user through the log-in class, which logs it in; returns its gamer tag.
    /// </summary>
    protected static string NewUser(string password)
    {
        string gamerTag = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
        Login.CreateUser(gamerTag, password);
        Run();
        Assert.True(Login.LoggedIn);
        return gamerTag;
    }

    /// <summary>
    /// What the action writes to the log.
    /// </summary>
    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
