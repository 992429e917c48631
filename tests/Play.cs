using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host as a player does, one process a run with its own data folder, typing the commands
/// and reading what it prints. The leaderboard stand-in runs in this test process on loopback, and
/// http_proxy points the host at it.
/// </summary>
static class Play
{
    static readonly string proxy = StartLeaderboard();

    static string StartLeaderboard()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://127.0.0.1:" + port;
        MethodInfo main = Assembly.Load("Leaderboard").EntryPoint;
        new Thread(() => main.Invoke(null, new object[] { new[] { "--urls", url } })) { IsBackground = true }.Start();
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("127.0.0.1", port)) return url; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        throw new InvalidOperationException("the leaderboard stand-in did not start");
    }

    public static string NewData()
    {
        string folder = Path.Combine(Path.GetTempPath(), "play-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    public static string Run(params string[] commands) { return RunIn(NewData(), commands); }

    /// <summary>The host's whole transcript for the commands; the data folder keeps saves between runs.</summary>
    public static string RunIn(string data, params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Play.dll") + "\" --data \"" + data + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.Environment["http_proxy"] = proxy;
        start.Environment["LANG"] = "en_US.UTF-8";
        using (Process host = Process.Start(start))
        {
            host.StandardInput.WriteLine(string.Join("\n", commands));
            host.StandardInput.WriteLine("quit");
            host.StandardInput.Close();
            string output = host.StandardOutput.ReadToEnd();
            string errors = host.StandardError.ReadToEnd();
            host.WaitForExit();
            return output + errors;
        }
    }
}
