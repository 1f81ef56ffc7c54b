/*
 * Runs the player as a child dotnet process with a scene argument, feeds it the commands followed
 * by quit, and returns its standard output followed by its standard error. Env is shared state:
 * StartServer writes the proxy address into it, so it must be called before Run for the player to
 * use that server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Runs the player as a user does: a scene, typed commands on standard input, what it prints.
/// </summary>
public class Player
{
    /// <summary>
    /// A new GUID for each instance keeps runs from sharing saved data.
    /// </summary>
    public string DataPath = Path.Combine(Path.GetTempPath(), "fancy-test-" + Guid.NewGuid().ToString("N"));
    public Dictionary<string, string> Env = new Dictionary<string, string>();

    public string Run(string scene, params string[] commands)
    {
        Directory.CreateDirectory(DataPath);
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "FancyPlayer.dll") + " " + scene)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
        // Clears any inherited proxy; Env entries, applied next, can override it.
        info.Environment["http_proxy"] = "";
        foreach (var pair in Env)
            info.Environment[pair.Key] = pair.Value;
        using var process = Process.Start(info);
        // Standard error is read asynchronously while standard output is read synchronously, so
        // neither full pipe can block the child.
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        // Waits up to 120000 ms, that is two minutes, then kills the whole process tree.
        if (!process.WaitForExit(120000))
            process.Kill(true);
        return output + error.Result;
    }

    /// <summary>Starts the server stand-in on a free loopback port and points the player's proxy at it.</summary>
    public Process StartServer()
    {
        // Port 0 makes the system pick a free port; stopping the listener frees it for the server.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "JokeServer.dll") + " " + port)
        {
            RedirectStandardOutput = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        var server = Process.Start(info);
        // Tries up to 100 times, 100 ms apart (about ten seconds), and returns either way.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using var client = new TcpClient("127.0.0.1", port);
                break;
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        Env["http_proxy"] = "http://127.0.0.1:" + port;
        return server;
    }
}
