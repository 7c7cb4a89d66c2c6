// Starts each test from a clean engine and a fresh save folder; the engine is global, so tests run one at a time.
using System;
using System.IO;
using IxvoVia.Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxvoVia.Tests
{
    public abstract class GameTest : IDisposable
    {
        protected readonly string saveFolder;

        protected GameTest()
        {
            saveFolder = Path.Combine(Path.GetTempPath(), "ixvovia-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("IXVOVIA_SAVE", saveFolder);
            Environment.SetEnvironmentVariable("IXVOVIA_CDN", null);
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(saveFolder))
            {
                Directory.Delete(saveFolder, true);
            }
        }

        // Starts the game as a user does: the start, then the splash's Continue, then game time for the startup tasks.
        protected static void StartGame(float seconds = 20f)
        {
            Program.Start();
            new Clicks(TextWriter.Null).Run("SplashSceneController.ContinueCommand");
            Program.Run(seconds);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
