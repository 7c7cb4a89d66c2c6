// The start: does the engine's part (builds the scenes, runs frames) and plays typed clicks from standard input.
using System;
using System.IO;
using UnityEngine;

namespace IxvoVia.Host
{
    public static class Program
    {
        public const float FrameStep = 1f / 30f;

        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--save": Environment.SetEnvironmentVariable("IXVOVIA_SAVE", Path.GetFullPath(args[i + 1])); break;
                    case "--cdn": Environment.SetEnvironmentVariable("IXVOVIA_CDN", args[i + 1]); break;
                    default: Console.Error.WriteLine("Unknown option {0}", args[i]); return 2;
                }
            }
            Start();
            var clicks = new Clicks(Console.Out);
            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (!clicks.Run(line))
                {
                    break;
                }
            }
            return 0;
        }

        // Registers the scene builders, loads the startup scene and runs the frames that it needs to settle.
        public static void Start()
        {
            Scenes.Register();
            Run(0f);
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.Startup);
            Run(2f);
        }

        // Runs frames for this much game time (at least one frame).
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep));
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.RunFrame(FrameStep);
            }
        }
    }
}
