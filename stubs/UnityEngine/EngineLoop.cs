// The stand-in's own entry for the host (not Unity API): runs frames, registers scene builders, resets the world.
using System;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // Set by Application.Quit(); the host reads it to stop.
        public static bool QuitRequested;

        // A scene the game can load by name (its build index is the order of registration).
        public static void RegisterScene(string name, Action build) => SceneManagement.SceneManager.Register(name, build);

        // One frame of the given step, in Unity's order.
        public static void RunFrame(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            StartPending();
            FixedSteps();
            Pass(Messages.Update, true);
            Coroutines.Resume(Coroutines.Phase.Frame);
            Invokes.Fire();
            Pass(Messages.LateUpdate, false);
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            Engine.ProcessDestroys();
            SceneManagement.SceneManager.ProcessPending();
        }

        static void FixedSteps()
        {
            float step = Time.fixedDeltaTime;
            if (step <= 0f) return;
            Time.fixedAccumulator += Time.frameDeltaTime;
            int maxSteps = Math.Max(1, (int)Math.Ceiling(Time.maximumDeltaTime / step));
            int steps = 0;
            while (Time.fixedAccumulator >= step - 1E-06f)
            {
                if (steps++ >= maxSteps)
                {
                    Time.fixedAccumulator = 0f;
                    break;
                }
                Time.fixedAccumulator -= step;
                Time.fixedTime += step;
                Time.inFixedStep = true;
                try
                {
                    Pass(Messages.FixedUpdate, true);
                    Coroutines.Resume(Coroutines.Phase.Fixed);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
        }

        // Start for every live behaviour that has not had it yet.
        static void StartPending()
        {
            foreach (MonoBehaviour mb in Engine.Behaviours())
            {
                if (mb.isDestroyed || !mb.enableCalled || mb.started) continue;
                mb.started = true;
                Messages.Call(mb, Messages.Start);
            }
        }

        static void Pass(string message, bool startFirst)
        {
            foreach (MonoBehaviour mb in Engine.Behaviours())
            {
                if (mb.isDestroyed || !mb.enableCalled) continue;
                if (!mb.started)
                {
                    if (!startFirst) continue;
                    mb.started = true;
                    Messages.Call(mb, Messages.Start);
                    if (mb.isDestroyed || !mb.enableCalled) continue;
                }
                Messages.Call(mb, message);
            }
        }

        // Destroys everything, clears time, pending loads, cached assets and PlayerPrefs in memory; scene builders stay.
        public static void Reset()
        {
            Coroutines.Reset();
            Invokes.Reset();
            Engine.Reset();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Forget();
            PlayerPrefs.Forget();
            QuitRequested = false;
        }
    }
}
