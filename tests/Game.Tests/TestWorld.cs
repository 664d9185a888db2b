using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// The host's part for a test: a fresh engine world with its own persistentDataPath and a new game state.
    public abstract class TestWorld : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected TestWorld()
        {
            Directory.CreateDirectory(dataPath);
            EngineHost.Reset(dataPath);
            typeof(X).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// Runs frames of the given length for the given number of seconds.
        protected static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds; t += dt)
                EngineHost.Step(dt);
        }

        /// Runs the action and gives what the game printed meanwhile (its log and the exceptions the engine caught).
        internal static string Printed(Action action)
        {
            TextWriter output = Console.Out, errors = Console.Error;
            var log = new StringWriter();
            Console.SetOut(log);
            Console.SetError(log);
            try { action(); }
            finally { Console.SetOut(output); Console.SetError(errors); }
            return log.ToString();
        }

        public void Dispose()
        {
            EngineHost.Reset(dataPath);
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
