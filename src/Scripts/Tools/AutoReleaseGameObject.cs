using UnityEngine;

/// <summary>
/// After StartRelease, deactivates this GameObject once duration seconds of scaled time have
/// passed.
/// </summary>
public class AutoReleaseGameObject : MonoBehaviour
{
    public float duration;

    float timer;

    bool enableAutoRelease;

    public void StartRelease()
    {
        // Calls made while the object is inactive are ignored, because Update would not run to
        // finish the countdown.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        enableAutoRelease = true;
        timer = 0;
    }

    void Update()
    {
        if (!enableAutoRelease)
        {
            return;
        }
        timer += Time.deltaTime;
        // Deactivation also stops Update; the reset state waits for the next StartRelease.
        if (timer > duration)
        {
            this.gameObject.SetActive(false);
            timer = 0;
            enableAutoRelease = false;
        }
    }
}
