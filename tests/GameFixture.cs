// Starts each test from a clean engine and a fresh save folder; the engine is global, so tests run one at a time.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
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
            // Environment variables are process-wide, so each test points the save at its own
            // folder and clears the CDN that an earlier test may have set.
            Environment.SetEnvironmentVariable("IXVOVIA_SAVE", saveFolder);
            Environment.SetEnvironmentVariable("IXVOVIA_CDN", null);
            // The engine is reset both before and after each test, so no test sees another's
            // objects.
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
            using (var game = new Game(saveFolder))
            {
                game.Type(lines);
                return game.Quit();
            }
        }

        // The game in its own process, played as a user who reads what it shows before typing on: Type sends lines,
        // Read types a label's path and gives what it shows (null: not found), Quit ends it and gives all it printed.
        protected sealed class Game : IDisposable
        {
            /// <summary>
            /// This is 2 minutes, for each awaited line and for the exit.
            /// </summary>
            const int TimeOut = 120000;
            readonly Process process;
            readonly BlockingCollection<string> lines = new BlockingCollection<string>();
            readonly List<string> output = new List<string>();

            public Game(string saveFolder)
            {
                var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                };
                // Several Play calls in one test share this save folder, and so share one save.
                start.Environment["IXVOVIA_SAVE"] = saveFolder;
                process = Process.Start(start);
                process.OutputDataReceived += (sender, e) =>
                {
                    // A null line ends the output. CompleteAdding lets TryTake and the last read
                    // in Quit end instead of blocking.
                    if (e.Data == null)
                    {
                        lines.CompleteAdding();
                    }
                    else
                    {
                        lines.Add(e.Data);
                    }
                };
                // Reading starts only after the handler is attached, so no line is lost.
                process.BeginOutputReadLine();
            }

            public void Type(params string[] typed)
            {
                foreach (var line in typed)
                {
                    process.StandardInput.WriteLine(line);
                }
            }

            public string Read(string path)
            {
                Type(path);
                string line;
                // Lines read before the answer are kept in output, so Quit still returns them.
                while (lines.TryTake(out line, TimeOut))
                {
                    output.Add(line);
                    if (line.StartsWith("> " + path + " = "))
                    {
                        // This skips "> " (2 characters), the path and " = " (3 characters). For
                        // example, "> A.B = 7" with path "A.B" gives "7".
                        return line.Substring(path.Length + 5);
                    }
                    if (line == "> not found: " + path)
                    {
                        return null;
                    }
                }
                throw new TimeoutException("no answer to " + path);
            }

            public string[] Quit()
            {
                Type("quit");
                // Closing the input ends the game's reading even if "quit" is not handled.
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(TimeOut), "the game did not end");
                // Without a timeout, WaitForExit also waits for the redirected output to be fully
                // read.
                process.WaitForExit();
                // These are the lines that Read did not take.
                output.AddRange(lines);
                return output.ToArray();
            }

            public void Dispose()
            {
                // The game is still running when a test failed before Quit.
                if (!process.HasExited)
                {
                    process.Kill();
                }
                process.Dispose();
            }
        }

        // A typed line, as the host plays it.
        protected static void Click(string line)
        {
            // The host's echo of the line is discarded.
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
