using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The game as the example host starts it: a fresh frame loop, the game server stand-in with
    /// the example's seed, the scene table, and the log of Debug lines.
    /// </summary>
    public sealed class GameHost : IDisposable
    {
        public static readonly string DataDirectory = Path.Combine(AppContext.BaseDirectory, "data");
        public readonly GameServer.Server Server;
        public readonly List<string> Log = new List<string>();

        static GameHost()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
        }

        public GameHost(string scene = null, string dataDirectory = null)
        {
            PlayerLoop.Reset();
            PlayerPrefs.DeleteAll();
            Debug.LogReceived += OnLog;
            Server = Example.Host.Start(dataDirectory ?? DataDirectory);
            Example.Scenes.Register();
            if (scene != null)
            {
                SceneManager.LoadScene(scene);
                PlayerLoop.Run(1f);
            }
        }

        void OnLog(string line) { lock (Log) { Log.Add(line); } }

        /// <summary>Runs frames until the condition holds (false when it never does).</summary>
        public bool Until(Func<bool> done, float seconds = 30f) { return PlayerLoop.RunUntil(done, seconds); }

        public void Wait(float seconds) { PlayerLoop.Run(seconds); }

        /// <summary>Taps the object at the path and lets half a second pass.</summary>
        public bool Tap(string path)
        {
            bool taken = PlayerLoop.Tap(path);
            PlayerLoop.Run(0.5f);
            return taken;
        }

        /// <summary>What the example's `show` prints.</summary>
        public string Screen { get { return Example.Host.Show(); } }

        public bool Shows(string text) { return Screen.Contains(text); }

        public bool Logged(string text) { lock (Log) { return Log.Exists(l => l.Contains(text)); } }

        public string Scene { get { return SceneManager.GetActiveScene().name; } }

        public void Dispose()
        {
            Debug.LogReceived -= OnLog;
            PlayerLoop.Reset();
            Server.Stop();
        }
    }
}
