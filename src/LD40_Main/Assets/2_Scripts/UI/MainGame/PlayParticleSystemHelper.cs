/*
 * Starts a particle system according to playTrigger: on enable, after delayTime seconds, only when
 * PlayFx is called, or on enable with the object switched off again after delayTime. One timer
 * serves both the delay and the auto-disable countdown, and Update counts it down in scaled or
 * unscaled time. The static PlayFx overloads restart a system from a clean state or stop it, and
 * toggle its GameObject to match.
 */
using UnityEngine;

public class PlayParticleSystemHelper : MonoBehaviour
{
    public enum PlayTrigger
    {
        Enable,
        EnableDelay,
        Event,
        AutoDisable,
    }
    public PlayTrigger playTrigger;
    public float delayTime;
    public bool ignoreTimeScale;

    public ParticleSystem fx;

    float timer;
    bool fxEnabled;

    public ParticleSystem Fx
    {
        get
        {
            // Falls back to the ParticleSystem on this GameObject and caches it in fx; Unity's
            // object truth test also treats a destroyed system as missing.
            if (fx)
            {
                return fx;
            }
            else
            {
                return fx = GetComponent<ParticleSystem>();
            }
        }
    }

    void OnEnable()
    {
        // AutoDisable plays at once like Enable and then also arms the countdown.
        if (playTrigger == PlayTrigger.Enable || playTrigger == PlayTrigger.AutoDisable)
        {
            Fx.Play();
        }
        else if (playTrigger == PlayTrigger.EnableDelay)
        {
            fxEnabled = false;
            timer = delayTime;
        }
        if (playTrigger == PlayTrigger.AutoDisable)
        {
            timer = delayTime;
        }
    }

    void Update()
    {
        UpdateDelayTimer();
        UpdateAutoDisable();
        
    }

    private void UpdateAutoDisable()
    {
        if (playTrigger != PlayTrigger.AutoDisable)
        {
            return;
        }

        // With ignoreTimeScale the countdown keeps running while Time.timeScale is 0.
        timer -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        // Example: delayTime 2 at normal speed turns the object off about two seconds after
        // enabling; delayTime 0 turns it off on the first Update.
        if (timer < 0f)
        {
            gameObject.SetActive(false);
        }
    }

    void UpdateDelayTimer()
    {
        // fxEnabled keeps the delayed play from repeating; OnEnable resets it.
        if (playTrigger != PlayTrigger.EnableDelay || fxEnabled)
        {
            return;
        }
        timer -= ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (timer < 0f)
        {
            fxEnabled = true;
            Fx.Play();
        }
    }

    public void PlayFx()
    {
        if (playTrigger != PlayTrigger.Event)
        {
            return;
        }
        PlayFx(Fx, true);
    }

    public static void PlayFx(ParticleSystem fx, bool play)
    {
        if (fx == null)
        {
            return;
        }
        if (play)
        {
            fx.gameObject.SetActive(true);
            // Clear before Play restarts from no particles instead of adding to live ones.
            fx.Clear();
            fx.Play();
            if (fx.GetComponent<RealTimeFxSimulator>())
            {
                // With a RealTimeFxSimulator attached, the simulation is restarted at time zero,
                // children included.
                fx.Simulate(0f, true, true);
            }
        }
        else
        {
            fx.Stop();
            fx.Clear();
            fx.gameObject.SetActive(false);
        }
    }

    public static void PlayFx(GameObject fx, bool play)
    {
        if (fx == null)
        {
            return;
        }

        // Needs a ParticleSystem on that same GameObject; without one nothing happens, not even
        // the object toggle.
        ParticleSystem particleSys = fx.GetComponent<ParticleSystem>();
        if (particleSys == null)
        {
            return;
        }

        if (play)
        {
            fx.SetActive(true);
            particleSys.Clear();
            particleSys.Play();
            if (fx.GetComponent<RealTimeFxSimulator>())
            {
                particleSys.Simulate(0f, true, true);
            }
        }
        else
        {
            particleSys.Stop();
            particleSys.Clear();
            fx.SetActive(false);
        }
    }
}
