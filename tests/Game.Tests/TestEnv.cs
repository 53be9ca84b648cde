using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The Unity stand-in's frame loop and the game's singletons are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared set-up: a data folder of the tests' own, the frame loop, and the game server stand-in
/// started once in this process on a free port, with the client's hosts pointed at it.
/// </summary>
public static class TestEnv
{
    static int s_port;

    [ModuleInitializer]
    internal static void SetDataPath()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dir);
    }

    /// <summary>A port on this machine that nothing listens on.</summary>
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static void UseServer()
    {
        if (s_port == 0)
        {
            s_port = FreePort();
            MethodInfo main = Assembly.Load("GameServer").GetType("GameServer")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            new Thread(() => main.Invoke(null, new object[] { new[] { s_port.ToString() } })) { IsBackground = true }.Start();
            using (HttpClient client = new HttpClient())
            {
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        if (client.GetAsync(Host + "/alive").Result.IsSuccessStatusCode)
                        {
                            break;
                        }
                    }
                    catch (AggregateException)
                    {
                    }
                    Thread.Sleep(100);
                }
            }
        }
        ServerInfo.APIHost = Host;
        ServerInfo.CDNHost = Host + "/";
    }

    public static string Host
    {
        get { return "http://127.0.0.1:" + s_port; }
    }

    /// <summary>Steps frames until done holds; fails after 600 frames.</summary>
    public static void RunUntil(Func<bool> done)
    {
        Assert.True(FrameLoop.RunUntil(done, 600), "timed out in the frame loop");
    }
}
