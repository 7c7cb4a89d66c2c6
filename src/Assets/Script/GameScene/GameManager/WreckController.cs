using System;
using UnityEngine;

/// <summary>
/// A coin wreck: plays its burst at the offset from the tracked target (or moving onto it),
/// then calls WreckOver and goes back to the pool.
/// </summary>
public class WreckController : MonoBehaviour
{
    /// <summary>Seconds the wreck plays.</summary>
    public float duration = 0.5f;

    /// <summary>Called once when the wreck has played.</summary>
    [NonSerialized]
    public Action WreckOver;

    [NonSerialized]
    public Vector3 offsetToTarget;

    [NonSerialized]
    public Transform targetTrack;

    [NonSerialized]
    public bool ignoreTimeScale;

    /// <summary>Moves from the offset onto the target while it plays.</summary>
    [NonSerialized]
    public bool moveToTrackTarget;

    private float timer;
    private bool playing;

    public void Init()
    {
        timer = 0f;
        playing = true;
        foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Play();
        }
        Follow(0f);
    }

    private void Follow(float normalized)
    {
        if (targetTrack == null)
        {
            return;
        }
        Vector3 offset = moveToTrackTarget ? Vector3.Lerp(offsetToTarget, Vector3.zero, normalized) : offsetToTarget;
        transform.position = targetTrack.position + offset;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        timer += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float normalized = duration > 0f ? Mathf.Clamp01(timer / duration) : 1f;
        Follow(normalized);
        if (timer < duration)
        {
            return;
        }

        playing = false;
        Action over = WreckOver;
        WreckOver = null;
        if (over != null)
        {
            over();
        }
        var controller = GameElementController.Instance;
        if (controller)
        {
            controller.pool.SetFreeObject(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
