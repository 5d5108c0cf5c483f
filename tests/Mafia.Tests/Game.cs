using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Mafia.Tests
{
    /// Tests that run the engine stand-in share its static state, so they never run in parallel.
    [CollectionDefinition("engine", DisableParallelization = true)]
    public class EngineCollection { }

    /// The game started as the host starts it (scene 0, then the City), on its own data folder.
    public sealed class Game : IDisposable
    {
        public string Data { get; }

        public Game(string data = null)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "mafia-test-" + Guid.NewGuid().ToString("N"));
            Player.Quiet = true;
            Host.Program.Start(Data);
        }

        /// Runs the game until the splash has passed and the City stands.
        public Game Started()
        {
            Wait(4);
            return this;
        }

        /// The exceptions logged from now on, restarts included.
        public static List<string> Exceptions()
        {
            var errors = new List<string>();
            Player.Logged += line => { if (line.Contains("Exception")) errors.Add(line); };
            return errors;
        }

        public void Wait(float seconds) => Player.Advance(seconds);

        /// Clicks the active object at this path, as the host's "click" command does.
        public void Click(string path)
        {
            var target = Player.Find(path);
            Assert.True(target != null && Player.Click(target), "nothing to click at " + path);
            Player.Frame();
        }

        public string Screen => Host.Program.Screen();

        /// The same data folder, started again (a new process, as far as the game goes).
        public Game Restart()
        {
            Player.Reset();
            return new Game(Data).Started();
        }

        public void Dispose()
        {
            Player.Reset();
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}
