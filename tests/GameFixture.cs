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
            Click("SplashSceneController.ContinueCommand");
            Program.Run(seconds);
        }

        // Runs the game in its own process, as a user starts it, with these typed lines; answers what it printed.
        // A game process holds its singletons for its lifetime, so each start that needs a fresh one runs here.
        protected string[] Play(params string[] lines)
        {
            var start = new System.Diagnostics.ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["IXVOVIA_SAVE"] = saveFolder;
            using (var process = System.Diagnostics.Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (var line in lines)
                {
                    process.StandardInput.WriteLine(line);
                }
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(120000), "the game did not end");
                return output.Result.Split('\n');
            }
        }

        // A typed line, as the host plays it.
        protected static void Click(string line)
        {
            new Clicks(TextWriter.Null).Run(line);
        }

        // A bound value, as a label shows it.
        protected static object Value(string path)
        {
            return Gravity.DataBinding.PropertyPath.Resolve(Gravity.DataBinding.BindingManager.Instance, path);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }
    }
}
